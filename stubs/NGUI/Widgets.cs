// Stand-in for NGUI's widgets (UIWidget, UILabel, UISprite, UITexture, UISpriteAnimation, UITweener): plain state, draws nothing.
using UnityEngine;

public class UIWidget : MonoBehaviour, IScreenText
{
	public Color color = Color.white;
	public int width = 100;
	public int height = 100;

	public float alpha
	{
		get { return color.a; }
		set { Color c = color; c.a = value; color = c; }
	}

	protected string AlphaNote { get { return color.AlphaNote; } }

	public virtual string ScreenText { get { return "widget" + AlphaNote; } }
}

public class UILabel : UIWidget
{
	public string text = "";
	public int fontSize = 20;

	public override string ScreenText { get { return "label: " + text + AlphaNote; } }
}

public class UISprite : UIWidget
{
	public string spriteName = "";

	public override string ScreenText { get { return "sprite: " + spriteName + AlphaNote; } }
}

public class UITexture : UIWidget
{
	public Texture mainTexture;

	public override string ScreenText { get { return "texture: " + (mainTexture != null ? mainTexture.name : "none") + AlphaNote; } }
}

// Plays no frames: keeps the name prefix and whether it plays.
public class UISpriteAnimation : MonoBehaviour, IScreenText
{
	public string namePrefix = "";
	bool playing = true;

	public void Play() { playing = true; }
	public void Pause() { playing = false; }

	public string ScreenText { get { return "animation: " + namePrefix + (playing ? " playing" : " paused"); } }
}

// A blank tween: Play enables it; a one-shot tween disables itself after `duration` seconds of game time.
public class UITweener : MonoBehaviour
{
	public float duration = 1f;
	public int tweenGroup;
	public System.Collections.Generic.List<EventDelegate> onFinished = new System.Collections.Generic.List<EventDelegate>();
	float elapsed;

	public void Play() { Play(true); }

	public void Play(bool forward)
	{
		elapsed = 0f;
		enabled = true;
	}

	public void ResetToBeginning() { elapsed = 0f; }

	void Update()
	{
		elapsed += Time.deltaTime;
		if (elapsed >= duration)
		{
			enabled = false;
			EventDelegate.Execute(onFinished);
		}
	}
}
