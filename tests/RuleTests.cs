// The rules, branches and mends that the jobs rest on, related cases grouped.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

/// <summary>
/// Groups related cases in single tests, reloading the scene between them.
/// </summary>
public class RuleTests : GameTest
{
	[Fact]
	public void Splash_taps_skip_ahead ()
	{
		Load ("loader");
		Player.Wait (1.1f);
		// A tap during the logo jumps to the title screen, and a second tap loads the main scene
		// at once.
		Player.Tap (512, 384);
		Assert.Single (Shown ("titlescreen.png"));
		Assert.Empty (Player.Find<GUIMain> ());
		Player.Tap (512, 384);
		Assert.Single (Player.Find<GUIMain> ());

		Load ("loader");
		Frames (2);
		Player.Tap (50, 50);
		Assert.Single (Shown ("titlescreen.png"));
		Player.Wait (2.5f);
		// Skipping the logo early still plays the title sound only once.
		Assert.Single (Regex.Matches (Printed, "sound title"));
	}

	[Fact]
	public void Loader_device_text_by_screen_width ()
	{
		Load ("loader", 2048, 1536, debug: true);
		Frames (1);
		// A 2048-wide screen is reported as 1024x768. A size the code does not recognise prints
		// its real width and height.
		Assert.Equal ("box \"ipad3?: 1024x768\"", Player.Listing ().Last ());
		Load ("loader", 1000, 700, debug: true);
		Frames (1);
		Assert.Equal ("box \"UNKNOWN DEVICE: SCREEN SIZE: 1000x700\"", Player.Listing ().Last ());
	}

	[Fact]
	public void Goals_per_level ()
	{
		// Pairs of level and goal count: the count is capped at 3 from level 3 to 5 and reaches 8
		// at level 20.
		foreach ((int level, int goals) in new[] { (1, 1), (2, 2), (3, 3), (5, 3), (20, 8) }) {
			Load ("main", inspector: main => main.playerLevel = level);
			Frames (1);
			GUIMain main = Main;
			Assert.Equal (goals, main.goodiesGoal.Count);
			List<int> kinds = main.masterGoodiesList.Take (level + 2).Select (g => g.type).ToList ();
			Assert.All (main.goodiesGoal, g => Assert.Contains (g.type, kinds));
			int distinct = main.goodiesGoal.Select (g => g.type).Distinct ().Count ();
			// Goals come from the first level + 2 master kinds. At level 20 its 8 goals use 2 to 6
			// kinds, while at levels up to 5 they use at most 2.
			Assert.InRange (distinct, Math.Min (goals, 2), level > 5 ? 6 : 2);
		}
	}

	[Fact]
	public void Distractors_and_copies_by_level ()
	{
		foreach ((int level, int distractors, int copies) in new[] { (1, 1, 5), (6, 3, 4), (12, 5, 3), (17, 6, 2), (25, 9, 1) }) {
			Load ("main", inspector: main => main.playerLevel = level);
			Frames (1);
			GUIMain main = Main;
			// Level 1 gives 1 + 5 × 1 = 6 goodies, matching Round_setup.
			Assert.Equal (distractors + copies * main.numGoodiesToGet, main.goodiesList.Count);
			List<int> kinds = main.masterGoodiesList.Take (level + 4).Select (g => g.type).ToList ();
			// Distractors come first in the list and use the first level + 4 kinds. Every goodie
			// after them is wanted.
			Assert.All (main.goodiesList.Take (distractors), g => Assert.Contains (g.type, kinds));
			Assert.All (main.goodiesList.Skip (distractors), g => Assert.True (g.myWanted));
		}
	}

	[Fact]
	public void Copies_stop_counting_once_their_goals_are_found ()
	{
		Load ("main", inspector: main => main.playerLevel = 2);
		StartRound ();
		goodies first = TapGoodie (g => g.myWanted);
		// Once a goal is found, its copies are no longer wanted, but the other goal's copies still
		// are.
		Assert.All (Main.goodiesList.Where (g => g.type == first.type), g => Assert.False (g.myWanted));
		Assert.Contains (Main.goodiesList, g => g.myWanted);
	}

	[Fact]
	public void Promotion_boxes_rotate_and_cancel_closes ()
	{
		Load ("main", inspector: main => main.adTimer = 1);
		// With adTimer 1 the promotion shows after the first round, and setting adCounter to 4
		// selects box 4.
		typeof(GUIMain).GetField ("adCounter", BindingFlags.Instance | BindingFlags.NonPublic).SetValue (Main, 4);
		StartRound ();
		WinRound ();
		Tap (Field<UIButton> (Main, "dialogueEndRoundButton"));
		Player.Wait (2.5f);
		Tap (Field<UIButton[]> (Main, "adBox") [4]);
		Assert.Contains ("open https://play.google.com/store/apps/details?id=com.miviren.pirateMath", Printed);

		StartRound ();
		WinRound ();
		Tap (Field<UIButton> (Main, "dialogueEndRoundButton"));
		Player.Wait (2.5f);
		Assert.Single (Shown ("button Princess-Spelling-New.png"));
		ClearPrinted ();
		Tap (Field<UIButton> (Main, "adCancel"));
		Player.Wait (2f);
		Assert.DoesNotContain ("open ", Printed);
		Assert.Empty (Shown ("Princess-Spelling-New.png"));
		Assert.Single (Shown ("text \"ROUND 3\""));
		// After the next promotion and a cancel, nothing opens, round 3 begins and adCounter reads
		// 1.
		Assert.Equal (1, Field<int> (Main, "adCounter"));
	}

	[Fact]
	public void Timer_starts_from_step_zero_after_a_promotion ()
	{
		Load ("main", inspector: main => main.adTimer = 1);
		StartRound ();
		// The wait moves the timer past step 0 before the win. After the promotion, 0.8 s into the
		// next round shows timer1, one step up from zero.
		Player.Wait (1.1f);
		WinRound ();
		Tap (Field<UIButton> (Main, "dialogueEndRoundButton"));
		Player.Wait (2.5f);
		Tap (Field<UIButton> (Main, "adCancel"));
		StartRound ();
		Player.Wait (0.8f);
		Assert.Single (Shown ("sprite timer1.png"));
	}

	[Fact]
	public void Timer_scale_by_screen_height ()
	{
		foreach ((int height, float scale) in new[] { (576, 1f), (384, 0.5f) }) {
			Load ("main", 1024, height);
			Frames (1);
			Assert.Equal (128 * scale, Field<UISprite> (Main, "timer").width);
		}
	}

	[Fact]
	public void Round_voice_draws_from_three_lines ()
	{
		HashSet<string> heard = new HashSet<string> ();
		// The three opening lines are chosen at random, so the scene is reloaded up to 60 times
		// until all three have been heard.
		for (int round = 0; round < 60 && heard.Count < 3; round++) {
			Load ("main", inspector: main => main.playerLevel = 3);
			Frames (1);
			heard.Add (Regex.Match (Printed, "sound (findsomemore|findsome|canyoupleasehelpme) ").Groups [1].Value);
			ClearPrinted ();
		}
		Assert.Equal (3, heard.Count);
	}
}
