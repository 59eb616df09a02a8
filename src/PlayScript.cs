/*
 * Runs one timed round of a tile-matching level and draws its on-screen display. Start sizes every
 * display element from the screen size, loads saved progress and best scores from PlayerPrefs,
 * sets the time limit and the hint and reshuffle counts by theme, hides both dialogs and sends
 * Start0 to the "Scripts" object. Update first applies any action queued in SelMenuFunction by the
 * OnGUI buttons or by Checkray, then advances the RunStep state machine through the countdown, the
 * level-won path and the time-out path. Several public static fields, such as FinalFlag,
 * ReadyRunFlag, DecProgressTime, CurrentScore and ShowStarCount, are shared state that other
 * classes can read and set.
 */
using UnityEngine;
using System;

public class PlayScript : MonoBehaviour {
	
	public GUISkin skin;
	
	public Texture2D myGUI_Play;
	public Texture2D myGUI_Next;
	public Texture2D myGUI_Home;
	public Texture2D myGUI_Hint;
	public Texture2D myGUI_Reshuffle;
	
	public Texture2D myGUI_TimeFrame;
	public Texture2D myGUI_LevelFrame;
	public Texture2D myGUI_ProgressFrame;
	public Texture2D myGUI_ScoreFrame;
	public Texture2D myGUI_BestFrame;
	public Texture2D myGUI_StarFrame;
	public Texture2D myGUI_StarObj;
	
	public Texture2D  UiProgressBarBackObject;
	public Texture2D  UiProgressBarObject;
	
	public Texture2D myGUI_BottomBar1080;
	public Texture2D myGUI_BottomBar768;
	
	public Texture2D myGUI_GameOver;
	
	/// <summary>
	/// ShowUI reads indices 0 to 5 as three x,y pairs: the level name, the current score and the
	/// best score.
	/// </summary>
	private float[] GuiLabelStartXY = new float[10];
	
	/// <summary>
	/// Found by name in Start; SetHint, SetReshuffle, SeledObject and Start0 go to it through
	/// SendMessage with DontRequireReceiver, so a missing handler does not raise an error.
	/// </summary>
	private GameObject CubeManager;
	
	private float GuiTimeFrameStartX;
	private float GuiTimeFrameStartY;
	private float GuiTimeFrameWidth;
	private float GuiTimeFrameHeight;
	
	private float GuiLevelFrameStartX;
	private float GuiLevelFrameStartY;
	private float GuiLevelFrameWidth;
	private float GuiLevelFrameHeight;
	
	private float GuiScoreFrameStartX;
	private float GuiScoreFrameStartY;
	private float GuiScoreFrameWidth;
	private float GuiScoreFrameHeight;
	
	private float GuiBestFrameStartX;
	private float GuiBestFrameStartY;
	private float GuiBestFrameWidth;
	private float GuiBestFrameHeight;
	
	private float GuiBarFrameStartX;
	private float GuiBarFrameStartY;
	private float GuiBarFrameWidth;
	private float GuiBarFrameHeight;
	
	private float GuiBarBackFrameStartX;
	private float GuiBarBackFrameStartY;
	private float GuiBarBackFrameWidth;
	private float GuiBarBackFrameHeight;
	
	private float GuiStarFrameWidth;
	private float GuiStarFrameHeight;
	private float GuiStarFrameStartX;
	private float GuiStarFrameStartY;
	private float GuiStarFrameStepX;
	
	private float GuiHomeStartX;
	private float GuiHomeStartY;
	private float GuiHomeWidth;
	private float GuiHomeHeight;
	private float GuiHomeStepX;
	private float GuiHomeStepY;
	
	private float GuiPlayWidth;
	private float GuiPlayHeight;
	
	private float GuiReshuffleStartX;
	private float GuiHintStartX;
	
	/// <summary>
	/// Width divided by height; Start compares it with 0.74 to choose a layout branch.
	/// </summary>
	private float RateHW;
	
	/// <summary>
	/// Scale against a 1080 by 1920 reference; on a 540 pixel wide screen ScaleRateX is 0.5, so the
	/// level frame is 355 * 0.5 * 0.5 = 88.75 pixels wide.
	/// </summary>
	private float ScaleRateX;
	private float ScaleRateY;
	
	/// <summary>
	/// Scale against a 720 by 1280 reference; the label font size is 32 * DevScale, so a 1080 pixel
	/// wide screen gets size 48.
	/// </summary>
	private float DevScale = 1.0f;
	private float DevVScale = 1.0f;
	
	/// <summary>
	/// Counted down in Update once CheckRayTime has run out; each queued action sets it to 0.5 or
	/// 0.75 seconds.
	/// </summary>
	private float KeyBusyTime  = 0.5f;
	
	
	/// <summary>
	/// Action code queued by OnGUI or Checkray and run in Update: 1 loads the next level, 2 replays
	/// from score zero, 3 goes home, 4 asks for a hint, 5 asks for a reshuffle; 0 means nothing is
	/// queued.
	/// </summary>
	private int SelMenuFunction = 0;
 	
 	private bool InternetExistFlag;
	
