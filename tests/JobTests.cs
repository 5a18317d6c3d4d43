// One test for each job in JOBS.md, started the way the job is started.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Each test loads its scene fresh through Load, drives it with waits, frames and taps, and then
/// checks three things: GUIMain fields read by reflection, lines of the screen listing and printed
/// sound lines. Console output is captured for each test instance, so Printed holds only this
/// test's lines.
/// </summary>
public class JobTests : GameTest
{
	[Fact]
	public void Splash_and_title ()
	{
		Load ("loader");
		// The logo sound has not played at 0.45 s but has played by 1.05 s, so it must start
		// between those two times.
		Player.Wait (0.45f);
		Assert.DoesNotContain ("sound logo", Printed);
		Player.Wait (0.6f);
		Assert.Contains ("sound logo pitch 1.00", Printed);
		Assert.Single (Shown ("button RalveNixLogo.png at 256,256 "));
		// The title screen is absent at 1.05 s and present by 2.05 s.
		Assert.Empty (Shown ("titlescreen.png"));
		Player.Wait (1f);
		Assert.Single (Shown ("titlescreen.png"));
		Player.Wait (0.4f);
		Assert.Contains ("sound title pitch 1.00", Printed);
		// The main scene's GUIMain does not exist yet at 2.45 s, and exactly one exists by 6.45 s.
		Assert.Empty (Player.Find<GUIMain> ());
		Player.Wait (4f);
		Assert.Single (Player.Find<GUIMain> ());
	}

	[Fact]
	public void Loader_debug_box ()
	{
		Load ("loader", debug: true);
		Frames (1);
		// The debug box is the last listing line, and its text names the 1024x768 screen.
		Assert.Equal ("box \"ipad1&2?: 1024x768\"", Player.Listing ().Last ());
	}

	[Fact]
	public void Main_scene_setup ()
	{
		Load ("main");
		Frames (1);
		GUIMain main = Main;
		Assert.Single (Shown ("sprite backgroundCastle.png at 0,0 size 1024x768"));
		Assert.Single (Shown ("button inventoryBar.png at 62,645 "));
		Assert.Single (Shown ("sprite princessbob0.png at 10,422 "));
		// The end-round dialogue and the promotion boxes wait off screen at y 2000 until they
		// slide in.
		Assert.Equal (2000, Field<UIButton> (main, "dialogueEndRoundButton").position.y);
		Assert.All (Field<UIButton[]> (main, "adBox"), box => Assert.Equal (2000, box.position.y));
		Assert.True (Field<UIButton> (main, "adCancel").disabled);
		Assert.All (Field<UIButton[]> (main, "inventorySlots"), slot => Assert.True (slot.hidden && slot.disabled));
		Assert.Equal ("YOU DID IT!", Field<UITextInstance> (main, "levelCompleteText").text);
		Assert.Equal (1024, Field<UISprite> (main, "timer").position.x);
		List<string> names = main.masterGoodiesList.Select (g => g.name).ToList ();
		// Comparing the list with its own sorted copy checks the order, not just the contents.
		Assert.Equal (names.OrderBy (n => n), names);
		Assert.Equal (8, names.Count);
	}

	[Fact]
	public void Round_setup ()
	{
		Load ("main");
		Player.Wait (1.1f);
		Assert.Single (Shown ("text \"ROUND 1\""));
		Assert.Single (Shown ("text \"FIND\""));
		// Level 1 has exactly one goal, and its image shows as a button in the intro dialogue.
		Assert.Single (Shown ("button " + Main.goodiesGoal.Single ().image + " at "));
		Assert.Contains ("sound findone pitch 1.00", Printed);
		// Six goodies at level 1 is one distractor plus five copies of the single goal, as
		// Distractors_and_copies_by_level spells out.
		Assert.Equal (6, Main.goodiesList.Count);
	}

	[Fact]
	public void Start_a_round ()
	{
		Load ("main");
		StartRound ();
		Player.Wait (1f);
		GUIMain main = Main;
		UIButton hint = main.goodiesGoal [0].button, slot = Field<UIButton[]> (main, "inventorySlots") [0];
		Assert.True (main.GetComponent<AudioSource> ().isPlaying);
		// The goal's hint sits exactly on the first inventory slot.
		Assert.Equal ((slot.position.x, slot.position.y), (hint.position.x, hint.position.y));
		// The whole listing line is matched: slot position, size, depth, 0.3 alpha, grey tint and
		// disabled state.
		Assert.Single (Shown ("button " + main.goodiesGoal [0].image + " at 137,669 size 48x48 depth 4 alpha 0.3 tint 0.5,0.5,0.5 disabled"));
		Assert.Equal (2000, Field<UIButton> (main, "dialogueStartLevelButton").position.y);
		Assert.All (main.goodiesList, g => Assert.True (g.myActive));
		Assert.Single (Shown ("princessUp.png"));
		// 2.5 s after the tap the slide-in is over: nine tenths of the timer's width at rest (a
		// step may be shaking it) are on screen.
		Player.Wait (1f);
		UISprite timer = Field<UISprite> (main, "timer");
		Assert.True (timer.position.x <= Screen.width - 0.9f * timer.width / timer.scale.x);
	}

