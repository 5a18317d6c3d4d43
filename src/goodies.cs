/*
 * Falling, tappable item: each instance owns a UIToolkit button and a sparkle particle object
 * parented to its transform. Start builds them off-screen at x = 128 × type. While myActive is
 * set, Update drops the button each frame and respawns it once it passes 1.1 screen heights below
 * the origin. Taps go to GUIMain.goodieClick first; only an item marked by setAsTarget then bursts
 * its particles and stops.
 */
using UnityEngine;
using System.Collections;

public class goodies : MonoBehaviour
{
	public float speed;
	public int type;
	public string image;
	public float myX, myY, myZ;
	public float speedLow, speedHigh;
	public bool myActive, myWanted, found;
	public UIToolkit uitoolkit;
	public float angleMax;
	public GameObject myParticles;
	public ParticleSystem particlesystem;
	public GUIMain guiMain;
	public UIButton button;
	
	void Awake ()
	{
	}

	void Start ()
	{
		Debug.Log ("GOODIE: START!");
		myX = 128 * type;
		myY = -500;
		myZ = 0;

		if (button == null) {
			Debug.Log ("button null creating button");
			button = UIButton.create (uitoolkit, image, image, (int)myX, (int)myY, 10);
			Debug.Log ("GOODIE: After button creation (" + image + ")");
			if (button == null) {
				Debug.Log ("ERROR: BUTTON IS NULL SECOND TIME!!!!!!!!!!!!!!!!!!!!!!!!!");
			}

		}
		transform.position = new Vector3 (myX, myY, myZ);
		
		button.highlightedTouchOffsets = new UIEdgeOffsets (50);
		button.onTouchUpInside += onButtonClick;
		
		myParticles = (GameObject)Instantiate (Resources.Load ("prefabs/sparkle"), transform.position, Quaternion.identity);
		
		myParticles.transform.parent = transform;
		particlesystem = (ParticleSystem)myParticles.GetComponent ("ParticleSystem");
		// Left inactive, so Update does not move it until another object sets myActive.
		myActive = false;
		
		
		
	} // Start
	
	void Update ()
	{
		if (button == null) {
			return;
		}
		if (myActive == true) {
			// if going off bottom of screen
			if (myY < Screen.height * -1.1f) {
				spawn ();
			}
			
			// Fall step is scaled by frame time and masterScale.y; e.g. speed 2, scale 1, 60 fps
			// gives 2 × 1 × (1/60) × 57 = 1.9 units per frame.
			myY -= (speed * guiMain.masterScale.y) * Time.deltaTime * 57f;
			
			button.position = new Vector3 (myX, myY, myZ);
			// The transform, and with it the child particles, sits 80 scaled units right of and
			// below the button's corner.
			transform.position = new Vector3 (myX + 80f * guiMain.masterScale.x, myY - 80f * guiMain.masterScale.y, myZ);
		}
	} // Update
	
	public void onButtonClick (UIButton sender)
	{
		
		Debug.Log ("MyzIndex: " + button.zIndex.ToString ());
		
		guiMain.goodieClick (this);
		
		// Non-target items still report the click to guiMain but keep falling.
		if (myWanted == true) {
			myParticles.transform.position = transform.position;
			particlesystem.Play ();
			myParticles.transform.position = transform.position;
			
			
			
			myActive = false;
			button.disabled = true;
			speed = 0;
		}
		
		
	} // onButtonClick
	
	IEnumerator waitContinue (float waitTime)
	{
		yield return new WaitForSeconds (waitTime);
		
	} // waitContinue
	
	public void spawn ()
	{
		myX = Random.Range ((int)(Screen.width * 0.01f), (int)(Screen.width * 0.9f));
		myY = Random.Range ((int)(Screen.height * 0.1f), (int)(Screen.height * 0.6f));
		myZ = 0;
		speed = Random.Range (speedLow, speedHigh);
		transform.position = new Vector3 (myX, myY, myZ);
		// Only the transform is moved here; the button takes the new myY on the next active
		// Update.
		button.zIndex = 0;
	} // spawn
	
	public void setSpeed (float speedLowRange, float speedHighRange)
	{
		speedLow = speedLowRange;
		speedHigh = speedHighRange;
	} // setSpeed
	
	public void setPosition (int x, int y)
	{
		myX = x;
		myY = y;
		button.position = new Vector3 (myX, myY, myZ);
		transform.position = new Vector3 (myX, myY, myZ);
	}
	
	public void setPositionY (int y)
	{
		// Stores y only; the button follows on the next active Update.
		myY = y;
		
	} // setPositionY
	
	public void setInventoryScale (Vector3 newScale)
	{
		button.scale = newScale;
	} // setInventoryScale
	
	public void setAsTarget ()
	{
		myWanted = true;
	} // setAsTarget
	
	public void writePosition ()
	{
		Debug.Log (image + ": " + transform.position);
	} // writePosition
}