	/// <summary>
	/// 0 while the round is being played, 2 once the level-won path starts, 4 after a time-out or
	/// leaving for the menu; any non-zero value hides the hint and reshuffle buttons and makes
	/// Checkray look for dialog buttons.
	/// </summary>
	private int GameOverType = 0;
	
	
	private int RecordMaxLevel;
	private int RecordMaxScore;
	private int RecordMaxCount;
	/// <summary>
	/// Loaded from the "CurrentScore" key in Start, so the score carries from one level to the
	/// next.
	/// </summary>
	public static int CurrentScore;
	private int CurrentCount;
	private string RecordScoreFormatted;
	
	/// <summary>
	/// Length of the round in seconds; Start replaces it by theme, and a theme outside 0 to 3 keeps
	/// the value it already had.
	/// </summary>
	public static float DefAllRunTime = 300.0f;
	
	/// <summary>
	/// OnGUI keeps this equal to Time.time until StartRunFlag is set, so the elapsed time counts
	/// from the moment the round starts.
	/// </summary>
	private float StartRunTime;
	private bool StartRunFlag = false;
	
	private string FinalTimeFormatted;
 	private GUIStyle smallFont;
	
	public static int SelThemes  = 0;
	/// <summary>
	/// One-based copies for display and saving: theme 0 and saved level 2 give the label "1-3".
	/// </summary>
	private int SelThemes1  = 1;
	public static int SelLevel0  = 0;
	private int SelLevel1  = 1;
 	private string LevelName;
	
 	/// <summary>
 	/// Countdown in seconds for the waiting states of RunStep; Update lowers it only while it is
 	/// zero or above, so -1 stops it.
 	/// </summary>
 	private float StepCount  = 0;
	/// <summary>
	/// State of the state machine in Update; values that have no case, such as 1008, leave it idle
	/// until another path sets it.
	/// </summary>
	private int RunStep  = 0;
	
	GUIStyle gsPlay = new GUIStyle();
	GUIStyle gsHome = new GUIStyle();
	GUIStyle gsHint = new GUIStyle();
	GUIStyle gsReshuffle = new GUIStyle();
	
	GUIStyle gsTimeFrame = new GUIStyle();
	GUIStyle gsBottomBar = new GUIStyle();
	GUIStyle gsLevelFrame = new GUIStyle();
	GUIStyle gsProgressFrame = new GUIStyle();
	GUIStyle gsScoreFrame = new GUIStyle();
	GUIStyle gsBestFrame = new GUIStyle();
	GUIStyle gsStarFrame = new GUIStyle();
	GUIStyle gsStarObj = new GUIStyle();
	GUIStyle gsProgressBar = new GUIStyle();
	GUIStyle gsProgressBarBack = new GUIStyle();
	
	public Camera _camPlayer;  //相机对象，用来跟踪选择物体   
	private Ray _ray;            //射线发生器，碰撞检测用   
	private RaycastHit _rayhit;  //碰撞检测返回值，就是碰撞了哪个物体   
	private float _fDistance = 20.0f;  //射线发生距离  
	/// <summary>
	/// Click cooldown: while it is zero or above, Update returns early and Checkray ignores clicks.
	/// </summary>
	private float CheckRayTime;
	
	/// <summary>
	/// 0 while the round runs; Update waits for 1, 2 and 3 to step through the won path, and the
	/// time-out path sets 99; any non-zero value stops the clock in ShowUI.
	/// </summary>
	public static int FinalFlag = 0;
	
	public static int enPairAmounmt  = 0;
	public static int CardAmount  = 0;
	
	public static bool ReadyRunFlag  = false;
	
	/// <summary>
	/// Seconds added to the elapsed time only when the progress bar is worked out, so raising it
	/// makes the bar empty sooner; it is reset to 0 when the round starts.
	/// </summary>
	public static float DecProgressTime  = 0.0f;
	
	public void Awake () {
	}
 	
	/// <summary>
	/// Elapsed seconds of the round, updated in ShowUI only while FinalFlag is 0.
	/// </summary>
	public static float CurrentRunTime;
	
	/// <summary>
	/// Number of filled stars to draw; ShowUI draws at most 10.
	/// </summary>
	public static int ShowStarCount = 0;
	
	private float ProgressCurrentTime;
	private float ProgressBarVal = 1.0f;
	
	private GameObject DialogFinalObject;
	private GameObject DialogFinalObjectText1;
	private TextMesh DialogFinalObjectTextMesh1;
	private GameObject DialogFinalObjectText2;
	private TextMesh DialogFinalObjectTextMesh2;
	private GameObject DialogFinalObjectBotton1;
	private GameObject DialogFinalObjectBotton2;
	
	private GameObject DialogGameOverObject;
	private GameObject DialogGameOverObjectBotton1;
	
