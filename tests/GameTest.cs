// Plays the game's scenes, built by the example's own scene code, through the stand-in's frames
// and taps, and reads what the game did from its objects, the screen listing and printed lines.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior (DisableTestParallelization = true)]

public abstract class GameTest : IDisposable
{
	readonly StringWriter printed = new StringWriter ();
	readonly TextWriter console = Console.Out;

	protected GameTest ()
	{
		Console.SetOut (printed);
	}

	public void Dispose ()
	{
		Console.SetOut (console);
	}

	protected string Printed => printed.ToString ();

	protected void ClearPrinted () => printed.GetStringBuilder ().Clear ();

	protected static GUIMain Main => Player.Find<GUIMain> ().Single ();

	// Builds the scene as the start does; inspector values are changed before its first frame.
	protected static void Load (string scene, int width = 1024, int height = 768, bool debug = false, Action<GUIMain> inspector = null)
	{
		Screen.width = width;
		Screen.height = height;
		Scenes.Register (debug);
		Player.Load (scene);
		inspector?.Invoke (Main);
	}

	protected static void Frames (int count)
	{
		while (count-- > 0)
			Player.Frame ();
	}

	protected static T Field<T> (object owner, string name)
	{
		return (T)owner.GetType ().GetField (name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue (owner);
	}

	protected static List<string> Shown (string part) => Player.Listing ().Where (line => line.Contains (part)).ToList ();

	protected static void Tap (UISprite sprite) => Player.Tap (sprite.position.x + sprite.width / 2, -sprite.position.y + sprite.height / 2);

	// Waits for the start dialogue to slide in, taps it, and waits until the round runs.
	protected static void StartRound ()
	{
		Player.Wait (2f);
		Tap (Field<UIButton> (Main, "dialogueStartLevelButton"));
		Player.Wait (0.3f + 0.2f * Main.numGoodiesToGet);
	}

	// Waits for a falling goodie of the kind asked for, wholly on screen with no other goodie over
	// its centre.
	protected static goodies FindGoodie (Func<goodies, bool> kind)
	{
		for (int frame = 0; frame < 1200; frame++, Player.Frame ()) {
			goodies goodie = Main.goodiesList.FirstOrDefault (g => kind (g) && g.myActive && alone (g));
			if (goodie != null)
				return goodie;
		}
		throw new InvalidOperationException ("no such goodie came on screen");
	}

	protected static goodies TapGoodie (Func<goodies, bool> kind)
	{
		goodies goodie = FindGoodie (kind);
		Tap (goodie.button);
		return goodie;
	}

	static bool alone (goodies goodie)
	{
		Rect area = goodie.button.touchFrame;
		Vector2 centre = new Vector2 (area.x + area.width / 2, area.y + area.height / 2);
		return area.y >= 0 && area.y + area.height <= Screen.height
			&& !Main.goodiesList.Any (g => g != goodie && g.button.touchFrame.Contains (centre));
	}

	// Collects wanted goodies until the round is won and the win dialogue is in.
	protected static void WinRound ()
	{
		while (Main.numGoodiesCollected < Main.numGoodiesToGet)
			TapGoodie (g => g.myWanted);
		Player.Wait (1.8f);
	}
}
