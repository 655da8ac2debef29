using Garvevik;
using UnityEngine;
using Xunit;

// The ending: characters sweep right, the text fades, then Exit and Review.
[Collection("Engine")]
public class EndingTests
{
	[Fact]
	public void CharactersSweepRightTextFadesThenExitAndReview()
	{
		var run = new Engine("EndingScene", development: false);
		Host.Wait(2f);
		var scene = Object.FindObjectOfType<Game.Scene.EndingScene>();
		Assert.Equal(1f, scene.text.color.a);
		Assert.Equal(3, ObjectManager.Instance.charas.Count);

		Host.Wait(2.5f);
		Assert.True(scene.text.color.a <= 0f);
		Assert.False(Host.Tap("ButtonExit"));   // not there until the wait is over

		Host.Wait(6.5f);
		foreach (CharaBehaviour c in ObjectManager.Instance.charas)
		{
			Assert.Null(c.currentTile.GetNextTile(1));   // at the right edge
			int y = (int)c.currentTile.GetPosition().y;
			for (int x = 0; x <= (int)c.currentTile.GetPosition().x; x++)
				Assert.True(TileManager.Instance.GetTile(x, y).flag.IsContain(Tile.FLAG_CLEAN), $"({x},{y}) not swept");
		}
		run.Tap("ButtonReview", 0.5f);
		Assert.True(run.Printed("url: " + Connector.GetReviewURL()));
		run.Tap("ButtonExit", 1.5f);
		Assert.True(run.Printed("scene: TitleScene"));
		Assert.Empty(run.Errors());
	}
}