	/// <summary>
	/// Sizes, records and counts are all set here before the first Update, which waits 0.1 seconds
	/// through CheckRayTime.
	/// </summary>
	void Start () {
		CubeManager = GameObject.Find("Scripts");
		
		
		DevScale = Screen.width / 720.0f;
		DevVScale = Screen.height / 1280.0f;
		RateHW = (float)Screen.width / (float)Screen.height;
		
		ScaleRateX = Screen.width / 1080.0f;
		ScaleRateY = Screen.height / 1920.0f;
		
		SelThemes = MenuScript.SelThemes;
		ReadRecord(SelThemes);
		
		SelLevel1 = SelLevel0 + 1;
		SelThemes1 = SelThemes + 1;
		
		if(SelThemes == 0)
		{
			gsPlay.normal.background = myGUI_Next;
		}else
		{
			gsPlay.normal.background = myGUI_Play;
		}
		
		gsHome.normal.background = myGUI_Home;
		gsHint.normal.background = myGUI_Hint;
		gsReshuffle.normal.background = myGUI_Reshuffle;
		
		// Both branches compute the same sizes; only the button positions are measured from the
		// right edge of the screen.
		if(RateHW >= 0.74)
		{
			
			GuiHomeWidth = Screen.width / 20.0f * 1.55f;
			GuiHomeHeight = Screen.width / 20.0f * 1.55f;
			// Right-edge anchor: the home button sits 1.4 button widths in from the right edge,
			// the hint button 1.3 widths left of it, and the reshuffle button 3 widths left of it.
			float PosRX = Screen.width  - GuiHomeWidth*1.4f;
			GuiHomeStartY = 26 * DevVScale;
			GuiReshuffleStartX = PosRX - GuiHomeWidth*3.0f;
			GuiHintStartX = PosRX - GuiHomeWidth*1.3f;
			GuiHomeStartX = PosRX;
			
			
			gsTimeFrame.normal.background = myGUI_TimeFrame;
			gsBottomBar.normal.background = myGUI_BottomBar1080;
			gsLevelFrame.normal.background = myGUI_LevelFrame;
			gsProgressFrame.normal.background = myGUI_ProgressFrame;
			gsScoreFrame.normal.background = myGUI_ScoreFrame;
			gsBestFrame.normal.background = myGUI_BestFrame;
			
			GuiLevelFrameWidth = ScaleRateX * 355.0f * 0.5f;
			GuiLevelFrameHeight = ScaleRateX * 300.0f * 0.5f;
			GuiLevelFrameStartX = 4;
			GuiLevelFrameStartY = 2;
			
			GuiTimeFrameWidth = ScaleRateX * 1200.0f * 0.55f;
			GuiTimeFrameHeight = ScaleRateX * 190.0f * 0.5f;
			// The time frame begins one pixel left of the level frame's right edge, so the two
			// frames touch.
			GuiTimeFrameStartX = GuiLevelFrameWidth*1 - 1;
			GuiTimeFrameStartY = ScaleRateX * 55.0f * 0.5f + 2;
			
			GuiScoreFrameWidth = ScaleRateX * 300.0f * 0.5f;
			GuiScoreFrameHeight = ScaleRateX * 100.0f * 0.5f;
			GuiScoreFrameStartX = GuiTimeFrameStartX + 25.0f * ScaleRateX;
			GuiScoreFrameStartY = GuiTimeFrameStartY + GuiTimeFrameHeight*1.25f;
			
			
			GuiBestFrameWidth = ScaleRateX * 300.0f * 0.5f;
			GuiBestFrameHeight = ScaleRateX * 100.0f * 0.5f;
			GuiBestFrameStartX = Screen.width * 0.55f;
			GuiBestFrameStartY = GuiScoreFrameStartY;
			
			
			gsProgressBar.normal.background = UiProgressBarObject;
			gsProgressBarBack.normal.background = UiProgressBarBackObject;
			// The bar and its background share one rectangle; only the front bar's width later
			// shrinks with the remaining time.
			GuiBarFrameStartX = GuiTimeFrameStartX + 8.0f * ScaleRateX;
			GuiBarFrameStartY = GuiTimeFrameStartY + 20.0f * ScaleRateX;
			GuiBarFrameWidth = GuiTimeFrameWidth * 0.95f;
			GuiBarFrameHeight = GuiTimeFrameHeight * 0.50f;
			
			GuiBarBackFrameStartX = GuiTimeFrameStartX + 8.0f * ScaleRateX;
			GuiBarBackFrameStartY = GuiTimeFrameStartY + 20.0f * ScaleRateX;
			GuiBarBackFrameWidth = GuiTimeFrameWidth * 0.95f;
			GuiBarBackFrameHeight = GuiTimeFrameHeight * 0.50f;
			
			
			gsStarFrame.normal.background = myGUI_StarFrame;
			gsStarObj.normal.background = myGUI_StarObj;
			GuiStarFrameWidth = ScaleRateX * 256.0f * 0.20f;
			GuiStarFrameHeight = ScaleRateX * 256.0f * 0.20f;
			
			GuiStarFrameStartX = GuiTimeFrameStartX + 25.0f * ScaleRateX;
			GuiStarFrameStartY = GuiTimeFrameStartY + GuiTimeFrameHeight*0.68f;
			// Stars are spaced 1.2 star widths apart, which leaves a gap of 0.2 widths between
			// them.
			GuiStarFrameStepX = GuiStarFrameWidth *1.2f;
			
			GuiLabelStartXY[0] = ScaleRateX * 55.0f;
			GuiLabelStartXY[1] = ScaleRateX * 72.0f;
			
			GuiLabelStartXY[2] = GuiScoreFrameStartX + GuiScoreFrameWidth + 15 * ScaleRateX;
			GuiLabelStartXY[3] = GuiScoreFrameStartY;
			
			GuiLabelStartXY[4] = GuiBestFrameStartX +  GuiBestFrameWidth + 15 * ScaleRateX;
			GuiLabelStartXY[5] = GuiScoreFrameStartY;
			
			GuiLabelStartXY[6] = 186 * ScaleRateX;
			GuiLabelStartXY[7] = 88 * ScaleRateX;
			
			GuiLabelStartXY[6] = 540 * ScaleRateX;
			GuiLabelStartXY[7] = 88 * ScaleRateX;
		}else
		{
			
			GuiHomeWidth = Screen.width / 20.0f * 1.55f;
			GuiHomeHeight = Screen.width / 20.0f * 1.55f;
			float PosRX = Screen.width  - GuiHomeWidth*1.4f;
			GuiHomeStartY = 26 * DevVScale;
			GuiReshuffleStartX = PosRX - GuiHomeWidth*3.0f;
			GuiHintStartX = PosRX - GuiHomeWidth*1.3f;
			GuiHomeStartX = PosRX;
			
			
			gsTimeFrame.normal.background = myGUI_TimeFrame;
			gsBottomBar.normal.background = myGUI_BottomBar1080;
			gsLevelFrame.normal.background = myGUI_LevelFrame;
			gsProgressFrame.normal.background = myGUI_ProgressFrame;
			gsScoreFrame.normal.background = myGUI_ScoreFrame;
			gsBestFrame.normal.background = myGUI_BestFrame;
			
			GuiLevelFrameWidth = ScaleRateX * 355.0f * 0.5f;
			GuiLevelFrameHeight = ScaleRateX * 300.0f * 0.5f;
			GuiLevelFrameStartX = 4;
			GuiLevelFrameStartY = 2;
			
			GuiTimeFrameWidth = ScaleRateX * 1200.0f * 0.55f;
			GuiTimeFrameHeight = ScaleRateX * 190.0f * 0.5f;
			GuiTimeFrameStartX = GuiLevelFrameWidth*1 - 1;
			GuiTimeFrameStartY = ScaleRateX * 55.0f * 0.5f + 2;
			
			GuiScoreFrameWidth = ScaleRateX * 300.0f * 0.5f;
			GuiScoreFrameHeight = ScaleRateX * 100.0f * 0.5f;
			GuiScoreFrameStartX = GuiTimeFrameStartX + 25.0f * ScaleRateX;
			GuiScoreFrameStartY = GuiTimeFrameStartY + GuiTimeFrameHeight*1.25f;
			
			
			GuiBestFrameWidth = ScaleRateX * 300.0f * 0.5f;
			GuiBestFrameHeight = ScaleRateX * 100.0f * 0.5f;
			GuiBestFrameStartX = Screen.width * 0.55f;
			GuiBestFrameStartY = GuiScoreFrameStartY;
			
			
			gsProgressBar.normal.background = UiProgressBarObject;
			gsProgressBarBack.normal.background = UiProgressBarBackObject;
			GuiBarFrameStartX = GuiTimeFrameStartX + 8.0f * ScaleRateX;
			GuiBarFrameStartY = GuiTimeFrameStartY + 20.0f * ScaleRateX;
			GuiBarFrameWidth = GuiTimeFrameWidth * 0.95f;
			GuiBarFrameHeight = GuiTimeFrameHeight * 0.50f;
			
			GuiBarBackFrameStartX = GuiTimeFrameStartX + 8.0f * ScaleRateX;
			GuiBarBackFrameStartY = GuiTimeFrameStartY + 20.0f * ScaleRateX;
			GuiBarBackFrameWidth = GuiTimeFrameWidth * 0.95f;
			GuiBarBackFrameHeight = GuiTimeFrameHeight * 0.50f;
			
			
			gsStarFrame.normal.background = myGUI_StarFrame;
			gsStarObj.normal.background = myGUI_StarObj;
			GuiStarFrameWidth = ScaleRateX * 256.0f * 0.20f;
			GuiStarFrameHeight = ScaleRateX * 256.0f * 0.20f;
			
			GuiStarFrameStartX = GuiTimeFrameStartX + 25.0f * ScaleRateX;
			GuiStarFrameStartY = GuiTimeFrameStartY + GuiTimeFrameHeight*0.68f;
			GuiStarFrameStepX = GuiStarFrameWidth *1.2f;
			
			GuiLabelStartXY[0] = ScaleRateX * 55.0f;
			GuiLabelStartXY[1] = ScaleRateX * 72.0f;
			
			GuiLabelStartXY[2] = GuiScoreFrameStartX + GuiScoreFrameWidth + 15 * ScaleRateX;
			GuiLabelStartXY[3] = GuiScoreFrameStartY;
			
			GuiLabelStartXY[4] = GuiBestFrameStartX +  GuiBestFrameWidth + 15 * ScaleRateX;
			GuiLabelStartXY[5] = GuiScoreFrameStartY;
			
			GuiLabelStartXY[6] = 186 * ScaleRateX;
			GuiLabelStartXY[7] = 88 * ScaleRateX;
			
			GuiLabelStartXY[6] = 540 * ScaleRateX;
			GuiLabelStartXY[7] = 88 * ScaleRateX;
			
			
		}
		// Half the screen width, with a height in the ratio 380 to 630: a 720 pixel wide screen
		// gives 360 by about 217 pixels.
		GuiPlayWidth = Screen.width / 2.0f;
		GuiPlayHeight = GuiPlayWidth * 380.0f/630.0f;
		
		smallFont = new GUIStyle();
		// The Vector4 is converted to a Color, read as red, green, blue and alpha.
		smallFont.normal.textColor = new Vector4(0.55f, 0.85f, 0.85f, 0.8f);
		smallFont.fontSize =(int)(32.0f* DevScale);
		
		
		// GameObject.Find only returns active objects, so each dialog and its children are looked
		// up before SetActive(false) hides them.
		DialogFinalObject = GameObject.Find("DialogFinal");
		DialogFinalObjectText2 = GameObject.Find("DialogFinal/RecordText2");
		DialogFinalObjectTextMesh2 = (TextMesh)DialogFinalObjectText2.GetComponent(typeof(TextMesh));
		DialogFinalObjectBotton1 = GameObject.Find("DialogFinal/pb_again");
		
		DialogFinalObject.SetActive(false);
		
		DialogGameOverObject = GameObject.Find("DialogGameOver");
		DialogGameOverObjectBotton1 = GameObject.Find("DialogGameOver/pb_again");
		
		DialogGameOverObject.SetActive(false);
		
		CubeManager.SendMessage("Start0", 0, SendMessageOptions.DontRequireReceiver);
		
		LevelName = SelThemes1 +  "-" + SelLevel1;
		
		// Higher themes get less time: 360, 300, 240 and 210 seconds for themes 0 to 3.
		switch (SelThemes)
		{
		    case 0:
		    	DefAllRunTime = 360.0f;
				break;
		    case 1:
		    	DefAllRunTime = 300.0f;
				break;
		    
		    case 2:
		    	DefAllRunTime = 240.0f;
				break;
		    
		    case 3:     
		    	DefAllRunTime = 210.0f;
				break;
		    
		}
		
		// Hints run 5, 4, 3 for themes 0 to 2 and 2 for any other theme, and the reshuffle count
		// is set to the same number.
		switch (SelThemes)
		{
		    case 0:
		    	MenuScript.HintCount = 5;
				break;
		    case 1:
		    	MenuScript.HintCount = 4;
				break;
		    
		    case 2:
		    	MenuScript.HintCount = 3;
				break;
		    
		    default:     
		    	MenuScript.HintCount = 2;
				break;
		}
		MenuScript.ReshuffleCount = MenuScript.HintCount;
		ShowStarCount  = 0;
		
		GameOverType = 0;

		CheckRayTime = 0.1f;

		FinalFlag = 0;
		ReadyRunFlag = false;
		
		DecProgressTime = 0.0f;
		
		
		// Starts the countdown state of the state machine on the first Update.
		RunStep = 1000;
	}
	


