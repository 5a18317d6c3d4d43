// The two scene files, "loader" and "main": the objects, components and inspector values that
// Unity would load for each.
using System.Collections.Generic;
using UnityEngine;

public static class Scenes
{
	static readonly string[] treasures = { "crown", "ring", "necklace", "gem", "tiara", "amulet", "mirror", "bracelet" };

	public static void Register (bool debug)
	{
		// The builder runs on each Player.Load of "loader", after the previous scene's objects are
		// destroyed, so every load makes fresh objects.
		Player.AddScene ("loader", () => {
			// The loader comes before its toolkit, so its Update polls the mouse before the
			// toolkit turns the release into a touch.
			GameObject loaderObject = new GameObject ("loader");
			loaderObject.AddComponent<AudioSource> ().clip = clip ("title");
			// AddComponent sends Awake at once, so loader's Awake runs before the fields below are
			// set; Start, in the next frame, sees them.
			loader splash = loaderObject.AddComponent<loader> ();
			splash.logo = new GameObject ("logo");
			splash.logo.AddComponent<AudioSource> ().clip = clip ("logo");
			splash.uitoolkitLoader = new GameObject ("UIToolkit").AddComponent<UIToolkit> ();
			splash.debugState = debug;
		});

		Player.AddScene ("main", () => {
			// Each toolkit's Awake sets UIToolkit.instance; evaluated left to right, itemToolkit
			// is the last and keeps it.
			UIToolkit spriteToolkit = toolkit ("spriteToolkit"), textToolkit = toolkit ("textToolkit");
			UIToolkit textToolkit2 = toolkit ("textToolkit2"), itemToolkit = toolkit ("itemToolkit");
			new GameObject ("AudioManager").AddComponent<AudioManager> ().soundList = new List<AudioSource> ();

			// Created after the toolkits, so each frame their Update turns a tap into touches
			// before GUIMain's Update runs.
			GameObject guiObject = new GameObject ("GUIMain");
			guiObject.AddComponent<AudioSource> ().clip = clip ("music");
			GUIMain guiMain = guiObject.AddComponent<GUIMain> ();
			guiObject.AddComponent<UIBackground> ();
			guiMain.spriteToolkit = spriteToolkit;
			guiMain.textToolkit = textToolkit;
			guiMain.textToolkit2 = textToolkit2;
			guiMain.itemToolkit = itemToolkit;
			guiMain.playerLevel = 1;
			guiMain.timerTick = 60;
			guiMain.adsEnabled = true;
			guiMain.adTimer = 2;
			guiMain.debugState = debug;

			guiMain.goodiemanager = new GameObject ("goodiemanager");
			for (int type = 0; type < treasures.Length; type++) {
				GameObject treasure = new GameObject (treasures [type]);
				// Parenting makes a Destroy of goodiemanager take the treasures with it; their
				// positions do not follow.
				treasure.transform.parent = guiMain.goodiemanager.transform;
				goodies goodie = treasure.AddComponent<goodies> ();
				goodie.image = treasures [type] + ".png";
				// The index into treasures is the goodie's type: 0 is "crown", 7 is "bracelet".
				goodie.type = type;
				goodie.uitoolkit = itemToolkit;
				goodie.guiMain = guiMain;
			}
		});
	}

	static UIToolkit toolkit (string name)
	{
		return new GameObject (name).AddComponent<UIToolkit> ();
	}

	static AudioClip clip (string name)
	{
		// Cached per path; null when Resources/audio holds no such file.
		return (AudioClip)Resources.Load ("audio/" + name);
	}
}
