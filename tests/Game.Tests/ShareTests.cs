/*
 * Plays shares from the result screen and from stage select's lock dialog through the Engine host.
 * Each test checks the tweet text, the key count and the saved date of the last bonus. Room sets
 * up and finishes a stage, and StageSelect prepares a locked building and taps its lock. The bonus
 * rule compares the date string in yyyyMMdd form, so tests write yesterday's or today's date to
 * pick the case.
 */
using System;
using System.Linq;
using Data;
using UnityEngine;
using Xunit;
using static Engine;

// Issue 12: sharing a result (and the share offer of stage select) and its once-a-day key bonus.
[Collection("Engine")]
public class ShareTests
{
	static string Today { get { return DateTime.Now.ToString("yyyyMMdd"); } }

	// The text of the last tweet the phone's browser was sent to.
	static string Tweeted(Engine run)
	{
		string url;
		// Lines is filled while the host prints, so it is locked while it is searched.
		lock (run.Lines) url = run.Lines.Last(l => l.StartsWith("url: http://twitter.com/intent/tweet?text="));
		// The tweet text is form-encoded, so pluses are turned back into spaces before the rest is
		// unescaped.
		return Uri.UnescapeDataString(url.Replace('+', ' '));
	}

	static Engine StageSelect(int keys, bool development = false)
	{
		var run = new Engine("None", development: development);
		UserData.Instance.SetInt("current_stage_index", 9);   // building 2, still locked (5 keys)
		UserData.Instance.SetInt("key_count", keys);
		// Flushed before the restart, so the new run starts with these values.
		PlayerPrefs.Save();
		run = run.Restart("StageSelectScene", development);
		Host.Wait(4);
		// With fewer keys than the price, tapping the lock opens the share offer.
		Assert.True(Host.Tap("LockKey"));
		Host.Wait(0.5f);
		return run;
	}

	[Fact]
	public void TweetingAClearPaysTenKeysOnceADay()
	{
		var run = Room.Enter(3);
		Room.Draw(Room.BoxClear);
		Room.Play();
		// Dropping earlier output means only this share's url lines and sounds are counted.
		lock (run.Lines) run.Lines.Clear();
		Assert.True(Host.Tap("ResultTweetButton"));
		Host.Wait(3);
		Assert.Contains("ステージ3「Trash Box」クリア!", Tweeted(run));
		Assert.Equal(13, UserData.Instance.GetInt("key_count"));
		Assert.Equal(Today, UserData.Instance.GetString("sns_incentive_time"));
		Assert.True(Shown("UICamera/SNSResultDialog"));
		// One getkey sound is played for each of the 10 bonus keys.
		Assert.Equal(10, run.Count("sound: getkey volume=1 mute=false"));
		Assert.Equal("13", Label("KeyEnd/KeyEndLabel"));

		Assert.True(Host.Tap("ButtonSNSResultBack"));
		Host.Wait(0.5f);
		Assert.True(Host.Tap("ResultTweetButton"));   // the same day again
		Host.Wait(1);
		// Two url lines show that the second tweet is still sent. Only the bonus is withheld on
		// the same day.
		Assert.Equal(2, run.Lines.Count(l => l.StartsWith("url: ")));
		Assert.Equal("投稿が完了しました\n(シェアボーナスは1日1回)", Label("OkDialog/Message"));
		Assert.Equal(13, UserData.Instance.GetInt("key_count"));
	}

	[Fact]
	public void TheBonusGoesByTheDateAndStopsAt999()
	{
		var run = Room.Enter(3, () =>
		{
			UserData.Instance.SetInt("key_count", 995);
			UserData.Instance.SetString("sns_incentive_time", DateTime.Now.AddDays(-1).ToString("yyyyMMdd"));
		});
		Room.Fail();
		Assert.True(Host.Tap("ResultTweetButton"));
		Host.Wait(3);
		Assert.Contains("ステージ3「Trash Box」失敗!", Tweeted(run));
		// 995 + 10 would be 1005, so the count is held at 999.
		Assert.Equal(999, UserData.Instance.GetInt("key_count"));
		Assert.Equal(Today, UserData.Instance.GetString("sns_incentive_time"));
	}

	[Fact]
	public void AFacebookShareThatIsNotPostedPaysNothing()
	{
		var run = Room.Enter(3);
		Room.Fail();
		Assert.True(Host.Tap("ResultFacebookButton"));
		Host.Wait(0.5f);
		Assert.True(Shown("MessageEditDialog"));
		Assert.True(Host.Type("MessageEditDialog/Comment", "so clean"));
		Assert.True(Host.Tap("ButtonMessageEditExec"));
		Host.Wait(1);
		Assert.Equal("so clean", UserData.Instance.GetString("android_facebook_comment"));
		Assert.Equal(0, UserData.Instance.GetInt("key_count"));
		// No date is written, so today's bonus can still be earned.
		Assert.Equal("", UserData.Instance.GetString("sns_incentive_time"));
		Assert.False(Shown("MessageEditDialog"));
		Assert.True(Enabled("ResultFacebookButton"));   // not marked as posted: may be tried again
		Assert.True(Host.Tap("ResultTweetButton"));          // and the dialog takes taps again
		Host.Wait(0.2f);
		Assert.True(run.PrintedStart("url: "));

		StageSelect(0);   // the share offer of stage select takes a cancel as not shared too
		Assert.True(Host.Tap("SNSFacebookButton"));
		Host.Wait(0.5f);
		Assert.True(Host.Tap("ButtonMessageEditExec"));
		Host.Wait(1);
		Assert.Equal(0, UserData.Instance.GetInt("key_count"));
		// A share that is not posted shows no result dialog and leaves the button enabled.
		Assert.False(Shown("SNSResultDialog"));
		Assert.True(Enabled("SNSFacebookButton"));
	}

	[Fact]
	public void TheKeyboardsDoneKeySendsTheCommentAsExecDoes()
	{
		var run = StageSelect(0, development: true);
		Assert.True(Host.Tap("SNSFacebookButton"));
		Host.Wait(0.5f);
		Assert.True(Host.Type("MessageEditDialog/Comment", "my words"));
		Assert.True(Host.Done("MessageEditDialog/Comment"));
		Host.Wait(1);
		Assert.Equal("my words", UserData.Instance.GetString("android_facebook_comment"));
		Assert.False(Shown("MessageEditDialog"));
		// The logged result is False. The comment is still saved and the dialog still closes.
		Assert.True(run.Printed("log: Facebook Result:False"));
	}

	[Fact]
	public void ShortOfKeysStageSelectOffersAShare()
	{
		var run = StageSelect(0);
		Assert.Equal("キーが5個 足りない!", Label("SNSDialog/Title"));
		Assert.Equal("ステージクリアでキーをゲット!\nシェアしたらキーx10プレゼント!", Label("SNSDialog/Comment"));
		Assert.True(Host.Tap("SNSTweetButton"));
		Host.Wait(3);
		Assert.Contains("エリア1まで解放!", Tweeted(run));
		// Starting from 0 keys, the share pays the full 10, and the header shows the new total at
		// once.
		Assert.Equal(10, UserData.Instance.GetInt("key_count"));
		Assert.Equal(Today, UserData.Instance.GetString("sns_incentive_time"));
		Assert.Equal("10", Label("TotalKey/Count"));
	}
}