	[Fact]
	public void Falling_goodies ()
	{
		Load ("main");
		StartRound ();
		goodies goodie = Main.goodiesList [0];
		float y = goodie.myY;
		Frames (1);
		// One frame lowers myY by speed × masterScale.y × deltaTime × 57, checked to three
		// decimals. With speed 2, y scale 1 and a 1/57 s frame, myY drops by 2.
		Assert.Equal (y - goodie.speed * Main.masterScale.y * Time.deltaTime * 57f, goodie.myY, 3);
		Assert.Equal (goodie.myY, goodie.button.position.y);
		// The goodie is moved below the bottom edge. On the next frame it reappears between 0.1 ×
		// height − 20 and 0.6 × height, which is 56.8 to 460.8 at 768.
		goodie.myY = -Screen.height * 1.2f;
		Frames (1);
		Assert.InRange (goodie.myY, Screen.height * 0.1f - 20, Screen.height * 0.6f);
	}

	[Fact]
	public void Collect_a_wanted_goodie ()
	{
		// Level 3 gives more than one goal, so a second wanted goodie is left to tap after the
		// first.
		Load ("main", inspector: main => main.playerLevel = 3);
		StartRound ();
		goodies first = TapGoodie (g => g.myWanted);
		Assert.True (first.particlesystem.isPlaying);
		Assert.Contains ("sound dinghi pitch 1.00", Printed);
		Assert.Single (Shown ("princessOh.png"));
		// After one collect, exactly one goal is marked found.
		goodies goal = Main.goodiesGoal.Single (g => g.found);
		Player.Wait (0.5f);
		// Half a second later, the tapped goodie has reached the found goal's hint position, and
		// the hint is hidden.
		Assert.Equal ((goal.button.position.x, goal.button.position.y), (first.button.position.x, first.button.position.y));
		Assert.True (goal.button.hidden);
		TapGoodie (g => g.myWanted);
		// The second collect plays the same sound at pitch 1.06 instead of 1.00.
		Assert.Contains ("sound dinghi pitch 1.06", Printed);
	}

	[Fact]
	public void Wrong_tap ()
	{
		// Reloads until at least one goodie is unwanted, since FindGoodie below needs one. Level 9
		// sets the penalty worked out below.
		do {
			Load ("main", inspector: main => { main.playerLevel = 9; main.timerTick = 100000; });
			Frames (1);
		} while (Main.goodiesList.All (g => g.myWanted));
		StartRound ();
		goodies wrong = FindGoodie (g => !g.myWanted);
		float timer = Field<float> (Main, "timerTimer");
		Tap (wrong.button);
		// Two frames of the tap, and the penalty of 150 + 5 x level.
		Assert.Equal (timer + 2 + 195, Field<float> (Main, "timerTimer"));
		Assert.Matches ("sound (oops|notonelookingfor|oopslookathints|thatsnotone|uhoh) ", Printed);
		// The wrong goodie is not taken: it stays at a positive y, and the collected count stays
		// zero.
		Assert.True (wrong.myY > 0);
		Assert.Equal (0, Main.numGoodiesCollected);
	}

	[Fact]
	public void Timer_and_losing ()
	{
		Load ("main");
		StartRound ();
		GUIMain main = Main;
		Player.Wait (1.05f);
		Assert.Single (Shown ("sprite timer1.png"));
		// At 1.05 s the timer shows step 1, and its x scale is above 1 while it shakes.
		Assert.True (Field<UISprite> (main, "timer").scale.x > 1);
		Player.Wait (10.2f);
		// By 11.25 s the click has played at pitch 2.00 and 2.40, but the losing line has not. It
		// comes by 12.35 s.
		Assert.Contains ("sound timerclick pitch 2.00", Printed);
		Assert.Contains ("sound timerclick pitch 2.40", Printed);
		Assert.DoesNotContain ("sound ohnoletstryagain", Printed);
		Player.Wait (1.1f);
		Assert.Contains ("sound ohnoletstryagain pitch 1.00", Printed);
		Assert.Single (Shown ("princessfrown.png"));
		Player.Wait (1.8f);
		// After the loss the scene is rebuilt: a new GUIMain exists, and its level is back to 1.
		Assert.NotSame (main, Main);
		Assert.Equal (1, Main.playerLevel);
	}

