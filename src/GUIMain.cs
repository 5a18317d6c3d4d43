/*
 * Runs a timed find-the-items game as a Unity component. Start builds every sprite, button, text,
 * actor animation and the timer once, and scales them from screen height. Update then steps a
 * small state machine. setupNextLevel fills the goal list and the moving list and slides in the
 * start dialogue; tapping that dialogue leads, through coroutines, to the inRound state, where the
 * timer ticks each frame. goodieClick handles taps on items and moves wanted ones into the
 * inventory. Collecting them all wins the round, shows the end dialogue (and every so many wins an
 * ad) and raises playerLevel, while a timeout reloads the scene. The three goodies lists, the
 * timer counters and the temp scratch fields are shared across these methods.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using System;


public class GUIMain : MonoBehaviour
{
	private string debugText = string.Empty;
	/// <summary>
	/// Texture and font definition names handed to the UIText built in Start for all dialogue text.
	/// </summary>
	private string fontTextureFile = "princessalphabet.png";
	private string fontFileName = "princessalphabet";


	private int screenWidth;
	private int screenHeight;
	private float goodieScale;
	
	private float screenScale;
	private float characterScale;
	private float dialogueStartLevelButtonScale;
	private float dialogueEndRoundButtonScale;
	private float bigTitleTextScale;
	private float levelDisplayScale;
	private float levelCompleteTextScale;
	private float startOverScale;
	private float goodieGoalScale;
	private Vector3 timerScale;




	/// <summary>
	/// Screen height divided by 768 on both axes, so a 1536-pixel-high screen gives 2; dialogues,
	/// buttons, the actor and goal icons are all sized with it.
	/// </summary>
	[HideInInspector]
	public Vector3 masterScale;	
	private Vector3 inventoryScale;
	private Vector3 goodiesScale;

	//Ads
	public int adTimer;
	/// <summary>
	/// Counts down once per win while adsEnabled is set; when a win leaves it at 0 the end-round
	/// tap shows an ad instead of the next level, and waitAndShowAd resets it to adTimer.
	/// </summary>
	private int adTimerVariable;
	/// <summary>
	/// Index of the ad currently shown, into adBox and the three link arrays; the ad buttons
	/// advance it and wrap 4 back to 0.
	/// </summary>
	private int adCounter = 0;
	public bool adsEnabled = false;
	/// <summary>
	/// Parallel to adBox: entry i belongs to the ad image at adBox[i].
	/// </summary>
	private string[] appStoreLink = new string[5];
	private string[] googlePlayLink = new string[5];
	private string[] windowsStoreLink = new string[5];
	UIButton[] adBox = new UIButton[5];
	

	//Controls sorting order for all the different groups of game objects.

	private int goodiesListzIndex;
	/// <summary>
	/// Sort layers for each group of objects; the moving list uses goodiesListzIndex (0 by default)
	/// and the other groups sit at fixed values set here.
	/// </summary>
	private int goodiesInventoryzIndex = 4;
	private int goodiesGoalzIndex = 6;
	private int generalUIzIndex = 8;
	private int characterUIzIndex = 7;	

	//Cursor
	public Texture2D cursor;
	public Vector2 hotSpot;
	
	#region members

	//Debug
	public bool debugState;
	
	//UIToolkits
	public UIToolkit spriteToolkit;
	public UIToolkit textToolkit;
	public UIToolkit textToolkit2;
	public UIToolkit itemToolkit;

	//GameObjects
	public GameObject goodieTargetGO;
	public GameObject goodiemanager;

	//Fonts & Text & Etc...
	private UIText uiFont1;
	private UIText uiFont2;
	
	private UITextInstance bigTitleText;
	private UITextInstance levelDisplay;
	private UITextInstance levelCompleteText;
	private UITextInstance startOver;
	private UITextInstance tryAgain;
	private UITextInstance alphabet;

	//Dialogue Buttons or other Texts
	private UIButton dialogueStartLevelButton;	
	private UIButton dialogueEndRoundButton;
	private UIButton adCancel;

	/// <summary>
	/// Drives every difficulty formula: goal count, kinds of goal, index ranges, speeds, copy
	/// counts and the penalty for wrong taps.
	/// </summary>
	public int playerLevel;			//Current Level number
	/// <summary>
	/// Number of copies of each goal item added to the moving list, chosen from playerLevel in
	/// createGoodiesList.
	/// </summary>
	public int multiplier = 1;		//Determines speed
	
	//Backgrounds
	private UISprite background;
	private UISprite blackBackground;

	//BackgroundBorders		
	private static int xLeft;
	private static int xRight;		
	private static int yTop;		
	private static int yBottom;	
	private static int yScreenBottom;

	//AnchorPoints
	private static int xStoreAnchor;
	private static int yStoreAnchor;
	/// <summary>
	/// Centre of the screen in the toolkit's position space, where y runs negative downward, so
	/// yCenter is -height/2. create and addSprite take positive y offsets instead, as the paired
	/// inventory values (.84 and -.84 of the height) show.
	/// </summary>
	private int xCenter;
	private int yCenter;



	public goodies goodieTarget;
	

	//GoodieGoal (flipoff next list)
	private UIButton goodieGoal;
	/// <summary>
	/// Nine hidden slots that act only as tween targets for the goal hints; goal i flies to slot i,
	/// so the goal count must stay at nine or fewer.
	/// </summary>
	UIButton[] inventorySlots = new UIButton[9];

	//InventoryBar
	private UIButton inventorySlot;
	private UIButton inventoryBar;
	private int animationCounter = 0;
	
	//MainGameObjects		
	public int goodiesMax;
	public int numGoodiesToGet;
	public int numGoodiesCollected;	
	private int goodieIndexToGet;
	public int timerTick;
		
	//TemporaryObjects
	private UIButton tempButton;
	private GameObject tempGO;
	private goodies tempGoodie;
	private int inventoryX;
	private int inventoryY;
	private int inventorySlotWidth;
	private int inventoryOffsetY;

	//--
	//PRINCESS anim/actor		
	private int actorAnimationTimer = 0;
	private int screenCenter;	
	/// <summary>
	/// The dialogues tween between these two heights; 2000 parks them far below any screen.
	/// </summary>
	private float dialogueOnScreenY;
	private float dialogueOffScreenY = 2000;
	private float xLeftRange;
	private float xRightRange;
	private float yTopRange;
	private float yBottomRange;
	private enum actorStates {idle, blink, headbob, oh, ohUp, up, frown, left, shiftyEyes} 
	
	/// <summary>
	/// masterGoodiesList holds the prefab of every kind, sorted by name; goodiesList holds the
	/// moving clones, goodiesInventory the collected ones, and goodiesGoal the hint icons the
	/// player must match.
	/// </summary>
	public List<goodies> masterGoodiesList = new List<goodies>();
	public List<goodies> goodiesList = new List<goodies>();
	public List<goodies> goodiesInventory = new List<goodies>();
	public List<goodies> goodiesGoal = new List<goodies>();
		
	
	//Actor
	UISprite actor;
	UISpriteAnimation blink;
	UISpriteAnimation oh;
	UISpriteAnimation ohUp;
	UISpriteAnimation up;
	UISpriteAnimation headBob;
	UISpriteAnimation frown;
	UISpriteAnimation left;
	UISpriteAnimation idle;
	UISpriteAnimation shiftyEyes;
	/// <summary>
	/// Frames left before the idle actor picks a random expression.
	/// </summary>
	private int actorIdleTimer = 0;
	
	//--TIMER---
	private int timerID = 0;
	private UISprite timer;
	private float timerTimer;
	private UISpriteAnimation timerAnim;

	//Animation
	UIAnimation currentUIAnimation;
	
	//STATES
	private enum gameStates {startup, levelStart, inRound, endRound, loseRound, showAd}
	private gameStates currentGameState;
	private actorStates currentActorState;
	
	#endregion
	
	/// <summary>
	/// Builds everything in one pass: scale factors first, because every later size reads
	/// masterScale; then backgrounds, dialogues, ads, text, inventory, actor and timer. Objects
	/// that should not show yet are placed at dialogueOffScreenY or hidden.
	/// </summary>
	void Start ()
	{
		Debug.Log ("GUIMAIN: Start!");
		screenWidth = Screen.width;
		screenHeight = Screen.height;
		xCenter = Screen.width/2;
		// Negative because toolkit positions count y downward as negative.
		yCenter = Screen.height/-2;
		adTimerVariable = adTimer;
		
		//Set scale factor for all GUI Elements
		deviceScaling();
	
		//blackTransitionBox
		blackBackground = spriteToolkit.addSprite("blackbox.png",0,0,20);
		// A 1000x scale stretches the black box over any screen size.
		blackBackground.scale = new Vector3(1000,1000,0);

		//Background Splash
		
		background = spriteToolkit.addSprite("backgroundCastle.png",0,0,12);
	
		// The background is stretched only past 1024x768; a 2048x1536 screen with a 1024x768 image
		// gives a scale of 2 on each axis.
		if(screenHeight > 768 || screenWidth > 1024)
		{
			background.scale = new Vector3(screenWidth/background.width,screenHeight/background.height,1f);
		}
		// Centres the image by moving it left by half its width and up by half its height, with up
		// being +y here.
		background.position = new Vector3(xCenter - background.width/2,yCenter + background.height/2,12);
		
		populateMasterGoodiesList();
		currentActorState = actorStates.idle;
		currentGameState = gameStates.startup;
		
		//--------
		//Dialogues
		//--------
		//Start Dialogue ---
		dialogueStartLevelButton = UIButton.create(spriteToolkit,"bigPinkDialogue.png","bigPinkDialogue.png",(int)(Screen.width *.15f),(int)(Screen.height *-.01f),generalUIzIndex);
		dialogueEndRoundButton = UIButton.create(spriteToolkit,"bigPinkDialogue.png","bigPinkDialogue.png",(int)(Screen.width*.15f),(int)(Screen.height*-.01f),generalUIzIndex);
	
		//Set sizes
		dialogueStartLevelButton.highlightedTouchOffsets = new UIEdgeOffsets(2000);
		// The resting height sits below the centre by half the scaled dialogue height plus 10% of
		// the screen; with a 768-pixel screen and scale 1 that is -384 - h/2 - 76.8.
		dialogueOnScreenY = yCenter  + dialogueStartLevelButton.height*masterScale.y/2 + Screen.height *.1f;
		dialogueStartLevelButton.scale = masterScale;
		dialogueStartLevelButton.position = new Vector3(xCenter - dialogueStartLevelButton.width/2,dialogueOffScreenY,generalUIzIndex);
		dialogueStartLevelButton.onTouchUpInside += startLevelButtonClick;
	
		//End Round Dialogue----
		dialogueEndRoundButton.scale = masterScale;
		dialogueEndRoundButton.position = new Vector3(xCenter - dialogueEndRoundButton.width/2,dialogueOffScreenY,generalUIzIndex);
		dialogueEndRoundButton.highlightedTouchOffsets = new UIEdgeOffsets(2000);
		dialogueEndRoundButton.onTouchUpInside += endRoundButtonClick;

		//AD --------
		adBox[0] = UIButton.create(spriteToolkit,"Princess-Spelling-New.png","Princess-Spelling-New.png",0,0,0);			
		adBox[1] = UIButton.create(spriteToolkit,"Pirate-Treasures-New.png","Pirate-Treasures-New.png",0,0,0);
		adBox[2] = UIButton.create(spriteToolkit,"Pirate-Spelling-New.png","Pirate-Spelling-New.png",0,0,0);			
		adBox[3] = UIButton.create(spriteToolkit,"Princess-Math-New.png","Princess-Math-New.png",0,0,0);
		adBox[4] = UIButton.create(spriteToolkit,"Pirate-Math-New.png","Pirate-Math-New.png",0,0,0);
	              
		appStoreLink[0] = "https://itunes.apple.com/us/app/wee-princess-spelling/id992221062?ls=1&mt=8";        
		appStoreLink[1] = "https://itunes.apple.com/us/app/wee-pirate-treasures-by-ralvenix/id705371116?ls=1&mt=8";
		appStoreLink[2] = "https://itunes.apple.com/us/app/wee-pirate-spelling/id992445516?ls=1&mt=8";
		appStoreLink[3] = "https://itunes.apple.com/us/app/wee-princess-math/id1032734727?ls=1&mt=8";
		appStoreLink[4] = "https://itunes.apple.com/us/app/wee-pirate-math/id1032785976?ls=1&mt=8";
	
		// These are the only links adButtonClick opens, picked by adCounter.
		googlePlayLink[0] = "https://play.google.com/store/apps/details?id=com.miviren.princessSpell";
		googlePlayLink[1] = "https://play.google.com/store/apps/details?id=com.ralvenix.weepiratetreasures";
		googlePlayLink[2] = "https://play.google.com/store/apps/details?id=com.miviren.pirateSpell";
		googlePlayLink[3] = "https://play.google.com/store/apps/details?id=com.ralvenix.princessmath";
		googlePlayLink[4] = "https://play.google.com/store/apps/details?id=com.miviren.pirateMath";
	
		windowsStoreLink[0] = "http://apps.microsoft.com/windows/app/wee-princess-spelling/f18b473d-1d43-4a4a-9014-0ead3a85141d";
		windowsStoreLink[1] = "http://apps.microsoft.com/windows/app/wee-pirate-treasures/f8aaa917-3697-4a39-b9d9-5c7a835814bd";
		windowsStoreLink[2] = "http://apps.microsoft.com/windows/app/wee-pirate-spelling/cfa5839e-0c85-4274-84da-3b3919b08481";
		windowsStoreLink[2] = "http://apps.microsoft.com/windows/app/wee-pirate-spelling/cfa5839e-0c85-4274-84da-3b3919b08481";
		windowsStoreLink[2] = "http://apps.microsoft.com/windows/app/wee-pirate-spelling/cfa5839e-0c85-4274-84da-3b3919b08481";
		
		
		// A single cancel button serves every ad; waitAndShowAd places it on whichever ad is
		// current.
		adCancel = UIButton.create(spriteToolkit,"Cancel.png","Cancel.png",0,0,0);
		
		for(int i = 0; i < adBox.Length; i++)
		{
			adBox[i].scale = masterScale;
			adBox[i].position = new Vector3(xCenter - adBox[i].width/2,dialogueOffScreenY,-1);
			adBox[i].onTouchUpInside += adButtonClick;
		}

		adCancel.scale = masterScale;
		// Puts the cancel button on the right edge of the current ad, overlapping it by two thirds
		// of its own width and a third of its height.
		adCancel.position = new Vector3(adBox[adCounter].position.x +adBox[adCounter].width - (adCancel.width *2/3),
		                                dialogueOffScreenY + adCancel.height/3,-2);
		// Enlarges the cancel button's normal touch area by 64 on each side so a small button is
		// easy to hit.
		adCancel.normalTouchOffsets = new UIEdgeOffsets(64);
		adCancel.onTouchDown += adCancelButtonClick;
		// Stays disabled until showAd enables it together with an ad.
		adCancel.disabled = true;		              
		                                
		//Load Fonts for dialogue
		uiFont1 = new UIText(textToolkit,fontFileName,fontTextureFile);
		Vector2 stringsize = uiFont1.sizeForText("ROUND00");	//00 to make sure the string is padded to allow for larger numbers.

		// The y is the parked dialogue height mirrored into the positive-down space of
		// addTextInstance, plus a fraction of the dialogue height. Parenting to the dialogue makes
		// the text move with every dialogue tween.
		levelDisplay = uiFont1.addTextInstance("ROUND ",xCenter - (stringsize.x * masterScale.x/2),-dialogueOffScreenY + (dialogueStartLevelButton.height * .1f),masterScale.x,0);
		levelDisplay.parentUIObject = dialogueStartLevelButton;

		stringsize = uiFont1.sizeForText("FIND");	
	
		bigTitleText = uiFont1.addTextInstance("FIND",xCenter - ((stringsize.x * masterScale.x)/2),-dialogueOffScreenY + (dialogueStartLevelButton.height *.25f),masterScale.x,0);
		bigTitleText.parentUIObject = dialogueStartLevelButton;
		
		
		stringsize = uiFont1.sizeForText("YOU DID IT!");
		levelCompleteText = uiFont1.addTextInstance("YOU DID IT!", xCenter - ((stringsize.x * masterScale.x)/2),-dialogueOffScreenY + (dialogueStartLevelButton.height *.4f),masterScale.x,0);
		// The offset uses the start dialogue's height, which matches the end dialogue because both
		// share one image.
		levelCompleteText.parentUIObject = dialogueEndRoundButton;
			
		//---------------
		//inventoryBar---
		//---------------
		inventoryBar = UIButton.create(spriteToolkit,"inventoryBar.png","inventoryBar.png",0,0,generalUIzIndex);
		inventoryBar.scale = masterScale;
		// The bar sits 84% of the screen height down, centred horizontally.
		inventoryBar.position = new Vector3(xCenter - inventoryBar.width/2,-(Screen.height *.84f),generalUIzIndex);	
		inventoryBar.disabled = true;
		inventoryOffsetY = (int)(Screen.height * 0.032f);
		
		//---------------
		//inventorySlots
		//---------------
		
		inventorySlot = UIButton.create(spriteToolkit,"inventorySlot.png","inventorySlot.png",0,0,generalUIzIndex);
		inventorySlot.scale = masterScale;
		
		inventorySlotWidth = (int)inventorySlot.width;
		inventorySlot.destroy();
		
		// The first slot starts 8.4% of the bar's width in from its left edge.
		inventoryX = (int)(inventoryBar.position.x + (inventoryBar.width * .084));
		inventoryY = (int)(Screen.height *.84);
	
		// Slots are spaced 1.1 slot widths apart, so with a 60-pixel slot they start at offsets 0,
		// 66, 132 and so on from inventoryX.
		for(int i = 0; i < 9; i++)
		{
			inventorySlots[i] = UIButton.create(spriteToolkit,"inventorySlot.png","inventorySlot.png",
			                    ((int)(inventoryX + (inventorySlotWidth * i * 1.1))),
			                    (inventoryY + inventoryOffsetY),						
			                    goodiesInventoryzIndex);
			
			inventorySlots[i].scale = masterScale;
			inventorySlots[i].hidden = true;
			inventorySlots[i].disabled = true;
		}

	

		//------------------
		//Princess Actor
		//------------------

		actor = spriteToolkit.addSprite("princess.png",(int)(Screen.width * .01f),(int)(Screen.height *.55f),characterUIzIndex);
		actor.scale = masterScale;
		
		// These names must match the strings that changeActorState passes to playSpriteAnimation.
		blink = actor.addSpriteAnimation("blink",0.1f,new string[]{"princessBlink.png","princess.png","princessBlink.png"});        
		oh = actor.addSpriteAnimation("oh",1.0f,new string[]{"princessOh.png"});
		ohUp = actor.addSpriteAnimation("ohUp",1.0f, new string[]{"princessOhUp.png"});
		up = actor.addSpriteAnimation("up",2.0f, new string[]{"princessUp.png"});
		frown = actor.addSpriteAnimation("frown",4.0f,new string[]{"princessfrown.png"});
		left = actor.addSpriteAnimation("left",1.0f,new string[]{"princessLeft.png"});
		headBob = actor.addSpriteAnimation("headBob",0.02f,new string[]{"princessbob0.png","princessbob1.png","princessbob2.png","princessbob3.png","princessbob4.png",
			"princessbob4.png","princessbob3.png","princessbob2.png","princessbob1.png","princessbob0.png"});
		shiftyEyes = actor.addSpriteAnimation("shiftyEyes",.1f,new string[]{"princessLeft.png","princess.png","princessLeft.png","princess.png","princessLeft.png"});
		idle = actor.addSpriteAnimation("idle",1.0f,new string[]{"princess.png"});
		
		actor.scale = masterScale;
		actor.playSpriteAnimation("headBob");

		// The integer Range excludes its top, so the first idle expression comes after 100 to 299
		// frames.
		actorIdleTimer = UnityEngine.Random.Range(100,300);		
			
		//-------------
		//TIMER -------
		//-------------
		timer = spriteToolkit.addSprite("timer0.png", Screen.width, 0,9);
		
		// Scale of 0.75 and above uses full-size timer, below uses half size.
		if(masterScale.x >=.75f)
		{
			timerScale = new Vector3(1f,1f,1f);
		}
		
		if(masterScale.x <.75f)
		{
			timerScale = new Vector3(.5f,.5f,1f);
		}
		
		// shakeTimer grows from and returns to this base scale, and updateTimer compares against
		// it to tell whether a shake is running.
		timer.scale = timerScale;
	}
	
	void OnGUI()
	{
		if(debugState)
		{
			// Shows debugText in a box at the top left only while debugState is set.
			GUI.Box( new Rect( 10, 10, 300, 50 ), debugText);
		}
	}

	/// <summary>
	/// Computes the three scale factors. For a 2048x1536 screen masterScale is 2, inventoryScale is
	/// half of that (1), and goodiesScale averages 2048/1024 and 1536/768, also 2.
	/// </summary>
	void deviceScaling()
	{
		masterScale = new Vector3((Screen.height/768f),(Screen.height/768f),1);
		inventoryScale = new Vector3(((Screen.height/768f)/2f),((Screen.height/768f)/2f),1);
		goodiesScale = new Vector3((((Screen.width/1024f)+(Screen.height/768f))/2),((((Screen.width/1024f)+(Screen.height/768f)))/2),1);

		Debug.Log("Master Scale: " + masterScale.x);

	}


	
	void myDebug()
	{
	}
		
	
	// Update is called once per frame
	void Update ()
	{
		myDebug();
		// The actor animates and the sprite toolkit re-sorts on every frame, whatever the game
		// state.
		actorAnimation();
		spriteToolkit.ZSort();
		
		// startup lasts one frame. The state changes to levelStart before setupNextLevel runs, so
		// the level is built only once. The empty states below move on only through button
		// callbacks and coroutines.
		if(currentGameState == gameStates.startup)
		{
			currentGameState = gameStates.levelStart;
			setupNextLevel();		
		}
		
		else if(currentGameState == gameStates.endRound)
		{
		}
		
		else if(currentGameState == gameStates.inRound)
		{
			inGameRound();
		}
		else if(currentGameState == gameStates.levelStart)
		{
		}
		else if(currentGameState == gameStates.loseRound)
		{
		}
		else if(currentGameState == gameStates.showAd)
		{
		}
		else
		{
			Debug.Log ("ERROR: GameState has bad state:" + currentGameState);
		}
		
	}
	
	/// <summary>
	/// Runs every frame of a round: it advances the timer and checks for a win.
	/// </summary>
	void inGameRound()
	{
		updateTimer();
		UIToolkit.instance.ZSort();

		// goodieClick raises numGoodiesCollected. winRound moves the state to endRound, so this
		// branch fires only once per round.
		if(numGoodiesCollected == numGoodiesToGet)
		{
			hideGoodies();
			winRound();
		}
	}
	
	/// <summary>
	/// Advances the timer one image every timerTick+1 frames. With timerTick 60 the twelve steps
	/// take 732 frames; reaching image 12 loses the round.
	/// </summary>
	void updateTimer()
	{
		timerTimer++;

		if(timerTimer > timerTick && timerID < 12)
		{
			timerID++;
			timer.setSpriteImage("timer" + timerID + ".png");
			
			// A new shake starts only when the timer is at its base scale, so overlapping shakes
			// are not stacked.
			if(timer.scale == timerScale)
			{
				StartCoroutine(shakeTimer());
			}
			
			// From image 9 on, a click plays with rising pitch: .2 + 9/5 = 2.0 for image 9, up to
			// 2.6 for image 12.
			if(timerID > 8)
			{
				float pitch = .2f + timerID/5.0f;
				AudioManager.instance.playSound((int)AudioManager.soundIndex.timerclick,pitch);
			}

			timerTimer = 0;
		
		}
		
		// Both counters are cleared before loseRound, so the timer starts from image 0 if it is
		// shown again.
		if(timerID == 12)
		{
			timerTimer = 0;
			timerID = 0;
			loseRound();
		}
		
	} 

	/// <summary>
	/// In idle, counts down actorIdleTimer and then rolls 0 to 9: 0-1 blink, 2-3 left, 4-6 up, 7
	/// shiftyEyes, 8 ohUp, and 9 stays idle. A separate frame counter returns any state to idle
	/// after 201 frames without a changeActorState call.
	/// </summary>
	void actorAnimation()
	{
		if(currentActorState == actorStates.idle)
		{
			actorIdleTimer--;
			
			if(actorIdleTimer <= 0)
			{
				int x = UnityEngine.Random.Range(0,10);

				switch(x)
				{
					case 0:
					case 1:
						changeActorState(actorStates.blink);
						break;
					case 2:
					case 3:
						changeActorState(actorStates.left);
						break;
					case 4:
					case 5:
					case 6:
						changeActorState(actorStates.up);
						break;
					case 7:
						changeActorState(actorStates.shiftyEyes);
						break;
					case 8:
						changeActorState(actorStates.ohUp);
						break;
					default:
						break;
				}
				
				actorIdleTimer = UnityEngine.Random.Range(100,300);
			}
		}
		
		// changeActorState zeroes this counter, so each expression gets about 200 frames before
		// everything is stopped.
		actorAnimationTimer++;
		
		if(actorAnimationTimer > 200)
		{
			actorStopAllAnimations();
			currentActorState = actorStates.idle;
			actorAnimationTimer = 0;
		}
	}
	
	/// <summary>
	/// Stops all nine animations, so the next playSpriteAnimation starts from a quiet actor.
	/// </summary>
	void actorStopAllAnimations()
	{
		Debug.Log("GUIMAIN: actorStopAllAnimations");
		
		up.stop();
		blink.stop();
		oh.stop();
		ohUp.stop();
		frown.stop();
		left.stop();
		headBob.stop();
		shiftyEyes.stop();
		idle.stop();
	}
	
	/// <summary>
	/// Collects the goodies component of every child of goodiemanager, then sorts them by object
	/// name. The sort keeps each index tied to one kind, and the index ranges in createGoodiesGoal
	/// and createGoodiesList count on that.
	/// </summary>
	void populateMasterGoodiesList()
	{
		Debug.Log("GUIMAIN: PopulateMasterGoodies");
		
		foreach(Transform child in goodiemanager.transform)
		{
			// The as-cast yields null for a child without a goodies component, and that null is
			// still added to the list.
			tempGoodie = child.gameObject.GetComponent("goodies") as goodies;
			masterGoodiesList.Add(tempGoodie);
		}
	
		
		masterGoodiesList = masterGoodiesList.OrderBy(go => go.name).ToList();
		
	}
	
	
	/// <summary>
	/// Called from waitAndStartLevel: it marks each moving item active, sizes it with goodiesScale
	/// and spawns it.
	/// </summary>
	void setGoodiesActive()
	{
		foreach(goodies go in goodiesList)
		{
			go.myActive = true;
			go.button.scale = goodiesScale;
			go.spawn();
		}
	}
		
	void changeGameState(gameStates newGameState)
	{
		currentGameState = newGameState;
	}
	
	/// <summary>
	/// Resets the expression timer, stops every animation, then plays the one matching the new
	/// state; the number is passed with the name as the animation's second argument. idle has no
	/// branch, so switching to it leaves the actor stopped.
	/// </summary>
	void changeActorState(actorStates newActorState)
	{				
		actorAnimationTimer = 0;

		currentActorState = newActorState;
		
		actorStopAllAnimations();
		
		if(newActorState == actorStates.blink)
		{			
			actor.playSpriteAnimation("blink",2);
		}		
		if(newActorState == actorStates.up)
		{
			actor.playSpriteAnimation("up",1);
		}
		if(newActorState == actorStates.frown)
		{
			actor.playSpriteAnimation("frown",1);
		}
		if(newActorState == actorStates.left)
		{
			actor.playSpriteAnimation("left",1);
		}
		if(newActorState == actorStates.ohUp)
		{
			actor.playSpriteAnimation("ohUp",1);
		}
		if(newActorState == actorStates.headbob)
		{
			actor.playSpriteAnimation("headBob",4);
		}
		if(newActorState == actorStates.oh)
		{
			actor.playSpriteAnimation("oh",1);
		}
		if(newActorState == actorStates.shiftyEyes)
		{
			actor.playSpriteAnimation("shiftyEyes",1);
		}
	}
	
	/// <summary>
	/// Only active items are hidden. Items already tapped have myActive false, so they stay visible
	/// while flying to the inventory.
	/// </summary>
	void hideGoodies()
	{
		Debug.Log ("GUIMAIN: hideGoodies");
		for(int i = 0; i < goodiesList.Count; i++)
		{
			if(goodiesList[i].myActive == true)
			{
				goodiesList[i].button.hidden = true;
				goodiesList[i].button.disabled = true;
			}
		}
	}
	
	
		
	/// <summary>
	/// Stops the music, plays the particles of every moving item and a cheer at a random pitch from
	/// 1.3 to 1.5, enters endRound, then brings in the end dialogue after half a second.
	/// </summary>
	void winRound()
	{
		Debug.Log ("GUIMAIN: winRound");
		stopBackgroundMusic();
		
		for(int i = 0;i < goodiesList.Count; i++)
		{
			goodiesList[i].particlesystem.Play();
		}

		float playpitch = UnityEngine.Random.Range(1.3f,1.5f);
		AudioManager.instance.playSound((int)AudioManager.soundIndex.youdidit,playpitch);
		
		changeGameState(gameStates.endRound);

		StartCoroutine(waitAndEndRound(.5f));
	}
	
	/// <summary>
	/// Enters loseRound, hides the moving items, shows a frown with a spoken line, then reloads the
	/// scene named main after 1.8 seconds.
	/// </summary>
	void loseRound()
	{
		Debug.Log ("GUIMAIN: loseRound");
		
		stopBackgroundMusic();	
		hideGoodies();
		
		changeGameState(gameStates.loseRound);
		
		actorStopAllAnimations();
		changeActorState(actorStates.frown);
		
		AudioManager.instance.playSound((int)AudioManager.soundIndex.ohnoletstryagain,1f);
		
		StartCoroutine(waitAndReload(1.8f));
	}
	
	/// <summary>
	/// Enables the current ad and the cancel button, slides the ad to the vertical centre over one
	/// second, and re-enables both 0.1 seconds later.
	/// </summary>
	void showAd()
	{
		Debug.Log("adCancel.position.z = " + adCancel.position.z);
		adCancel.disabled = false;
		adBox[adCounter].disabled = false;
		
		adBox[adCounter].positionTo(1f,new Vector3(adBox[0].position.x,yCenter + adBox[adCounter].height/2,-1),Easing.Quartic.easeInOut);
		StartCoroutine(waitAndActivateButton(adBox[adCounter],.1f));
		StartCoroutine(waitAndActivateButton(adCancel,.1f));


	}
	
	/// <summary>
	/// Order matters: the three lists are emptied first; the goal is built before the moving list,
	/// because createGoodiesList reads goodiesGoal to mark targets and clone them. Only after both
	/// are built does the dialogue slide in.
	/// </summary>
	void setupNextLevel()
	{
		Debug.Log ("GUIMAIN: Setup next level...");
		
		removeGoodies();
		removeGoodiesGoal();
		removeGoodiesInventory();
		//Reset to zero
		
		numGoodiesCollected = 0;
		
		//reset the display 
		levelDisplay.text = "ROUND " + playerLevel.ToString();
		
		//Reset big center text
		bigTitleText.text = "FIND";
		
		//reset the timer.
		timerTimer = 0;
		timerID = 0;
		timer.setSpriteImage("timer0.png");
		
		//Determine NumberOfGoodiesToGetPerRound - populate goodiesGoal
		numGoodiesToGet = Mathf.RoundToInt(playerLevel / 2f) + 1;
		
		//Keep the NumGoodies to a max...as we get to higher levels it all gets muddy...that should be our max
		
		if(numGoodiesToGet > 8)
		{
			numGoodiesToGet = 8;
		}
		
		if(numGoodiesToGet == 0)
		{
			numGoodiesToGet = 1;
		}
		
		Debug.Log("SetupNextLevel:NumGoodiesToGet = " + numGoodiesToGet);
		
		//Randomly Choose the guys to add to the goal
		createGoodiesGoal();

		//Randomly choose guys to add to the shoulder - shuffle them
		//No Overlaps between goal and shoulder...	
		createGoodiesList();
		

		//slide in the dialogue box to its drop down position	
		dialogueStartLevelButton.positionTo(1,new Vector3(dialogueStartLevelButton.position.x,dialogueOnScreenY,generalUIzIndex),Easing.Quartic.easeInOut);
		// The button turns on after .25 seconds, while the one-second slide is still running.
		StartCoroutine(waitAndActivateButton(dialogueStartLevelButton,.25f));
		
		//Sound
		if(numGoodiesToGet == 1)
		{
			AudioManager.instance.playSound((int)AudioManager.soundIndex.findone, 1f);
		}
		else if(playerLevel ==1)
		{
			AudioManager.instance.playSound((int)AudioManager.soundIndex.findsome, 1f);
		}
		else
		{			
			int x = UnityEngine.Random.Range(0,3);

				switch(x)
				{
					case 0:
						AudioManager.instance.playSound((int)AudioManager.soundIndex.findsomemore, 1f);
						break; 
					case 1:
						AudioManager.instance.playSound((int)AudioManager.soundIndex.findsome, 1f);
						break;
					case 2:
						AudioManager.instance.playSound((int)AudioManager.soundIndex.canyoupleasehelpme, 1f);
						break;				
				}
		
		}

	}
	
	/// <summary>
	/// Picks goodieVariation distinct kinds, repeats them to fill numGoodiesToGet goals, shuffles
	/// them, and lays out one clone per goal as a disabled button parented to the start dialogue.
	/// Up to four goals form one row; more goals form a second row.
	/// </summary>
	void createGoodiesGoal()
	{
		Debug.Log("GUIMAIN: CreateGoodiesGoal");
		
		int goalY;
		int x;
		int y;
		int goodieVariation;
		int highRange;
		
		int[] uniqueItems;
		int[] selectedItems;
		
		Vector3 basePosition = dialogueStartLevelButton.position;
	
		// Default row height for five or more goals: 40% of the dialogue height below the
		// dialogue's top, in positive-down terms.
		goalY = (int)(-basePosition.y + (dialogueStartLevelButton.height * .4));
		
		y = 0;
		
		// A leftover goal list is destroyed here so old hint buttons do not stay on screen.
		if(goodiesGoal.Count > 0)
		{
			Debug.Log("GUIMAIN:CREATEGOODIESGOAL: ERROR: goalList not empty clearing out!");
			Debug.Log("CONTAINED: " + goodiesGoal.Count + " items!");
			removeGoodiesGoal();
		}
		
		//------
		//HOW MANY TYPES OF GOODIES SHOULD WE CHOOSE FROM? Lets limit the number for variety
		goodieVariation = 0;
		
		// goodieVariation is how many distinct kinds the goals draw from. Int Range excludes the top,
		// so levels 5 to 7 always get 2, and from level 25 up it is 2 to 7.
		switch(playerLevel)
		{
		case 1:
		case 2:
		case 3:
		case 4:
			goodieVariation = 2;
			Debug.Log("GoodieVariation: goodieVariation = " + goodieVariation);
			break;
		case 5:
		case 6:
		case 7:
			goodieVariation = UnityEngine.Random.Range(2,3);
			Debug.Log("GoodieVariation: goodieVariation = " + goodieVariation);
			break;
		case 8:
		case 9:
		case 10:
			goodieVariation =  UnityEngine.Random.Range(2,4);
			Debug.Log("GoodieVariation: goodieVariation = " + goodieVariation);
			break;
		case 11:
		case 12:
		case 13:
		case 14:
			goodieVariation =  UnityEngine.Random.Range(2,5);
			Debug.Log("GoodieVariation: goodieVariation = " + goodieVariation);
			break;
		case 15:
		case 16:
		case 17:
		case 18:
		case 19:
			goodieVariation =  UnityEngine.Random.Range(2,6);
			Debug.Log("GoodieVariation: goodieVariation = " + goodieVariation);
			break;
		case 20:
		case 21:
		case 22:
		case 23:
		case 24:
			goodieVariation =  UnityEngine.Random.Range(2,7);
			Debug.Log("GoodieVariation: goodieVariation = " + goodieVariation);
			break;
		case 25:
		case 26:
		case 27:
		case 28:
		case 29:
			goodieVariation =  UnityEngine.Random.Range(2,8);
			Debug.Log("GoodieVariation: " + goodieVariation);
			break;
		default:
			goodieVariation =  UnityEngine.Random.Range(2,8);
			Debug.Log("GoodieVariation: " + goodieVariation);
			break;
		}
		
		
		//------------
		//PICK THEM RANDOMLY - BASED ON NUMBER OF VARIATIONS (USUALLY 4 OF EVERY GOODIE)
		
		highRange = Mathf.Min(playerLevel + 2,masterGoodiesList.Count);
		
		uniqueItems = new int[goodieVariation];
		// Example: goodieVariation 2 may give {4, 1}; five goals then become {4,1,4,1,4} before
		// the shuffle.
		SelectUniqueItemsInRange(highRange, uniqueItems);			
		
		selectedItems = new int[numGoodiesToGet];
		CreateSetOfItems(uniqueItems, selectedItems);
		Shuffle(selectedItems);
		
		//Determine who will be the frontrunner - the goal object
		goodieIndexToGet = selectedItems[0];		
		
		goodieTarget = masterGoodiesList[goodieIndexToGet];
		
		goodieTargetGO = goodieTarget.gameObject;
		
		
		
		if(goodieTargetGO == null)
		{
			Debug.Log("ERROR: goodieTargetGO is NULL!");
		}
		
		
		//Setup the starting point that we can all build from
		if(numGoodiesToGet <= 4)
		{
			
			// One row of n items is centred with a step of 1.15 scaled widths. A 50-pixel item
			// gives a step of 57, so four items start at xCenter - 114. This case also lowers the
			// row to 55% of the dialogue height.
			x = (xCenter) - (numGoodiesToGet *(int)((goodieTarget.button.width * masterScale.x) * 1.15)/2);
			goalY = (int)(-(dialogueStartLevelButton.position.y) + (dialogueStartLevelButton.height *.55));				
			
		}
		else
		{
			x = (xCenter) - (4 * (int)((goodieTarget.button.width * masterScale.x) * 1.15)/2);
		}
		
		Debug.Log("number of goodies to get : " + numGoodiesToGet);
		
		//popluate the list.
		for(int i = 0; i < selectedItems.Length;i++)
		{
			goodieIndexToGet = selectedItems[i];
			goodieTarget = masterGoodiesList[goodieIndexToGet];
			goodieTargetGO = goodieTarget.gameObject;
			
			// At the fifth goal a second row starts 1.05 item heights lower and is re-centred for
			// the remaining items: with six goals the two left start at xCenter - 57.
			if(i == 4)
			{
				y = (int)(goodieTarget.button.height * masterScale.y * 1.05);
				x = xCenter - (((numGoodiesToGet - i)* (int)((goodieTarget.button.width * masterScale.x) * 1.15f))/2);
			}
			
			// Each goal is a fresh clone of the master prefab with its own button on itemToolkit.
			// myWanted marks it as a target, and parenting makes it slide with the dialogue.
			tempGO = (GameObject)Instantiate(goodieTargetGO, new Vector3(0f,0f,0f),Quaternion.identity);
			tempGoodie = tempGO.GetComponent("goodies") as goodies;	
			
			
			tempGoodie.transform.parent = transform;
			tempGoodie.button = UIButton.create(itemToolkit, tempGoodie.image,tempGoodie.image,x,goalY + y,goodiesGoalzIndex);
			tempGoodie.button.scale = masterScale;
			tempGoodie.myWanted = true;
			tempGoodie.button.parentUIObject = dialogueStartLevelButton;
			tempGoodie.button.disabled = true;
			
			goodiesGoal.Add(tempGoodie);
			
			Debug.Log("CreateGoodiesGoal():Adding Goodie with image tempGoodie.image = " + tempGoodie.image);
			Debug.Log("Count of goodies goal: " + goodiesGoal.Count.ToString());
			// Moves right one step for the next goal in the row.
			x += (int)((goodieTarget.button.width*masterScale.x) * 1.15);	
					
		}
		
		//draw the goals...let the tweens happen(?) in the next function
		foreach(goodies go in goodiesGoal)
		{						
			go.button.hidden = false;
		}
		
		Debug.Log("CreatGoodiesGoal:GoodiesGoalCount = " + goodiesGoal.Count);
		
	}
	
	 /// <summary>
	 /// Walks the array and swaps each entry with one at a random index anywhere in the array.
	 /// </summary>
	 private static void Shuffle<T>(T[] selectedItems)
     {
            for (var i = 0; i < selectedItems.Length; i++)
            {
                  var temp = selectedItems[i];
                  var randomIndex = UnityEngine.Random.Range(0, selectedItems.Length);
                  selectedItems[i] = selectedItems[randomIndex];
                  selectedItems[randomIndex] = temp;
            }
      }
     
     /// <summary>
     /// Fills selectedItems by cycling through uniqueItems: {7,2} into five slots gives
     /// {7,2,7,2,7}. uniqueItems must not be empty, or the modulo divides by zero.
     /// </summary>
     private static void CreateSetOfItems(int[] uniqueItems, int[] selectedItems)
     {
            for (var i = 0; i < selectedItems.Length; i++)
                  selectedItems[i] = uniqueItems[i % uniqueItems.Length];
      }
 	
     /// <summary>
     /// Draws each entry from 0 to highRange-1 and redraws while it matches any earlier entry;
     /// FindIndex searches only indexes 0 to i-1, so the first draw is always kept. The draw ends
     /// only if highRange is at least the array length.
     /// </summary>
     private static void SelectUniqueItemsInRange(int highRange, int[] uniqueItems)
     {
            for (var i = 0; i < uniqueItems.Length; i++)
            {
                  do
                  {
                        uniqueItems[i] = UnityEngine.Random.Range(0, highRange);
                  }
                  while (Array.FindIndex(uniqueItems, 0, i, (x) => x == uniqueItems[i]) >= 0);
            }
      }     
     
     /// <summary>
     /// Maps each index below 26 to a capital letter, 0 to 'A', and skips larger ones, so {0,2,30}
     /// gives "AC".
     /// </summary>
     private static string CreateStringFromIndices(int[] selectedItems)
     {
      	var letters = string.Empty;
            for (var i = 0; i < selectedItems.Length; i++)
                  if (selectedItems[i] < 26)
                        letters += (char)('A' + selectedItems[i]);
            return letters;
      } 	
 
	/// <summary>
	/// Runs when the start dialogue is tapped and gives every moving item a random base speed with
	/// a gain of 1.
	/// </summary>
	void setGoodiesSpeeds()
	{
		Debug.Log("GUIMAIN: setGoodiesSpeed");
		
		float speedGain = 1.0f;
		
		float baseSpeed;
		
		for(int i = 0;i < goodiesList.Count;i++)
		{
			speedGain = 1.0f;
			// The upper bound is half the level; the result is capped at 15.
			baseSpeed = UnityEngine.Random.Range(.6f,playerLevel/2f);
			
			if(baseSpeed > 15)
			{
				baseSpeed = 15;
			}
			goodiesList[i].setSpeed(speedGain,baseSpeed);
		}	
	}
	
	/// <summary>
	/// Repeatedly takes the first item: destroys its button, removes it from the list, then
	/// destroys its GameObject, until the list is empty.
	/// </summary>
	public void removeGoodies()
	{
		Debug.Log("GUIMAIN: removeGoodies");
		
		while(goodiesList.Count > 0)
		{
			//Remove Listed Goodie
			tempGO = goodiesList[0].gameObject;
			tempGoodie = tempGO.GetComponent("goodies") as goodies;		
			tempGoodie.button.destroy();
			goodiesList.RemoveAt(0);		
			Destroy(tempGO);
		}
	}
	
	/// <summary>
	/// Destroys every goal's button and GameObject, then clears the list once the loop is done, so
	/// the indexes stay stable during the loop.
	/// </summary>
	public void removeGoodiesGoal()
	{
		Debug.Log("GUIMAIN: removeGoodiesGoal");
		
		if(goodiesGoal.Count == 0)
		{
			return;
		}
		
		for(int i = 0; i < goodiesGoal.Count; i++)
		{
			tempGO = goodiesGoal[i].gameObject;
			tempGoodie = tempGO.GetComponent("goodies") as goodies;
			tempGoodie.button.destroy();		
			Destroy(tempGO);
			
			if(tempGO != null)
			{
				Debug.Log("DID NOT REMOVE!");
			}
		}
		
		goodiesGoal.Clear();
			
	}
	
	/// <summary>
	/// Same teardown for collected items; each item's button is destroyed along with its object.
	/// </summary>
	public void removeGoodiesInventory()
	{
		Debug.Log("GUIMAIN: removeGoodiesInventory");
		
		if(goodiesInventory.Count == 0)
		{
			return;
		}
		
		for(int i = 0; i < goodiesInventory.Count; i++)
		{
			tempGO = goodiesInventory[i].gameObject;
			tempGoodie = tempGO.GetComponent("goodies") as goodies;
			tempGoodie.button.destroy();
			//Destroy Actual Goodie
			
			Destroy(tempGO);
			
			if(tempGO != null)
			{
				Debug.Log("DID NOT REMOVE!");
			}
		}		
		goodiesInventory.Clear();		
	}
	
	/// <summary>
	/// Builds the moving list from random distractors plus multiplier copies of each goal, marks
	/// distractors of a goal's type as targets, sets sort layers, then spaces the items vertically.
	/// </summary>
	public void createGoodiesList()
	{
		Debug.Log("GUIMAIN: createGoodiesList");
		
		int number;
		int xValue;
		int highRange;
		
		//Decide how many of goodies (on screen distractors to spawn...approx based on level)
		int numberToSpawn = Mathf.RoundToInt(playerLevel/3) + 1;
		
		Debug.Log("CreateGoodiesList:NumberToSpawn = " + numberToSpawn);
		
		//Make sure goodiesList is clear
		if(goodiesList.Count > 0)
		{
			removeGoodies();
		}
		
		
		
		//Decide the range from which the goodies will be chosen
		xValue = 0;
		// Distractors come from the first level+4 kinds, capped at the list size, so they may
		// share a goal's type.
		highRange = playerLevel + 4;
		
		if(highRange > masterGoodiesList.Count)
		{
			highRange = masterGoodiesList.Count;
		}
		
		
		
		Debug.Log("CreateGoodiesList:highrange = " + highRange);
		
		for(int i = 0; i < numberToSpawn; i++)
		{
			//Pick and lock random goodie
			number = UnityEngine.Random.Range(xValue,highRange);
			
			tempGO = (GameObject)Instantiate(masterGoodiesList[number].gameObject, new Vector3(0f,0f,0f),Quaternion.identity);		
			tempGoodie = tempGO.GetComponent("goodies") as goodies;
		
			
			tempGoodie.transform.parent = transform;
			tempGoodie.myY = i * (int)(Screen.height * .2);
			
			goodiesList.Add(tempGoodie);
				
			// A distractor whose type matches any goal is turned into a target through
			// setAsTarget.
			for(int j = 0; j < goodiesGoal.Count;j++)
			{	
				if(tempGoodie.type == goodiesGoal[j].type)
				{
					tempGoodie.setAsTarget();
				}
			}
		}
		
		Debug.Log("CreateGoodiesList:ItemsInList = " + goodiesList.Count);
		
		//this allows more clicks to be enabled and increases the speed a bit.
		//five good guys and a bunch of distractors (randomized from current level)
		
		
		
		if(playerLevel < 5 && playerLevel > 0)
		{
			multiplier = 5;
		}
		if(playerLevel < 10 && playerLevel > 4)
		{
			multiplier = 4;
		}
		if(playerLevel >10 && playerLevel < 15)
		{
			multiplier = 3;
		}
		if(playerLevel >15 && playerLevel < 20)
		{
			multiplier = 2;
		}
		if(playerLevel > 20)
		{
			multiplier = 1;
		}		
		
		// Example: level 3 has 3 goals and multiplier 5, giving 15 goal copies plus 2 distractors,
		// 17 items in all.
		for(int j = 0; j < multiplier; j++)
		{
			
			for(int i = 0;i < goodiesGoal.Count;i++)
			{
				tempGO = (GameObject)Instantiate(goodiesGoal[i].gameObject, new Vector3(0f,0f,0f),Quaternion.identity);		
				tempGoodie = tempGO.GetComponent("goodies") as goodies;		
				tempGoodie.transform.parent = transform;
				// For goal 2 in copy 1 on a 768-pixel screen: 2*230 + (int)(2*768*.1) = 460 + 153
				// = 613.
				tempGoodie.myY = i * (int)(Screen.height * .3) + (int)(j * i * Screen.height *.1);
				goodiesList.Add(tempGoodie);
			}	
		}
		
		
		for(int i = 0; i < goodiesList.Count;i++)
		{
			
			// An item whose button does not exist yet is logged and skipped, so its sort layer is
			// not set here.
			if(goodiesList[i].button == null)
			{
				Debug.Log("Slot " + i + " - not ready");
			}
			else
			{
				goodiesList[i].button.zIndex = goodiesListzIndex;
				goodiesList[i].transform.position = new Vector3(goodiesList[i].transform.position.x,goodiesList[i].transform.position.y, goodiesListzIndex);
				Debug.Log(goodiesList[i].image + "zIndex=" + goodiesList[i].button.zIndex);
			}
			
		}

		
		goodieSpacing();		
	}
	
	/// <summary>
	/// Stacks the items 10% of the screen height apart by list position: on a 768-pixel screen 0,
	/// 76, 153 and so on.
	/// </summary>
	private void goodieSpacing()
	{
		Debug.Log("GUIMAIN: goodieSpacing");
		for(int i = 0; i < goodiesList.Count; i++)
		{
			goodiesList[i].setPositionY((int)(i *  Screen.height *.1f));
		}
	}
		
	/// <summary>
	/// Finds the first goal of the same type not yet found and marks it found. The item then
	/// shrinks to inventory size and flies to that goal's position, which waitAndMoveHints has
	/// placed on an inventory slot. The hint hides after .45 s and the item changes layer after the
	/// .5 s tween ends.
	/// </summary>
	private void moveGoodieToInventory(goodies goodieToMove)
	{
		Debug.Log("GUIMAIN: moveGoodieToInventory");
		bool found = false;
		
		// If no unfound goal matches, the item keeps its own position, so it only shrinks in
		// place.
		Vector3 basePosition = goodieToMove.button.position;
		
		for(int i = 0;i < goodiesGoal.Count; i++)
		{
			
			
			if(goodiesGoal[i] != null)
			{
				if(goodiesGoal[i].type == goodieToMove.type && !found && !goodiesGoal[i].found)
				{
					found = true;
					goodiesGoal[i].found = true;
					basePosition = goodiesGoal[i].button.position;
					StartCoroutine(waitAndHide(.45f,goodiesGoal[i]));
					StartCoroutine(waitAndSetZindex(.5f,goodieToMove));
					
				}
			}
		}
		
		// Moving the item to the inventory list takes it out of removeGoodies' reach;
		// removeGoodiesInventory destroys it at the next setup.
		goodiesList.Remove(goodieToMove);
		goodiesInventory.Add(goodieToMove);
		
		goodieToMove.button.scaleTo(.5f,inventoryScale,Easing.Quartic.easeIn);
		goodieToMove.button.positionTo(.5f,new Vector3(basePosition.x,basePosition.y,goodiesInventoryzIndex),Easing.Quartic.easeInOut);

	}
	
	//MyCLASSES
	public void goodieClick(goodies goodieClicked)
	{
		Debug.Log("GUIMAIN: goodieClick");
		if(goodieClicked.myWanted == true)
		{
			goodieClicked.myParticles.transform.position = transform.position;
			
			goodieClicked.particlesystem.Play();
			goodieClicked.myParticles.transform.position = transform.position;
			

			goodieClicked.myActive = false;
			goodieClicked.button.disabled = true;
			goodieClicked.speed = 0;
			
			
			//SOUND!
			float playerpitch = 1.0f + .06f * numGoodiesCollected;
			AudioManager.instance.playSound((int)AudioManager.soundIndex.ding,playerpitch);

			moveGoodieToInventory(goodieClicked);
			changeActorState(actorStates.oh);
			
			// Praise is spoken only while more than one item remains, and only when the roll of 0
			// to 29 lands on 0 to 9, about one tap in three.
			if(numGoodiesToGet - numGoodiesCollected > 1)
			{
				int x = UnityEngine.Random.Range(0,30);

				switch (x)
				{
					case 0:
						AudioManager.instance.playSound((int)AudioManager.soundIndex.thankyousweetie,1.0f);
						break;
					case 1:
						AudioManager.instance.playSound((int)AudioManager.soundIndex.ooohthankyou,1.0f);
						break;
					case 2:
						AudioManager.instance.playSound((int)AudioManager.soundIndex.yesthatsone,1.0f);
						break;
					case 3:
						AudioManager.instance.playSound((int)AudioManager.soundIndex.yesthatsonetreasure,1.0f);
						break;
					case 4:
						AudioManager.instance.playSound((int)AudioManager.soundIndex.wonderful,1.0f);
						break;
					case 5:
						AudioManager.instance.playSound((int)AudioManager.soundIndex.greatthatsonetreasure,1.0f);
						break;
					case 6:
						AudioManager.instance.playSound((int)AudioManager.soundIndex.thankyou,1.0f);
						break;
					case 7:
						AudioManager.instance.playSound((int)AudioManager.soundIndex.great,1.0f);
						break;
					case 8:
						AudioManager.instance.playSound((int)AudioManager.soundIndex.great,1.0f);
						break;
					case 9:
						AudioManager.instance.playSound((int)AudioManager.soundIndex.great,1.0f);
						break;
					case 10:
						break;
					default:
						break;
				}			
			}		
			
			// The count goes up after the pitch and the remaining-count check, so both use the
			// count from before this tap.
			numGoodiesCollected++;						
		}
		else
		{
			float playerpitch = UnityEngine.Random.Range(.9f,1.1f);
			
			int x = UnityEngine.Random.Range(0,30);
			
			// Wrong taps mostly play oops; draws 8 to 17 choose one of four other sounds.
			switch(x)
			{
				case 8:
				case 9:
				case 10:
				case 11:
				case 12:
					AudioManager.instance.playSound((int)AudioManager.soundIndex.uhoh,playerpitch);
					break;
				case 13:
				case 14:
				case 15:
					AudioManager.instance.playSound((int)AudioManager.soundIndex.thatsnotone,playerpitch);
					break;
				case 16:
					AudioManager.instance.playSound((int)AudioManager.soundIndex.notonelookingfor,playerpitch);
					break;
				case 17:
					AudioManager.instance.playSound((int)AudioManager.soundIndex.oopslookathints,playerpitch);
					break;
				default:
					AudioManager.instance.playSound((int)AudioManager.soundIndex.oops,playerpitch);
					break;
			}			
			
			goodieClicked.spawn();
			// A wrong tap adds 150 + 5*level frames to the timer, 170 at level 4, so the timer
			// image advances sooner.
			timerTimer = timerTimer + 150 + (5 * playerLevel);
		}
		
		Debug.Log("Checking to see if we need more " + goodieClicked.image);
		
		//Remove all goodies that we dont need from the stage that we still need to use
		bool needed = false;
		
		for(int i = 0; i < goodiesGoal.Count; i++)
		{
			if(goodieClicked.type == goodiesGoal[i].type && !goodiesGoal[i].found)
			{
				needed = true;
				Debug.Log("Found we need this one: " + goodiesGoal[i].image + " in position " + i);
			}
		}
		
		if(!needed)
		{
			Debug.Log("No more " + goodieClicked.type + " : " + goodieClicked.image + " needed");
			for(int i = 0; i < goodiesList.Count; i++)
			{
				if(goodiesList[i].type == goodieClicked.type)
				{			
							goodiesList[i].myWanted = false;
				}
			}			
		}
	}

	/// <summary>
	/// Logs each list's button zIndex and myZ to check the layer set in waitAndSetZindex.
	/// </summary>
	void debugIndexes()
	{
		Debug.Log("WHAT IS THE ZINDEX OF GOODIES ***********************");
		for(int i = 0; i < goodiesList.Count; i++)
		{
			Debug.Log("goodie: " + goodiesList[i].image + " zIndex: " + goodiesList[i].button.zIndex + " myz: " + goodiesList[i].myZ);
		}
		
		Debug.Log("WHAT IS THE ZINDEX OF GOODIES GOAL ***********************");
		for(int i = 0; i < goodiesGoal.Count; i++)
		{
			Debug.Log("goodie: " + goodiesGoal[i].image + " zIndex: " + goodiesGoal[i].button.zIndex + " myz: " + goodiesGoal[i].myZ);
		}
		
		Debug.Log("WHAT IS THE ZINDEX OF GOODIES INVENTORY ***********************");
		for(int i = 0; i < goodiesInventory.Count; i++)
		{
			Debug.Log("goodie: " + goodiesInventory[i].image + " zIndex: " + goodiesInventory[i].button.zIndex + " myz: " + goodiesInventory[i].myZ);
		}
	}


	//==============================//
	//==== Different Events =========//
	//==============================//	
	//StartgameDialogue
	private void startLevelButtonClick(UIButton sender)
	{
		Debug.Log("GUIMAIN: startLevelButtonClick");
		
		dialogueStartLevelButton.disabled = true;
		startBackgroundMusic();
		setGoodiesSpeeds();			//Set the speed of the noninteractive Goodies Based on Level		
		StartCoroutine(waitAndMoveHints(.1f));
		StartCoroutine(waitAndDropTimer(.25f));
		StartCoroutine(waitAndStartLevel(.2f * numGoodiesToGet));
		
		
		
		
	}
	
	/// <summary>
	/// Slides the current ad away, advances adCounter with wraparound from 4 to 0, and sets up the
	/// next level shortly after.
	/// </summary>
	private void adCancelButtonClick(UIButton sender)
	{
		adBox[adCounter].disabled = true;
		adCancel.disabled = true;
		adBox[adCounter].positionTo(1f,new Vector3(adBox[0].position.x,dialogueOffScreenY,-1),Easing.Quartic.easeInOut);
		if(adCounter == adBox.Length -1)
		{
			adCounter = 0;
		}
		else
		{
			adCounter++;
		}
		StartCoroutine(waitAndSetupNextLevel(.05f));	
	}	

	/// <summary>
	/// Like cancel, but first opens the link for the current ad index before advancing it.
	/// </summary>
	private void adButtonClick(UIButton sender)
	{
		adBox[adCounter].disabled = true;
		adCancel.disabled = true;
		adBox[adCounter].positionTo(1f,new Vector3(adBox[0].position.x,dialogueOffScreenY,-1),Easing.Quartic.easeInOut);

		Application.OpenURL(googlePlayLink[adCounter]); 
		if(adCounter == adBox.Length -1)
		{
			adCounter = 0;
		}	
		else
		{
			adCounter++;
		}
		StartCoroutine(waitAndSetupNextLevel(.05f));
	}
		
	//endWinDialogue
	private void endRoundButtonClick(UIButton sender)
	{
		Debug.Log("GUIMAIN: endRoundButtonClick");
		dialogueEndRoundButton.disabled = true;

		if(adTimerVariable == 0)
		{
			StartCoroutine(waitAndShowAd(1));
		}
		else if (currentGameState == gameStates.loseRound)
		{
			StartCoroutine(waitAndReload(.1f));
			
		}
		else
		{
			dialogueEndRoundButton.positionTo(1,new Vector3(dialogueEndRoundButton.position.x,dialogueOffScreenY,generalUIzIndex),Easing.Quartic.easeInOut);
			StartCoroutine(waitAndSetupNextLevel(.7f));
			timerID = 0;
		}
	}
	
	
	//==============================//
	//====Background Music ==========//
	//==============================//
	
	private void startBackgroundMusic()
	{
		// Plays the AudioSource on this same GameObject.
		GetComponent<AudioSource>().Play();
	}
	
	
	private void stopBackgroundMusic()
	{
		GetComponent<AudioSource>().Stop();
	}
	
	//==============================//
	//======Coroutines===============//
	//==============================//
	
	IEnumerator waitAndReload(float waitTime)
	{
		yield return new WaitForSeconds(waitTime);	// Waits time
		
		// Reloads the scene named main, which rebuilds the game from Start.
		Application.LoadLevel("main");
	}
	
	IEnumerator waitAndDropTimer(float waitTime)
	{
		yield return new WaitForSeconds(waitTime);
		
		// Slides the timer from past the right edge to the top-right corner over two seconds.
		timer.positionTo(2f,new Vector3(Screen.width - timer.width, 0f, 9f),Easing.Quartic.easeIn);
	}
	
	
	/// <summary>
	/// Re-enables a button after a delay, so it turns on while its slide-in is still running.
	/// </summary>
	IEnumerator waitAndActivateButton(UIButton theButton, float secondsToWait)
	{
		yield return new WaitForSeconds(secondsToWait);
		theButton.disabled = false;
	}	
	
	IEnumerator waitForIt()
	{
		yield return new WaitForEndOfFrame();
		yield return new WaitForSeconds(.25f);
	}
	
	
	/// <summary>
	/// Hides a matched hint after a delay, once the collected item has nearly reached it.
	/// </summary>
	IEnumerator waitAndHide(float secondsToWait, goodies goodiesToHide)
	{
		yield return new WaitForSeconds(secondsToWait);
		
		goodiesToHide.button.hidden = true;
	}
	
	/// <summary>
	/// Runs after the half-second fly-in: it moves the item to the inventory layer in both button
	/// and transform, re-sorts its toolkit, destroys its particle object and logs all layers.
	/// </summary>
	IEnumerator waitAndSetZindex(float secondsToWait, goodies goodiesToSet)
	{
		yield return new WaitForSeconds(secondsToWait);
		goodiesToSet.button.zIndex = goodiesInventoryzIndex;
		goodiesToSet.transform.position = new Vector3(goodiesToSet.transform.position.x,goodiesToSet.transform.position.y,goodiesInventoryzIndex); 
		goodiesToSet.uitoolkit.ZSort();
		Destroy(goodiesToSet.myParticles);
		
		debugIndexes();
	}
	
	//==========
	//startLevel
	IEnumerator waitAndStartLevel(float secondsToWait)
	{
		// The delay comes from startLevelButtonClick, which scales it by the goal count.
		yield return new WaitForSeconds(secondsToWait);
		
		dialogueStartLevelButton.positionTo(1f,new Vector3(dialogueStartLevelButton.position.x,dialogueOffScreenY,generalUIzIndex),Easing.Quartic.easeInOut);
		
		//set some states
		changeGameState(gameStates.inRound);
		// The state becomes inRound before the items activate, so the next Update starts ticking
		// the timer.
		setGoodiesActive();
		
		//change the actor
		actorStopAllAnimations();
		changeActorState(actorStates.up);
		
		yield return new WaitForSeconds(.5f);

		// Half a second in, the dialogue is set straight to the parked height.
		dialogueStartLevelButton.position = new Vector3(dialogueStartLevelButton.position.x,
		                                                dialogueOffScreenY,
		                                                generalUIzIndex);
	}
	
	//===============
	//MOVE HINT TWEEN
	IEnumerator waitAndMoveHints(float secondsToWait)
	{
		// Each hint is unparented so it stays behind when the dialogue leaves. Over .7 s it greys,
		// fades to .3 alpha, shrinks and flies to inventory slot i, one hint every secondsToWait.
		for(int i = 0;i < goodiesGoal.Count; i++)
		{
			goodiesGoal[i].button.parentUIObject = null;
			
			goodiesGoal[i].button.colorTo(.7f,Color.gray,Easing.Quartic.easeOut);
			goodiesGoal[i].button.alphaTo(.7f, .3f,Easing.Quartic.easeIn);
			goodiesGoal[i].button.positionTo(.7f,new Vector3(inventorySlots[i].position.x, inventorySlots[i].position.y, inventorySlots[i].zIndex ),Easing.Circular.easeInOut);
			goodiesGoal[i].button.scaleTo(.7f,inventoryScale,Easing.Quartic.easeInOut);

			goodiesGoal[i].button.zIndex = goodiesGoalzIndex;
			goodiesGoal[i].button.disabled = true;
		
			yield return new WaitForSeconds(secondsToWait);
}
	}
	
	//----
	//WIN
	
	IEnumerator waitAndEndRound(float secondsToWait)
	{
		// Slides the end dialogue in, starts the head bob, counts down toward an ad when ads are
		// on, and enables the button after .25 s.
		yield return new WaitForSeconds(secondsToWait);
		
		dialogueEndRoundButton.positionTo(1,new Vector3(dialogueEndRoundButton.position.x,
		                                              dialogueOnScreenY,
		                                              generalUIzIndex),
													Easing.Quartic.easeInOut);
		//Reset the Actor
		actorStopAllAnimations();
		changeActorState(actorStates.headbob);
		
		if(adsEnabled == true)
		{
			adTimerVariable--;
		}
		StartCoroutine(waitAndActivateButton(dialogueEndRoundButton,.25f));
		
		// The level rises here, so the next setupNextLevel shows and builds the new round number.
		playerLevel++;
		timerTimer = 0;
	}
	
	//ShowingAdIfTimerIsZero
	IEnumerator waitAndShowAd(float secondsToWait)
	{
		Debug.Log("waitAndShowAd!");
		
		// Puts the cancel button on the current ad and parents it, so the ad's tween carries it;
		// the end dialogue slides away before the ad appears.
		adTimerVariable = adTimer; //resets counter
		adCancel.position = new Vector3(adBox[adCounter].position.x +adBox[adCounter].width - (adCancel.width *2/3),
		                                dialogueOffScreenY + adCancel.height/3,-2);
		adCancel.parentUIObject = adBox[adCounter];
	
		dialogueEndRoundButton.positionTo(1,new Vector3(dialogueEndRoundButton.position.x,
		                                              dialogueOffScreenY,
		                                              generalUIzIndex),
													Easing.Quartic.easeInOut);
		
		yield return new WaitForSeconds(secondsToWait);
		showAd();

	}
	//SetupNextLevelNormal
	IEnumerator waitAndSetupNextLevel(float secondsToWait)
	{
		yield return new WaitForSeconds(secondsToWait);
		
		
		
		// Snaps the end dialogue to its parked height before the next level is built.
		dialogueEndRoundButton.position = new Vector3(dialogueEndRoundButton.position.x,dialogueOffScreenY,generalUIzIndex);
		setupNextLevel();
	}
	
	/// <summary>
	/// Grows the timer by 25% over .25 s while shifting it so it grows about its centre, then
	/// returns it to its base size and position.
	/// </summary>
	IEnumerator shakeTimer()
	{
		timer.position = new Vector3(timer.position.x,timer.position.y,9);
		Vector3 initialSize = new Vector3(timer.width,timer.height);
		Vector3 targetSize = 1.25f * initialSize;
		
		Vector3 initialPosition = timer.position;
		// Half the growth is the offset: a 100x100 timer grows to 125x125, giving (12.5, 12.5).
		// flipY makes it (12.5, -12.5), so the position moves 12.5 left and 12.5 up in this
		// negative-down space.
		Vector3 targetPosition = initialPosition - flipY((targetSize - initialSize)/2);
		
		timer.positionTo(.25f,targetPosition,Easing.Bounce.easeInOut);
		timer.scaleTo(.25f,new Vector3(1.25f * timerScale.x,1.25f * timerScale.y,1),Easing.Bounce.easeInOut);
		
		yield return new WaitForSeconds(.25f);
		
		timer.positionTo(.25f,initialPosition,Easing.Bounce.easeInOut);
		timer.scaleTo(.25f,new Vector3(1f * timerScale.x,1f * timerScale.y,1),Easing.Bounce.easeInOut);
	}
	
	/// <summary>
	/// Vector3 is a struct passed by value, so this negates y on a copy and the caller's vector is
	/// left unchanged.
	/// </summary>
	private static Vector3 flipY(Vector3 initial)
	{
		initial.y *= -1;
		return initial;
	}
}
