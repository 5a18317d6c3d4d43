/*
 * Runs the splash sequence: a logo slides in over a full-screen white backdrop, fades to reveal a
 * title image, and then the "main" level is loaded. Awake records the screen size and a shared
 * scale, and Start builds the three buttons and starts the timers. The handover from logo to title
 * goes through munchkinLogoButtonClick, reached by a tap on the logo or backdrop or by the 2 s
 * timer, and its disabled flag limits it to one run. From there a 4 s timer, or a tap on the
 * title, loads the level.
 */
using UnityEngine;
using System.Collections;

public class loader : MonoBehaviour
{
	public bool debugState;
	public UIToolkit uitoolkitLoader;
	
	UIButton titleScreen, whiteBox, munchkinLogo;
	
	public GameObject intro, logo;
	
	Vector3 masterScale, titleScale;
	float screenWidth, screenHeight;
	
	string debugText;
	
	void Awake ()
	{
		deviceScaling ();
		screenWidth = Screen.width;
		screenHeight = Screen.height;
		
		// Averages the width and height ratios to 1024×768 and uses the result on both axes:
		// 1024×768 gives 1, 2048×1536 gives 2, 800×480 gives (0.78125 + 0.625) / 2 ≈ 0.70.
		masterScale = new Vector3 ((screenWidth / 1024f + screenHeight / 768f) / 2f, (screenWidth / 1024f + screenHeight / 768f) / 2f, 1);
		
	} // Awake
	
	void Start ()
	{
		titleScreen = UIButton.create (uitoolkitLoader, "titlescreen.png", "titlescreen.png", 0, 0, 5);
		// Stretches the title to the full screen width but scales its height only by
		// masterScale.y.
		titleScale = new Vector3 (screenWidth / titleScreen.width, masterScale.y, 1);
		titleScreen.scale = titleScale;
		titleScreen.position = new Vector3 (screenWidth / 2f - titleScreen.width / 2f, titleScreen.height - screenHeight - (titleScreen.height - screenHeight) / 4f, 5);
		titleScreen.onTouchUpInside += titleScreenButtonClick;
		// Built hidden and disabled so neither button events nor the Update poll reach it until
		// fadeToTitle enables it.
		titleScreen.hidden = true;
		titleScreen.disabled = true;
		
		munchkinLogo = UIButton.create (uitoolkitLoader, "RalveNixLogo.png", "RalveNixLogo.png", 0, 0, 0);
		
		munchkinLogo.scale = masterScale;
		// Starts one screen height down; the positionTo below slides it over 1 s to a y that
		// centers it vertically.
		munchkinLogo.position = new Vector3 (screenWidth / 2f - munchkinLogo.width / 2f, -screenHeight, 5);
		munchkinLogo.onTouchUpInside += munchkinLogoButtonClick;
		
		whiteBox = UIButton.create (uitoolkitLoader, "WhiteBox.png", "WhiteBox.png", 0, 0, 1);
		
		// Scaled to cover the whole screen, so a tap anywhere on the backdrop also triggers the
		// logo handover.
		whiteBox.scale = new Vector3 (screenWidth / whiteBox.width, screenHeight / whiteBox.height, 1);
		
		
		whiteBox.position = new Vector3 (0, 0, 1);
		whiteBox.onTouchUpInside += munchkinLogoButtonClick;
		
		
		munchkinLogo.positionTo (1f, new Vector3 (screenWidth / 2f - munchkinLogo.width / 2f, -screenHeight / 2f + munchkinLogo.height / 2f, 0), Easing.Quartic.easeIn);
		
		StartCoroutine (waitAndPlaySound (0.5f));
		StartCoroutine (waitAndShowTitle (2f));
		
	} // Start
	
