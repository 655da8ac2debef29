/*
 * Drives stage select's option dialog through the Engine host. Each test enters the scene on fresh
 * data through StageSelectTests.Enter and taps widgets by path. It then checks saved settings,
 * which dialogs are shown, the printed sound and url lines, and the live AudioSources of
 * Garvevik.SoundManager. Phone switches the ringer and headset so the tests can see when sound is
 * muted, and Host.Back and Host.Wait stand in for the back key and the passing of time.
 */
using System.Linq;
using BrateNor;
using UnityEngine;
using Xunit;
using static Engine;
using static StageSelectTests;

// Options from stage select (JOBS O1-O9) and the sound rules under them (SoundWrapper, Garvevik.SoundManager).
[Collection("Engine")]
public class OptionTests
{
	static Garvevik.SoundManager Sound { get { return Garvevik.SoundManager.Instance; } }
	/// <summary>
	/// Returns the manager's AudioSource that holds the named clip. First throws if no source has
	/// that clip, so the clip must already have been played.
	/// </summary>
	static AudioSource Source(string clip) { return Sound.GetComponents<AudioSource>().First(s => s.clip != null && s.clip.name == clip); }
	/// <summary>
	/// True after a tap that mutes, so a toggle that is on means the sound is off.
	/// </summary>
	static bool Toggled(string button) { return GameObject.Find("StageSelectScene/UIRoot/OptionDialog/" + button).GetComponent<UIToggle>().value; }

	[Fact]
	public void BackButtonAndBackKeyCloseTheOptions()
	{
		var run = Enter();
		run.Tap("OptionButton");
		Assert.True(Shown("OptionDialog"));
		Assert.False(Shown("Header/TotalKey"));
		run.Tap("Building0/Floor0/Door1");   // the scene ignores taps while the options are open
		// current_stage_index staying at 1 is the evidence that the door tap was ignored.
		Assert.Equal(1, Saved("current_stage_index"));
		run.Tap("ButtonBack");
		Assert.False(Shown("OptionDialog"));
		Assert.True(Shown("Header/TotalKey"));
		run.Tap("Building0/Floor0/Door1");
		Assert.Equal(2, Saved("current_stage_index"));

		run.Tap("OptionButton");
		Host.Back();
		// The wait lets the close finish, so that the second press reaches the scene instead of
		// the dialog.
		Host.Wait(0.5f);
		Assert.False(Shown("OptionDialog"));
		Host.Back();   // the scene's own back key again
		Host.Wait(1.5f);
		Assert.True(run.Printed("scene: TitleScene"));
	}

	[Fact]
	public void SoundTogglesApplyAtOnceAndOnTheNextStart()
	{
		var run = Enter();
		run.Tap("OptionButton");
		run.Tap("ButtonBGM");
		Assert.Equal(1, Saved("MuteBGM"));
		Assert.Equal(0f, Source("bgm01_title").volume);
		Assert.True(Toggled("ButtonBGM"));
		// Counts the tap sounds heard so far, so the next check can show that the SE tap added
		// none.
		int played = run.Count("sound: se01_2 volume=1 mute=false");
		run.Tap("ButtonSE");
		Assert.Equal(1, Saved("MuteSE"));
		Assert.Equal(played, run.Count("sound: se01_2 volume=1 mute=false"));   // the SE tap's own sound is off
		Assert.True(Toggled("ButtonSE"));

		// Restarting keeps the saved prefs, so both mute flags are loaded on the next start. The
		// title music is then printed at volume 0.
		run = run.Restart("StageSelectScene", false);
		Host.Wait(1);
		Assert.True(run.Printed("sound: bgm01_title volume=0 mute=false"));
		run.Tap("OptionButton");
		Assert.True(Toggled("ButtonBGM"));
		Assert.True(Toggled("ButtonSE"));
		run.Tap("ButtonBGM");
		run.Tap("ButtonSE");
		Assert.Equal(0, Saved("MuteBGM"));
		Assert.Equal(0, Saved("MuteSE"));
		// Unmuting brings the music back to 0.3, the level the BGM is played at elsewhere in these
		// tests.
		Assert.Equal(0.3f, Source("bgm01_title").volume, 3);
		run.Tap("ButtonBack");
		// With SE on again, the back tap's sound is printed.
		Assert.True(run.Printed("sound: se02_2 volume=1 mute=false"));
	}

	[Fact]
	public void LinksOpenTheirPagesOnce()
	{
		var run = Enter();
		run.Tap("OptionButton");
		Host.Tap("ButtonReview");
		Host.Tap("ButtonReview");   // within the 0.2 s lock
		Host.Wait(0.5f);
		// Two taps inside the lock still produce only one url line.
		Assert.Single(run.Lines, l => l.StartsWith("url: "));
		string review = run.Lines.Last(l => l.StartsWith("url: "));
		run.Tap("ButtonUse");
		Assert.True(run.Printed("url: https://garvevik040.gameserver.example/garvevik040/kiyaku"));
		run.Tap("ButtonCopy");
		Assert.True(run.Printed("url: https://garvevik040.gameserver.example/garvevik040/right"));

		run.Tap("ButtonContact");
		Assert.True(Shown("QuestionDialog"));
		run.Tap("OkButton");
		// The contact url must carry the game id and non-empty OS, model and app fields. These are
		// filled at run time, so the pattern only demands that they are present.
		Assert.Matches(@"^url: https://studio\.example/sp/inquiry/game/form\.php\?game_id=garvevik040&entry_os=[^&]+&entry_model=[^&]+&entry_appli=\S+$",
			run.Lines.Last(l => l.StartsWith("url: ")));
		run.Tap("CancelButton");
		Assert.False(Shown("QuestionDialog"));
		Assert.True(Shown("OptionDialog"));

		Assert.False(GameObject.Find("ButtonMovie").GetComponent<UIButton>().isEnabled);   // no replay videos on this phone
		Assert.Matches(@"^url: https://play\.google\.com/store/apps/details\?id=\S+$", review);   // the app's id
	}