	void Update () {
		
		// Sends the machine to the won path when FinalFlag turns 1 during play; case 10000 then
		// sets GameOverType to 2, so this jump fires only once.
		if(GameOverType == 0 && StartRunFlag && FinalFlag == 1)
		{
			RunStep = 10000;
		}
		
		
		// The early return pauses the whole of Update, state machine included, for 0.1 seconds
		// after each accepted click.
		if(CheckRayTime >= 0)
		{
			CheckRayTime -= Time.deltaTime;
			return;
		}
		
		if(KeyBusyTime >= 0)
		{
			KeyBusyTime -= Time.deltaTime;
		}
		if(SelMenuFunction > 0)
		{
			switch(SelMenuFunction)
			{
			case 1:
				SelMenuFunction = 0;
				KeyBusyTime = 0.5f;
				Application.LoadLevel("MainGame");
				break;
			case 2:
				// Replaying clears the score in memory, so the reloaded scene starts from zero.
				CurrentScore = 0;
				SelMenuFunction = 0;
				KeyBusyTime = 0.5f;
				Debug.Log ("Play before is game over");
				Application.LoadLevel("MainGame");
				break;
			case 3:
				SelMenuFunction = 0;
				KeyBusyTime = 0.5f;
				// Leaving during play counts as game over: the best score is saved before the menu
				// loads.
				if(GameOverType == 0)
				{
					GameOverType = 4;
					WriteRecord1(SelThemes,SelLevel1);
					Application.LoadLevel("Menu");
				}else
				{
					Application.LoadLevel("Menu");
				}
				break;
			case 4:
				// With no hints left, the request stays queued and is not cleared.
				if(MenuScript.HintCount == 0)
				{
					break;
				}
				SelMenuFunction = 0;
				KeyBusyTime = 0.5f;
				if(MenuScript.HintCount > 0)
				{
					CubeManager.SendMessage("SetHint", 0, SendMessageOptions.DontRequireReceiver);
				}
				break;
			case 5:
				if(MenuScript.ReshuffleCount == 0)
				{
					break;
				}
				SelMenuFunction = 0;
				KeyBusyTime = 0.5f;
				
				CubeManager.SendMessage("SetReshuffle", 0, SendMessageOptions.DontRequireReceiver);
				break;
			}
			
		}
		if(StepCount >= 0)
		{
			StepCount-=Time.deltaTime;
		}
		switch(RunStep)
		{
		      // 1000 waits up to 3.4 seconds, 1006 moves on early when ReadyRunFlag is set, and
		      // 1007 starts the round after a further 0.2 seconds.
		      case 0:
		            StartRunFlag = false;
		            RunStep = RunStep + 1;
		            break;
		      case 1:
		            RunStep = RunStep + 1;
		            break;
		      case 1000:
		            Debug.Log ("Start1");
					GameOverType = 0;
		      		StepCount  = 3.4f;
		            RunStep = 1006;
		            break;
		      case 1006:
		      		if(ReadyRunFlag == false && StepCount > 0)
		      		{
		      			break;
		      		}
		            StepCount  = 0.2f;
		            RunStep = RunStep + 1;
		            break;
		      case 1007:
		      		if(StepCount > 0)
		      		{
		      			break;
		      		}
		      
		            Debug.Log ("Start");
		            
					GameOverType = 0;
		      		StepCount  = 1f;
		            StartRunFlag = true;
		            DecProgressTime = 0.0f;
		            
           			// -1 stops the StepCount countdown, and StepCount only matters again in the
           			// later waiting states.
           			StepCount  = -1.0f;
		             RunStep = RunStep + 1;
		            break;
		      
		      case 10000:
					GameOverType = 2;
		            RunStep = RunStep + 1;
		            // The final dialog is shown only on the last level of the theme, with its
		            // button hidden until case 10400.
		            if(SelLevel1 >= MenuScript.DefMaxLevel[SelThemes])
		            {
		            	CreateFinalDialog();
		            }
		            
		            
		      		StepCount  = 1f;
		            StartRunFlag = true;
		            
		            StepCount  = -1.0f;
		            break;
		      case 10001:
		      		
		      		// 10001 and 10101 wait for FinalFlag to reach 2 and then 3 before case 10200
		      		// checks the level again.
		      		if(FinalFlag == 2)
		      		{
		      			RunStep = 10100;
		      		}
		            break;
		      case 10100:
   		            RunStep = RunStep + 1;
		            break;
		      case 10101:
		      		
		      		if(FinalFlag == 3)
		      		{
		      			RunStep = 10200;
		      		}
		            break;
		      case 10200:
		      			
				      if(SelLevel1 >= MenuScript.DefMaxLevel[SelThemes])
				      	{
				      		RunStep = 10400;
				      	}else
				      	{
				       		RunStep = 10300;
				      	}
		      		
		            break;
		      // Not the last level: saves the score and the next level index, waits 2 seconds,
		      // then reloads the game scene.
		      case 10300:
		      		RunStep = RunStep + 1;
		      		StepCount = 2.0f;
		      		WriteRecordSelLevel(SelThemes,SelLevel1);
		            break;
		      case 10301:
		      		
		      		if(StepCount > 0 )
		      		{
		      			break;
		      		}
		      		
		      		RunStep = RunStep + 1;
		      		Application.LoadLevel("MainGame");
		      		break;
		      // Last level of the theme: shows the button, saves the records and adds one to the
		      // completion count, then clears the saved progress so the next session starts at
		      // level 0.
		      case 10400:
				      	RunStep = RunStep + 1;
		      			SetDialogBotton(true);
						WriteRecord(SelThemes,SelLevel1);
						CleanCurrentRecord(SelThemes);
				      	
		            break;
		              // Time-out path, entered from ShowUI when the bar empties: saves the best
		              // score, shows the game-over dialog and clears the saved progress; FinalFlag
		              // 99 stops the clock.
		              case 20000:
		      			
		            RunStep = RunStep + 1;
		      			GameOverType = 4;
						WriteRecord1(SelThemes,SelLevel1);
    					CreateGameOverDialog();
						CleanCurrentRecord(SelThemes);
		      			
		      			FinalFlag = 99;
		            break;
		}
	}
	