	void Update ()
	{
		// Polls for a mouse-up inside each button's touch frame alongside the button events; the
		// disabled checks stop repeat calls once a handler has run.
		if (titleScreen.disabled == false && InputExtensions.GetMouseButtonUpInArea (0, titleScreen.touchFrame)) 
			titleScreenButtonClick (titleScreen);
		if (munchkinLogo.disabled == false && InputExtensions.GetMouseButtonUpInArea (0, munchkinLogo.touchFrame)) 
			munchkinLogoButtonClick (munchkinLogo);
	} // Update
	
	
	Vector3 deviceScaling ()
	{
		Vector3 modScale;
		if (Screen.width == 480) {
			// iphone3
			debugText = "iphone3?: " + Screen.width.ToString () + "x" + Screen.height.ToString ();
			Debug.Log ("DEVICE DETECTED: IPHONE3 : Screen Size: " + Screen.width.ToString () + "x" + Screen.height.ToString ());
			
			modScale.x = 0.50f;
			modScale.y = 0.46f;
			modScale.z = 1.0f;
			return modScale;
		}
		
		if (Screen.width == 960) {
			// iphone4
			debugText = "iphone4?: " + Screen.width.ToString () + "x" + Screen.height.ToString ();
			Debug.Log ("DEVICE DETECTED: IPHONE4 : Screen Size: " + Screen.width.ToString () + "x" + Screen.height.ToString ());
			modScale.x = 0.95f;
			modScale.y = 0.85f;
			modScale.z = 1.0f;
			return modScale;
		}
		
		if (Screen.width == 1024) {
			// ipad 1 and 2
			debugText = "ipad1&2?: " + Screen.width.ToString () + "x" + Screen.height.ToString ();
			Debug.Log ("DEVICE DETECTED: IPAD1 & IPAD2 : Screen Size: " + Screen.width.ToString () + "x" + Screen.height.ToString ());
			modScale.x = 1.0f;
			modScale.y = 1.0f;
			modScale.z = 1.0f;
			return modScale;
		}
		
		if (Screen.width > 1024) {
			// Any screen wider than 1024 requests a 1024×768 full-screen resolution.
			Screen.SetResolution (1024, 768, true);
			
			// ipad 3
			debugText = "ipad3?: " + Screen.width.ToString () + "x" + Screen.height.ToString ();
			Debug.Log ("DEVICE DETECTED: IPAD3 : Screen Size: " + Screen.width.ToString () + "x" + Screen.height.ToString ());
			modScale.x = 1.0f;
			modScale.y = 1.0f;
			modScale.z = 1.0f;
			return modScale;
		}
		
		if (Screen.width == 800) {
			// android?
			modScale.x = 0.64f;
			modScale.y = 0.64f;
			modScale.z = 1.0f;
			return modScale;
		}
		
		Debug.Log ("UNKNOWN DEVICE: SCREEN SIZE NOT RECOGNIZED!");
		
		debugText = "UNKNOWN DEVICE: SCREEN SIZE: " + Screen.width.ToString () + "x" + Screen.height.ToString ();
		modScale.x = 1.0f;
		modScale.y = 1.0f;
		modScale.z = 1.0f;
		return modScale;
	} // deviceScaling
	
	void OnGUI ()
	{
		if (debugState == true) {
			GUI.Box (new Rect (10, 10, 300, 50), debugText);
		}
		
	} // OnGUI
	
	void titleScreenButtonClick (UIButton sender)
	{
		titleScreen.disabled = true;
		titleScreen.colorTo (0.25f, Color.black, Easing.Quartic.easeOut);
		// The sender is not read, so the null passed by waitAndStartGame makes no difference.
		Application.LoadLevel ("main");
		
	} // titleScreenButtonClick
	
	void munchkinLogoButtonClick (UIButton sender)
	{
		
		// Runs from a tap, a backdrop tap or the 2 s timer, whichever comes first; the timer passes
		// a null sender.
		if (munchkinLogo.disabled)
			return;
		munchkinLogo.disabled = true;
		// From here the title is enabled at once, the sound plays at 0.4 s and the level loads at
		// 4.4 s unless the title is tapped first.
		StartCoroutine (fadeToTitle (0.1f));
		StartCoroutine (waitAndStartGame (4f));
		
	} // munchkinLogoButtonClick
	
	IEnumerator fadeToTitle (float waitTime)
	{
		
		munchkinLogo.alphaTo (2f, 0f, Easing.Quartic.easeInOut); 
		whiteBox.alphaTo (2f, 0f, Easing.Quartic.easeInOut); 
		// Enabled as the fade starts, so the title can be tapped during the 2 s fade.
		titleScreen.disabled = false; 
		titleScreen.hidden = false; 
		
		yield return new WaitForSeconds (2f);
		munchkinLogo.hidden = true;
	} // fadeToTitle
	
	IEnumerator waitAndShowTitle (float waitTime)
	{
		yield return new WaitForSeconds (waitTime);
		munchkinLogoButtonClick (null);
	} // waitAndShowTitle
	
	IEnumerator waitAndStartGame (float waitTime)
	{
		yield return new WaitForSeconds (0.4f);
		// Plays this object's own AudioSource; waitAndPlaySound plays the one on logo.
		GetComponent<AudioSource>().Play ();
		yield return new WaitForSeconds (waitTime);
		titleScreenButtonClick (null);
	} // waitAndStartGame
	
	IEnumerator waitAndPlaySound (float waitTime)
	{
		yield return new WaitForSeconds (waitTime);
		logo.GetComponent<AudioSource>().Play ();
	} // waitAndPlaySound
}
