/*
 * Loads a fixed set of clips from the Resources "audio" folder at startup and plays them by
 * position. Start stores the component in the static instance and builds the name list, then
 * loadSounds gives each name its own AudioSource in soundList, so an index passed to playSound
 * matches both soundIndex and the name order.
 */
using UnityEngine;
using System.Collections.Generic;


// audio manager public class
public class AudioManager : MonoBehaviour {

	// KEEP THIS ORDER
	public enum soundIndex { ding, oops, youdidit, timerclick, canyoupleasehelpme, findone, findsome, findsomemore, greatthatsonetreasure, notonelookingfor, ohno, ooohthankyou, oopslookathints, thankyou, thankyousweetie, thatsnotone, uhoh, wonderful, yesthatsone, yesthatsonetreasure, great, yes, ohnoletstryagain}
	
	
	public static AudioManager instance;
	public AudioClip currentAudioClip;
	/// <summary>
	/// Sources are appended, so any entries already here would shift every index.
	/// </summary>
	public List<AudioSource> soundList;
	
	private AudioClip tempAudioClip;
	private List<string> soundFiles;
	private AudioSource audiosource;
	
	
	public string audioPath;
	
	
	// Use this for initialization
	void Start () {
	
	instance = this;
	
	//we create a list of string and fill it with the names of our audio files 
	soundFiles = new List<string>();
	// Order must match soundIndex, for example youdidit is 2 and plays "yay".
	soundFiles.Add("dinghi");
	soundFiles.Add("oops");
	soundFiles.Add("yay");
	
	soundFiles.Add("timerclick");
	soundFiles.Add("canyoupleasehelpme");
	soundFiles.Add("findone");
	soundFiles.Add("findsome");
	soundFiles.Add("findsomemore");
	soundFiles.Add("greatthatsonetreasure");
	soundFiles.Add("notonelookingfor");
	soundFiles.Add("ohno");
	soundFiles.Add("ooohthankyou");
	soundFiles.Add("oopslookathints");
	soundFiles.Add("thankyou");
	soundFiles.Add("thankyousweetie");
	soundFiles.Add("thatsnotone");
	soundFiles.Add("uhoh");
	soundFiles.Add("wonderful");
	soundFiles.Add("yesthatsone");
	soundFiles.Add("yesthatsonetreasure");
	soundFiles.Add("great");
	soundFiles.Add("yes");
	soundFiles.Add("ohnoletstryagain");
		
	loadSounds();
	}
	
	private void loadSounds(){
		int amount = soundFiles.Count;
		
		for(int i = 0;i < amount;i++){
			
			// A separate source per clip lets different sounds overlap.
			audiosource = gameObject.AddComponent<AudioSource>();
			
			
			// A missing resource yields a null clip, so that source plays nothing.
			tempAudioClip = (AudioClip)Resources.Load("audio/"+soundFiles[i]);

			
			audiosource.clip = tempAudioClip;
			
			soundList.Add(audiosource);
		}
		
	}
	
	
	// Update is called once per frame
	void Update () {
	
	}
	

	public void playSound(int soundIndex, float pitch = 1) {
		// Pitch stays on the source, so it also applies to later plays of this sound.
		soundList[soundIndex].pitch = pitch;
		soundList[soundIndex].Play();
	}
	
	
}