 	/// <summary>
 	/// Places the dialog at a fixed world position and blanks its score text; OnGUI fills that text
 	/// from then on through ShowFinalScore.
 	/// </summary>
 	private void CreateFinalDialog() {
		Vector3 camPos = new Vector3(0.0f, 1.0f, 0.3f);
		
		DialogFinalObject.SetActive(true);
 		DialogFinalObject.transform.position = camPos;
 		
 		DialogFinalObjectTextMesh2.text = "";
 		SetDialogBotton(false);
 	}
 	
 	/// <summary>
 	/// Called on every OnGUI pass once FinalFlag is at least 1, so the text follows later score
 	/// changes.
 	/// </summary>
 	private void ShowFinalScore(int rev)
 	{
 		DialogFinalObjectTextMesh2.text = "" + rev;
 	}

	private void SetDialogBotton(bool flag)
 	{
 		DialogFinalObjectBotton1.SetActive(flag);
 	}
 	
 	 	
 	private void CreateGameOverDialog() {
		Vector3 camPos = new Vector3(0.0f, 1.0f, 0.7f);
		DialogGameOverObject.SetActive(true);
 		DialogGameOverObject.transform.position = camPos;
	}
	
	/// <summary>
	/// Called only from OnGUI once the round has started; the ray reaches 20 units from the camera.
	/// </summary>
	void Checkray()   
	{   
	   if (CheckRayTime >= 0)   
	      return;   
	   if (Input.GetMouseButtonDown(0) && CheckRayTime<=0)   
	   {
	   
	      _ray=_camPlayer.ScreenPointToRay(Input.mousePosition);   
	      if(Physics.Raycast(_ray,out _rayhit,_fDistance))   
	      {   
		      string ObjName = _rayhit.collider.gameObject.name;
		      		if(GameOverType == 0)
			      	{
			      		
					      	// During play only objects whose names begin with 'M' are passed on,
					      	// by name, through SeledObject.
					      	if(ObjName[0] == 'M')
					      	{
				      			CubeManager.SendMessage("SeledObject", ObjName, SendMessageOptions.DontRequireReceiver);
					      	}
				      	
		      		}else
		      		{
				      	if(ObjName == "pb_next")
				      	{
				      		SelMenuFunction = 1;
				      	}
				      	if(ObjName == "pb_again")
				      	{
				      		SelMenuFunction = 2;
				      	}
		      		}
		      		// Any hit, even one that queues nothing, restarts the 0.1 second cooldown.
		      		CheckRayTime = 0.1f;
		      
		      
		      }   
		}   
	} 