	[Fact]
	public void Winning_a_round ()
	{
		Load ("main");
		StartRound ();
		// With one goal at level 1, a single wanted tap wins the round.
		TapGoodie (g => g.myWanted);
		Frames (1);
		GUIMain main = Main;
		Assert.All (main.goodiesList, g => Assert.True (g.button.hidden && g.particlesystem.isPlaying));
		// Only the "1." prefix is matched, so any pitch from 1.00 to 1.99 passes.
		Assert.Contains ("sound yay pitch 1.", Printed);
		Player.Wait (1.6f);
		Assert.Single (Shown ("text \"YOU DID IT!\""));
		Assert.Single (Shown ("princessbob"));
		// The level has already risen to 2 before the end dialogue is tapped.
		Assert.Equal (2, main.playerLevel);
	}

	[Fact]
	public void Next_round ()
	{
		Load ("main");
		StartRound ();
		WinRound ();
		Tap (Field<UIButton> (Main, "dialogueEndRoundButton"));
		Player.Wait (2f);
		Assert.Empty (Shown ("YOU DID IT!"));
		Assert.Single (Shown ("text \"ROUND 2\""));
		// Round 2 has two goals, and the timer is back at step 0.
		Assert.Equal (2, Main.goodiesGoal.Count);
		Assert.Single (Shown ("sprite timer0.png"));
	}

	[Fact]
	public void Promotion ()
	{
		Load ("main");
		for (int win = 1; win <= 2; win++) {
			StartRound ();
			WinRound ();
			Tap (Field<UIButton> (Main, "dialogueEndRoundButton"));
		}
		// No link opens while the boxes only slide in after the second round ends.
		Assert.DoesNotContain ("open ", Printed);
		Player.Wait (2.5f);
		Assert.Single (Shown ("button Cancel.png"));
		Tap (Field<UIButton[]> (Main, "adBox") [0]);
		Assert.Contains ("open https://play.google.com/store/apps/details?id=com.miviren.princessSpell", Printed);
		Player.Wait (2f);
		// Tapping a box closes the promotion and brings up the round 3 intro.
		Assert.Empty (Shown ("Princess-Spelling-New.png"));
		Assert.Single (Shown ("text \"ROUND 3\""));
	}

	[Fact]
	public void Princess_idle_animation ()
	{
		Load ("main");
		List<string> states = new List<string> ();
		for (int frame = 0; frame < 2400; frame++) {
			Player.Frame ();
			// Records the actor state once per frame for 2400 frames.
			states.Add (Field<object> (Main, "currentActorState").ToString ());
		}
		Assert.Contains (states, s => s is "blink" or "left" or "up" or "shiftyEyes" or "ohUp");
		int run = 0, longest = 0;
		foreach (string state in states)
			longest = System.Math.Max (longest, run = state == "idle" ? 0 : run + 1);
		Assert.Equal (200, longest);
	}

	[Fact]
	public void Sounds ()
	{
		Load ("main");
		Frames (1);
		AudioManager audio = AudioManager.instance;
		// The order matters because playSound takes an index. Index 20 is "great", which the next
		// line plays.
		Assert.Equal (new[] { "dinghi", "oops", "yay", "timerclick", "canyoupleasehelpme", "findone", "findsome", "findsomemore",
			"greatthatsonetreasure", "notonelookingfor", "ohno", "ooohthankyou", "oopslookathints", "thankyou", "thankyousweetie",
			"thatsnotone", "uhoh", "wonderful", "yesthatsone", "yesthatsonetreasure", "great", "yes", "ohnoletstryagain" },
			audio.soundList.Select (s => s.clip.name));
		audio.playSound (20, 1.3f);
		Assert.EndsWith ("sound great pitch 1.30\n", Printed);
	}

	[Fact]
	public void Screen_edges ()
	{
		Load ("main", 800, 600);
		Frames (1);
		// The edges follow an 800x600 screen with y growing downward as negative values: left 0,
		// right 800, top 0, bottom −600.
		Assert.Equal ((0, 800, 0, -600), (UIBackground.xLeft, UIBackground.xRight, UIBackground.yTop, UIBackground.yBottom));
	}

	[Fact]
	public void Follow_the_parent ()
	{
		Load ("main");
		Frames (1);
		goodies goodie = Main.masterGoodiesList [0];
		goodie.transform.position = new Vector3 (5, 6, 7);
		Frames (1);
		// While parented, the particles move to the goodie's new position.
		Assert.Equal (goodie.transform.position, goodie.myParticles.transform.position);
		goodie.myParticles.transform.parent = null;
		goodie.transform.position = new Vector3 (8, 9, 10);
		Frames (1);
		// Once unparented, they stay at the last position they followed.
		Assert.Equal (new Vector3 (5, 6, 7), goodie.myParticles.transform.position);
	}

	[Fact]
	public void Main_debug_box ()
	{
		Load ("main", debug: true);
		Frames (1);
		// In the main scene the debug box is empty.
		Assert.Equal ("box \"\"", Player.Listing ().Last ());
	}
}