	[Fact]
	public void OnlyTheTopDialogsButtonsRespond()
	{
		var run = Enter();
		run.Tap("OptionButton");
		Assert.False(Enabled("Footer/StartButton"));
		Assert.False(Enabled("Building0/Floor0/Door1"));
		run.Tap("ButtonContact");
		Assert.False(Enabled("OptionDialog/ButtonBack"));
		run.Tap("ButtonUse");   // under the contact dialog
		// No url line appears, so the option dialog's button stays blocked while the contact
		// dialog is on top of it.
		Assert.False(run.PrintedStart("url: "));
		run.Tap("CancelButton");
		// Once the contact dialog is cancelled, the same button responds.
		run.Tap("ButtonUse");
		Assert.True(run.PrintedStart("url: "));
		run.Tap("ButtonBack");
		Assert.True(Enabled("Footer/StartButton"));
		Assert.True(Enabled("Building0/Floor0/Door1"));
	}

	[Fact]
	public void StaffCreditsCloseOnAnyTap()
	{
		var run = Enter();
		run.Tap("OptionButton");
		run.Tap("ButtonStaff");
		Assert.Equal("STAFF", Label("StaffDialog/Message"));
		// The credits close on a tap of their background, not only on a button.
		run.Tap("StaffBackground");
		Assert.False(Shown("StaffDialog"));
		Assert.True(Shown("OptionDialog"));
		Host.Back();   // back to the options' own back key
		Host.Wait(0.5f);
		Assert.False(Shown("OptionDialog"));
	}

	[Fact]
	public void SilentPhoneWithoutHeadsetMutes()
	{
		var run = Enter();
		Phone.SetRinger("silent");
		// On silent with no headset, the manager and the music source are both muted, and the door
		// tap below prints no sound.
		Assert.True(Sound.volume.Mute);
		Assert.True(Source("bgm01_title").mute);
		run.Tap("Building0/Floor0/Door1");
		Assert.False(run.Printed("sound: se17_2 volume=1 mute=false"));
		// A headset overrides the silent ringer, so sound returns.
		Phone.SetHeadset(true);
		Assert.False(Sound.volume.Mute);
		Assert.False(Source("bgm01_title").mute);
		run.Tap("Building0/Floor0/Door2");
		Assert.True(run.Printed("sound: se17_2 volume=1 mute=false"));
		Phone.SetHeadset(false);
		// Vibrate mutes just as silent does, and normal unmutes.
		Phone.SetRinger("vibrate");
		Assert.True(Sound.volume.Mute);
		Phone.SetRinger("normal");
		Assert.False(Sound.volume.Mute);
	}

	[Fact]
	public void BgmPlaysOneAtATimeAndFadesOutUnlessMuted()
	{
		var run = Enter();
		SoundWrapper.Instance.PlayBGM("bgm02_main");
		SoundWrapper.Instance.PlayBGM("bgm02_main");   // already playing: not restarted
		Assert.Equal(1, run.Count("sound: bgm02_main volume=0.3 mute=false"));
		// Starting a new track stops the title music, so only one BGM plays.
		Assert.False(Source("bgm01_title").isPlaying);
		Assert.True(Source("bgm02_main").isPlaying);

		Phone.SetRinger("silent");
		SoundWrapper.Instance.FadeBGM();
		Host.Wait(1);
		Assert.Equal(0.3f, Source("bgm02_main").volume, 3);   // the fade waits while muted
		Phone.SetRinger("normal");
		Host.Wait(0.2f);
		Assert.InRange(Source("bgm02_main").volume, 0.1f, 0.25f);   // 0.02 a frame
		Host.Wait(0.5f);
		// After another half second the volume has fallen from 0.3 all the way to zero.
		Assert.Equal(0f, Source("bgm02_main").volume);
	}

	[Fact]
	public void SameSeWithAnIntervalPlaysOnceInThoseFrames()
	{
		var run = Enter();
		// With an interval of 3, repeats of the same clip are dropped for the following frames.
		// This includes the call made one frame later.
		SoundWrapper.Instance.PlaySE("se05_1", 1f, 3);
		SoundWrapper.Instance.PlaySE("se05_1", 1f, 3);
		Host.Frame();
		SoundWrapper.Instance.PlaySE("se05_1", 1f, 3);
		Assert.Equal(1, run.Count("sound: se05_1 volume=1 mute=false"));
		// After 0.1 s the interval has passed, so the next call with an interval plays again.
		Host.Wait(0.1f);
		SoundWrapper.Instance.PlaySE("se05_1", 1f, 3);
		SoundWrapper.Instance.PlaySE("se05_1");   // no interval: always plays
		Assert.Equal(3, run.Count("sound: se05_1 volume=1 mute=false"));
	}
}