 	void ShowUI()
	{
 	
 		GUI.Label(new Rect(GuiLevelFrameStartX,GuiLevelFrameStartY,GuiLevelFrameWidth,GuiLevelFrameHeight) , "", gsLevelFrame);
		
			GUI.Label(new Rect(GuiTimeFrameStartX,GuiTimeFrameStartY,GuiTimeFrameWidth,GuiTimeFrameHeight), "", gsTimeFrame);
			GUI.Label(new Rect(GuiScoreFrameStartX,GuiScoreFrameStartY,GuiScoreFrameWidth,GuiScoreFrameHeight), "", gsScoreFrame);
			GUI.Label(new Rect(GuiBestFrameStartX,GuiBestFrameStartY,GuiBestFrameWidth,GuiBestFrameHeight), "", gsBestFrame);
			
			// All ten empty star frames are drawn first, so the filled stars draw on top of the
			// first ShowStarCount of them.
			for(int i = 0;i < 10 ;i++)
			{
					GUI.Label(new Rect(GuiStarFrameStartX+i * GuiStarFrameStepX,GuiStarFrameStartY,GuiStarFrameWidth,GuiStarFrameHeight), "", gsStarFrame);
			}
			int ShowStarCountMax = ShowStarCount;
			if(ShowStarCountMax > 10)
			{
				ShowStarCountMax = 10;
			}
			for(int i = 0;i < ShowStarCountMax ;i++)
			{
					GUI.Label(new Rect(GuiStarFrameStartX+i * GuiStarFrameStepX,GuiStarFrameStartY,GuiStarFrameWidth,GuiStarFrameHeight), "", gsStarObj);
			}
			GUI.Label(new Rect(GuiBarBackFrameStartX, GuiBarBackFrameStartY, GuiBarBackFrameWidth, GuiBarBackFrameHeight), "", gsProgressBarBack);
			 
			
			TimeSpan elapsedTime;
			if(FinalFlag == 0)
			{
				float myTime0;
				myTime0 = Time.time - StartRunTime;
				// A value of 6000 seconds or more is not stored, so CurrentRunTime keeps its last
				// value.
				if(myTime0 < 6000)
				{
					CurrentRunTime = myTime0;
				}
				
			}
			elapsedTime=TimeSpan.FromSeconds(CurrentRunTime);
			
			float CurrentProgressRunTime = (CurrentRunTime+DecProgressTime);
			
			// Remaining fraction of time: with 300 seconds in all, 120 elapsed and 30 added, the
			// result is 1 - 150/300 = 0.5, so the bar is half as wide as its background.
			ProgressBarVal = 1.0f - CurrentProgressRunTime/DefAllRunTime;
			if(ProgressBarVal <= 0)
			{
				ProgressBarVal = 0;
				// ShowUI runs on every OnGUI pass, so this keeps setting 20000 until case 20000
				// sets GameOverType to 4.
				if(GameOverType == 0)
				{
					RunStep = 20000;
				}
			}
			
			float ProgressBarLen = ProgressBarVal*GuiBarFrameWidth;
			GUI.Label(new Rect(GuiBarFrameStartX, GuiBarFrameStartY, ProgressBarLen , GuiBarFrameHeight), "", gsProgressBar);
			 
			GUI.Label(new Rect(GuiLabelStartXY[0], GuiLabelStartXY[1], 100.0f, 150.0f), ""+LevelName, smallFont);
			GUI.Label(new Rect(GuiLabelStartXY[2], GuiLabelStartXY[3], 100.0f, 150.0f), ""+CurrentScore, smallFont);
			// Best scores under 5 are hidden, the same threshold the record writers use to allow
			// an overwrite.
			if(RecordMaxScore >= 5)
			{
				GUI.Label(new Rect(GuiLabelStartXY[4], GuiLabelStartXY[5], 100.0f, 150.0f), ""+RecordScoreFormatted, smallFont);
			}	
		
	}
	
	void OnGUI() {
		
 		GUI.skin = skin;
		
		// Before the round starts, the start time follows the clock, so the elapsed time stays
		// zero.
		if(StartRunFlag == false)
		{
			StartRunTime = Time.time;
		}
		
		
		if(StartRunFlag == true)
		{
			Checkray();
		}
		
		ShowUI();
		if(FinalFlag >= 1)
		{
			ShowFinalScore(CurrentScore);
		}
		
		// The home button is always drawn; returning after a press skips the other buttons for
		// this pass.
		if (GUI.Button(new Rect(GuiHomeStartX,GuiHomeStartY,GuiHomeWidth,GuiHomeHeight), "", gsHome))
        {
			SelMenuFunction = 3;
			KeyBusyTime = 0.75f;
			return;
		}
		
		// Hint and reshuffle buttons appear only during play and only while their counts are above
		// zero.
		if(GameOverType == 0)
		{
			if(MenuScript.HintCount > 0)
			{
				if(GUI.Button(new Rect(GuiHintStartX,GuiHomeStartY,GuiHomeWidth,GuiHomeHeight), "", gsHint))
		        {
					SelMenuFunction = 4;
					KeyBusyTime = 0.75f;
					return;
				}
			}
			if(MenuScript.ReshuffleCount > 0)
			{
				if(GUI.Button(new Rect(GuiReshuffleStartX,GuiHomeStartY,GuiHomeWidth,GuiHomeHeight), "", gsReshuffle))
		        {
					SelMenuFunction = 5;
					KeyBusyTime = 0.75f;
					return;
				}
			}
		}
		
		
	}
	
	/// <summary>
	/// Keys ending in the theme number hold per-theme records, while CurrentScore and CurrentLevel
	/// are shared; a missing key reads as 0, and negative records are raised to 0.
	/// </summary>
	private void ReadRecord(int ret)
	{
		String key;
		key = "RecordMaxLevel" + ret;
		RecordMaxLevel = PlayerPrefs.GetInt(key);
		if(RecordMaxLevel < 0)
		{
			RecordMaxLevel = 0;
		}
		
		key = "CurrentScore";
		CurrentScore = PlayerPrefs.GetInt(key);
		
		key = "CurrentLevel";
		SelLevel0 = PlayerPrefs.GetInt(key);
		
		key = "RecordMaxScore" + ret;
		RecordMaxScore = PlayerPrefs.GetInt(key);
		if(RecordMaxScore < 0)
		{
			RecordMaxScore = 0;
		}
		
		key = "RecordMaxCount" + ret;
		RecordMaxCount = PlayerPrefs.GetInt(key);
		
		// The completion count is capped at 99999, and the text becomes score(count), for example
		// "1200(3)".
		if(RecordMaxCount > 99999)
		{
			RecordMaxCount = 99999;
		}
		RecordScoreFormatted = "" + RecordMaxScore;
		RecordScoreFormatted += "(" + RecordMaxCount + ")";
	}
	
	/// <summary>
	/// Resetting both keys makes the next session start at level index 0 with a score of 0.
	/// </summary>
	private void CleanCurrentRecord(int ret)
	{
		String key;
		key = "CurrentScore";
		PlayerPrefs.SetInt(key,0);
		
		key = "CurrentLevel";
		PlayerPrefs.SetInt(key,0);
		
	}
	
	/// <summary>
	/// rel is the one-based level just finished, which ReadRecord later loads as the zero-based
	/// next level: finishing "1-3" saves 3, and the next load shows "1-4".
	/// </summary>
	private void WriteRecordSelLevel(int ret, int rel)
	{
		String key;
		key = "CurrentScore";
		PlayerPrefs.SetInt(key,CurrentScore);
		
		key = "CurrentLevel";
		PlayerPrefs.SetInt(key,rel);
		
		// RecordMaxScore keeps the value loaded in Start, so the comparison is against the best
		// score as it was when the level began.
		if(CurrentScore > RecordMaxScore || RecordMaxScore < 5)
		{
			key = "RecordMaxScore" + ret;
			PlayerPrefs.SetInt(key,CurrentScore);
		}
		
	}
	
	/// <summary>
	/// Writes only the best score, using the same rule as the other record writers.
	/// </summary>
	private void WriteRecord1(int ret, int rel)
	{
		String key;
		if(CurrentScore > RecordMaxScore || RecordMaxScore < 5)
		{
			key = "RecordMaxScore" + ret;
			PlayerPrefs.SetInt(key,CurrentScore);
		}
		
	}
	
	
	private void WriteRecord(int ret, int rel)
	{
 		
		String key;
		key = "CurrentScore";
		PlayerPrefs.SetInt(key,CurrentScore);
		
		key = "CurrentLevel";
		PlayerPrefs.SetInt(key,rel);
		
		// The completion count stops at 99999, the same cap that ReadRecord applies.
		if(RecordMaxCount < 99999)
		{
			RecordMaxCount ++;
		}
		
		key = "RecordMaxCount" + ret;
		PlayerPrefs.SetInt(key,RecordMaxCount);
		
		key = "CurrentScore" + ret;
		PlayerPrefs.SetInt(key,CurrentScore);
		
		
		if(CurrentScore > RecordMaxScore || RecordMaxScore < 5)
		{
			key = "RecordMaxScore" + ret;
			PlayerPrefs.SetInt(key,CurrentScore);
		}
		Debug.Log("WriteRecordNoFinal : " + ret + " " + rel + " " + CurrentScore);
	}
	
	
}
