/*
 * Runs a main-menu scene. At start it scales UI values to the screen width, loads the saved level,
 * theme and score from PlayerPrefs, finds the menu dialog objects and shows either the Chinese or
 * the English titles, and on a LAN connection starts a coroutine that fetches a promotion. Each
 * OnGUI pass calls Checkray, which raycasts a mouse click from the camera, hides the hit button
 * and starts two timers that Update counts down. The first timer brings the buttons back and the
 * second runs the chosen action in RunFunProc. Theme buttons reset progress, save it and load the
 * MainGame scene, while the help button opens a help panel that the next click closes. A
 * downloaded promotion picture is drawn as a GUI button whose press makes Update open its link.
 */
using System;
using UnityEngine;
using System.Collections;
using LitJson;
using System.Collections.Generic;
public class MenuScript : MonoBehaviour
{
	/// <summary>
	/// Start resets this to 0, and Update's case 0 then enables the promo and moves it to 1. No
	/// case handles 1, so that setup runs once per scene start.
	/// </summary>
	public static int RunStep=0;
	public static int DefMaxLevelC=8;
	public static int[] DefMaxLevel=new int[]{3,5,7,10};
	public static int SelLevel=0;
	public static int SelThemes=0;
	public static int[] RecordMaxLevel=new int[3];
	public static int[] RecordScore=new int[3];
	public static int[] RecordCount=new int[3];
	
	public GUISkin customSkin;
	/// <summary>
	/// Base address for both requests in GetPhotos. It is public, so a value set in the Inspector
	/// overrides this default.
	/// </summary>
	public string PromoServer = "http://203.0.113.10";
	private string Langauge;
	/// <summary>
	/// GetPhotos sets the downloaded picture as this style's background. OnGUI draws the promo
	/// button with this style and empty text, so only the image shows.
	/// </summary>
	private GUIStyle gs99 = new GUIStyle();
	
    /// <summary>
    /// Raycast hits are matched against these names through the collider's GameObject name. The 0
    /// names are what BottonShowDown and RunFunProc react to, and the 1 names are only looked up in
    /// Start.
    /// </summary>
    private const string DefPbNameA0 = "pb_fun_a0";
    private const string DefPbNameB0 = "pb_fun_b0";
    private const string DefPbNameC0 = "pb_fun_c0";
    private const string DefPbNameD0 = "pb_fun_d0";
    private const string DefPbNameP0 = "pb_fun_p0";
    private const string DefPbNameX0 = "pb_fun_x0";
	
    private const string DefPbNameA1 = "pb_fun_a1";
    private const string DefPbNameB1 = "pb_fun_b1";
    private const string DefPbNameC1 = "pb_fun_c1";
    private const string DefPbNameD1 = "pb_fun_d1";
    private const string DefPbNameP1 = "pb_fun_p1";
    private const string DefPbNameX1 = "pb_fun_x1";

	
	
	private GameObject manager;
	
	/// <summary>
	/// Start multiplies these by DevScale. Scale2 sizes the promo image, so a 1080-pixel-wide
	/// screen gives 1 * 1080 / 720 = 1.5.
	/// </summary>
	private float Scale=0.75f;
	private float ButtonScale=0.15f;
	private float DevScale=1f;
	private float Scale2=1f;
	private Texture2D texture2DWeb;
	private bool MyAdsLoadFlag;
	private bool ShowMyAdsFlag;
	private string MyAdsUrl;
	private bool KeyPressFlag;
	private float KeyPressTime;
	private float KeyBusyTime;
	private float StartRunTime;
	private bool StartRunFlag;
	private float CurrentRunTime;
	
	private bool QuitMode;
	private int MainPage;
	private int SelFunction;
    private int SelMenuFunction;
    private int RankAccountEnable;
    private Quaternion quatAng;
    private float StepCount;
	private float[] RecordTime;
	
	private int[] MaxLevel;
	private int NowToDay;
	
	public static bool InternetExistFlag;
	private int GameOverFlag;
	
	// for diamond party
	public static int ReshuffleCount;
	public static int HintCount;
	public static int RunMaxSubLevelC;
	public static int SelPage;
	private int CurrentScore;
	
	private float ReturnMainMenuTime; // 返回遊戲畫面
    private float RateHW;
    /// <summary>
    /// Maximum length of the click raycast in Checkray.
    /// </summary>
    private float _fDistance = 200;
	public Camera _camPlayer;
    private Ray _ray;
    private RaycastHit _rayhit;
	/// <summary>
	/// Cooldown during which Checkray ignores clicks. It is set to 0.1 s after a hit and 0.5 s
	/// after closing help, and Update counts it down.
	/// </summary>
	private float CheckRayTime;
    /// <summary>
    /// When Update counts this past zero, all buttons are shown again, which ends the pressed look
    /// set by BottonShowDown.
    /// </summary>
    private float SelPbTime;
    private int SelPbIdx;
	/// <summary>
	/// Delay before RunFunProc acts on SeledPbName. At 0.2 s it fires after the 0.1 s button
	/// restore, so the press is visible before the scene changes.
	/// </summary>
	private float RunFunWaitTime;

	private GameObject DialogHelpObject;

	private GameObject DialogMenuObject;
	private GameObject DialogMenuTitleZh0;
	private GameObject DialogMenuTitleZh1;
	private GameObject DialogMenuTitleEn0;
	private GameObject DialogMenuTitleEn1;
	
	private GameObject DialogMenuObjectA;
	private GameObject DialogMenuObjectA1;
	private GameObject DialogMenuObjectB;
	private GameObject DialogMenuObjectB1;
	private GameObject DialogMenuObjectC;
	private GameObject DialogMenuObjectC1;
	private GameObject DialogMenuObjectD;
	private GameObject DialogMenuObjectD1;
	private GameObject DialogMenuObjectX;
	private GameObject DialogMenuObjectX1;
	private string DefPbDialogName = "Menu_Dialog_en";
	private string SeledPbName = string.Empty;

	void Awake()
	{
    }

    void Start()
    {
        // Uses 720 pixels as the reference width. A 1440-wide screen gives DevScale 2, so Scale
        // becomes 0.75 * 2 = 1.5.
        DevScale = Screen.width / 720f;
        Scale *= DevScale;
        Scale2 *= DevScale;
        RateHW = (float)Screen.width / (float)Screen.height;

        NowToDay = System.DateTime.Now.Day;
		Debug.Log("now Day = " + NowToDay);
		Langauge=StartScript.Langauge;
        RecordTime = new float[30];
        MaxLevel = new int[10];
        // Loads the static SelLevel and SelThemes as well as CurrentScore, so a continue action
        // can reuse them.
        ReadRecord();


        // GameObject.Find only returns active objects, so the help object must be active when the
        // scene loads. It is then kept by reference here because it can no longer be found by name
        // once it is deactivated.
        DialogHelpObject =GameObject.Find("help");
        Vector3 pos = new Vector3(0,0,0);
        DialogHelpObject.transform.position = pos;
        DialogHelpObject.SetActive(false);

        DialogMenuObject = GameObject.Find("Menu_Dialog_en");
        // A path with a slash finds a child under the object named by DefPbDialogName. If a name
        // is missing, the field is null and the later SetActive calls fail.
        DialogMenuTitleZh0 = GameObject.Find(DefPbDialogName + "/title_zh1");
        DialogMenuTitleZh1 = GameObject.Find(DefPbDialogName + "/title_zh2");
        DialogMenuTitleEn0 = GameObject.Find(DefPbDialogName + "/title_en1");
        DialogMenuTitleEn1 = GameObject.Find(DefPbDialogName + "/title_en2");

        DialogMenuObjectA = GameObject.Find(DefPbDialogName + "/" + DefPbNameA0);
        DialogMenuObjectA1 = GameObject.Find(DefPbDialogName + "/" + DefPbNameA1);
        DialogMenuObjectB = GameObject.Find(DefPbDialogName + "/" + DefPbNameB0);
        DialogMenuObjectB1 = GameObject.Find(DefPbDialogName + "/" + DefPbNameB1);
        DialogMenuObjectC = GameObject.Find(DefPbDialogName + "/" + DefPbNameC0);
        DialogMenuObjectC1 = GameObject.Find(DefPbDialogName + "/" + DefPbNameC1);
        DialogMenuObjectD = GameObject.Find(DefPbDialogName + "/" + DefPbNameD0);
        DialogMenuObjectD1 = GameObject.Find(DefPbDialogName + "/" + DefPbNameD1);
        DialogMenuObjectX = GameObject.Find(DefPbDialogName + "/" + DefPbNameX0);
        DialogMenuObjectX1 = GameObject.Find(DefPbDialogName + "/" + DefPbNameX1);

        pos = new Vector3(0, 0, 0);
        DialogMenuObject.transform.position = pos;
        // Only the exact value "Chinese" selects the Chinese titles. Any other language, including
        // an empty one, shows English.
        if( Langauge == "Chinese")
        {
            DialogMenuTitleZh0.SetActive(true);
            DialogMenuTitleZh1.SetActive(true);
            DialogMenuTitleEn0.SetActive(false);
            DialogMenuTitleEn1.SetActive(false);
		}
		else
        {
            DialogMenuTitleZh0.SetActive(false);
            DialogMenuTitleZh1.SetActive(false);
            DialogMenuTitleEn0.SetActive(true);
            DialogMenuTitleEn1.SetActive(true);
        }
        GameOverFlag = 0;
		QuitMode=false;
		StartRunFlag=false;
		StartRunTime=Time.time;
		SelFunction=0;
        MainPage=0;
        StepCount = 0.1f;
		MyAdsLoadFlag=false;
        InternetExistFlag=false;
        // Only a LAN or Wi-Fi connection counts. Carrier data leaves the flag false, so no
        // promotion is requested and the promo button never appears.
        if (Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork)
        {
        	 InternetExistFlag = true;
        }
		StartScript.InterstitialReloadFlag=true;
        // 使用者開啟帳號
        RankAccountEnable = PlayerPrefs.GetInt("RankAccountEnable");
        if (InternetExistFlag)
        {
            int OneDay = NowToDay % 3;
            Debug.Log("now Day = " + OneDay);
            StartCoroutine(GetPhotos());
        }
        RunStep=0;
    }

    void Update()
    {
        if (CheckRayTime > 0)
        {
            CheckRayTime = CheckRayTime - Time.deltaTime;
        }
        if (SelPbTime > 0)
        {
            SelPbTime = SelPbTime - Time.deltaTime;
            if (SelPbTime <= 0)
            {
                BottonShowRestoreAll();
            }
        }
        RunFunProc();
        // OnGUI sets 90 when the promo picture is pressed. Resetting it to 0 here makes each press
        // open the link only once.
        if (SelFunction == 90)
        {
            StepCount = 0.3f;
            SelFunction = 0;
            Application.OpenURL(MyAdsUrl);
        }
        
		if ( StepCount >= 0f) {
			StepCount-=Time.deltaTime;
		}
        
		switch(RunStep)
		{
            case 0:
                ShowMyAdsFlag=true;
                StartRunFlag=false;
                MainPage=0;
                RunStep++;
                break;
        }

        if( KeyBusyTime >= 0f) {
            KeyBusyTime-=Time.deltaTime;
        }
    }
	

    /// <summary>
    /// Stores the selected level and theme under the same keys that ReadRecord loads.
    /// </summary>
    private void WriteRecord_SelLevel()
    {
        string q;
        q = "CurrentLevel";
        PlayerPrefs.SetInt(q, SelLevel);
        q = "CurrentThemes";
        PlayerPrefs.SetInt(q, SelThemes);
	}
	
    private void WriteRecord_AdsWorkFlag(int val)
    {
        string q;
        q = "AdsWorkFlag";
        PlayerPrefs.SetInt(q, val);
	}
	
    /// <summary>
    /// PlayerPrefs.GetInt gives 0 for missing keys, so on a first run the level, theme and score
    /// are all 0.
    /// </summary>
    private void ReadRecord()
    {
        string q;
        q = "CurrentScore";
        CurrentScore = PlayerPrefs.GetInt(q);
        q = "CurrentLevel";
        SelLevel = PlayerPrefs.GetInt(q);
        q = "CurrentThemes";
        SelThemes = PlayerPrefs.GetInt(q);
        Debug.Log("ReadRecord " + CurrentScore + " " + SelLevel + " " + SelThemes);
    }

    // 清除目前記錄
    private void CleanCurrentRecord(int ret)
    {
        string q;
        q = "CurrentScore";
        PlayerPrefs.SetInt(q, 0);
        q = "CurrentLevel";
        PlayerPrefs.SetInt(q, 0);
    }

    private void UpdateScoreGameCenter(int level)
    {
        Debug.Log("game center  = " + CurrentRunTime);
        if (InternetExistFlag == false)
        {
            return;
        }
    }

    private void UpdateAchievement0()
    {
        Debug.Log("game center  0 ");
        if (InternetExistFlag == false)
        {
            return;
        }
     }

    private void UpdateAchievement1()
    {
     }
    /// <summary>
    /// Hides the clicked button as press feedback. Names that match none of the cases, such as the
    /// 1 objects, change nothing.
    /// </summary>
    private void BottonShowDown(string str)
    {
        switch (str)
        {
            case DefPbNameA0:
                DialogMenuObjectA.SetActive(false);
                break;
            case DefPbNameB0:
                DialogMenuObjectB.SetActive(false);
                break;
            case DefPbNameC0:
                DialogMenuObjectC.SetActive(false);
                break;
            case DefPbNameD0:
                DialogMenuObjectD.SetActive(false);
                break;
            case DefPbNameX0:
                DialogMenuObjectX.SetActive(false);
                break;
        }
    }
    /// <summary>
    /// Reactivates the five buttons that BottonShowDown can hide.
    /// </summary>
    private void BottonShowRestoreAll()
    {
        DialogMenuObjectA.SetActive(true);
        DialogMenuObjectB.SetActive(true);
        DialogMenuObjectC.SetActive(true);
        DialogMenuObjectD.SetActive(true);
        DialogMenuObjectX.SetActive(true);
    }
    /// <summary>
    /// OnGUI can run several times in one frame while GetMouseButtonDown stays true. Setting
    /// CheckRayTime after a hit makes the later calls in that frame return early, so one click is
    /// handled once.
    /// </summary>
    private void Checkray()
    {
        if (CheckRayTime > 0)
        {
            return;
        }
        if (Input.GetMouseButtonDown(0))
        {
            // While help is open, any click closes it without raycasting, so buttons behind the
            // panel are not triggered. The 0.5 s cooldown keeps the same click from reaching them.
            if (MainPage == 4)
            {
                DialogHelpObject.SetActive(false);
                MainPage = 0;
                CheckRayTime = 0.5f;
                return;
            }

            // _camPlayer must be assigned in the Inspector.
            _ray = _camPlayer.ScreenPointToRay(Input.mousePosition);
            if (Physics.Raycast(_ray, out _rayhit, _fDistance))
            {
                string sel = _rayhit.collider.gameObject.name;
                Debug.Log("Checkray " + sel);
                // Example: a click at time t restores the buttons at about t+0.1 and runs the
                // action at about t+0.2.
                SelPbTime = 0.1f;
                SeledPbName = sel;
                RunFunWaitTime = 0.2f;
                BottonShowDown(sel);
                CheckRayTime = 0.1f;
            }
        }
    }

    /// <summary>
    /// Called every frame from Update. The switch runs only on the frame when the wait crosses
    /// zero, so each click triggers at most one action.
    /// </summary>
    private void RunFunProc()
    {
        if (RunFunWaitTime > 0)
        {
            RunFunWaitTime = RunFunWaitTime - Time.deltaTime;
            if (RunFunWaitTime <= 0)
            {
                switch (SeledPbName)
                {
                    // Starts theme 0 from scratch with level 0, score 0 and 5 hints, saves that
                    // state, sets the StartScript ad flags and loads MainGame. Cases B0 and C0 do
                    // the same for themes 1 and 2.
                    case DefPbNameA0:
                        SelLevel = 0;
                        SelThemes = 0;
                        CurrentScore = 0;
                        HintCount = 5;
                        CleanCurrentRecord(SelThemes);
                        WriteRecord_SelLevel();
                        StartScript.InterstitialShowFlag = true;
                        StartScript.BannerViewReloadFlag = true;
                        Application.LoadLevel("MainGame");
                        break;
                    case DefPbNameB0:
                        SelLevel = 0;
                        SelThemes = 1;
                        CurrentScore = 0;
                        HintCount = 5;
                        CleanCurrentRecord(SelThemes);
                        WriteRecord_SelLevel();
                        StartScript.InterstitialShowFlag = true;
                        StartScript.BannerViewReloadFlag = true;
                        Application.LoadLevel("MainGame");
                        break;
                    case DefPbNameC0:
                        SelLevel = 0;
                        SelThemes = 2;
                        CurrentScore = 0;
                        HintCount = 5;
                        CleanCurrentRecord(SelThemes);
                        WriteRecord_SelLevel();
                        StartScript.InterstitialShowFlag = true;
                        StartScript.BannerViewReloadFlag = true;
                        Application.LoadLevel("MainGame");
                        break;
                    case DefPbNameD0:
                        SelLevel = 0;
                        SelThemes = 3;
                        CurrentScore = 0;
                        HintCount = 5;
                        CleanCurrentRecord(SelThemes);
                        WriteRecord_SelLevel();
                        Application.LoadLevel("MainGame");
                        break;
                    // Loads MainGame without resetting, so play continues with the level and theme
                    // read from PlayerPrefs in Start.
                    case DefPbNameP0:
                        Application.LoadLevel("MainGame");
                        break;
                    case DefPbNameX0:
                        SelPbIdx = 0;
                        // Page 4 makes the next click in Checkray close the help panel.
                        MainPage = 4;
                        DialogHelpObject.SetActive(true);
                        break;
                } // end of switch

            }
        }
    }

	void OnGUI()
	{
        GUIStyle buttonFontSize = new GUIStyle(GUI.skin.button);
        buttonFontSize.fontSize = (int)(64 * Scale2);
        buttonFontSize.normal.textColor = Color.gray;
        Checkray();
        // MyAdsLoadFlag becomes true only after the picture has downloaded, and ShowMyAdsFlag
        // comes from Update's first step, so texture2DWeb is never read before it exists.
        if (MyAdsLoadFlag == true && ShowMyAdsFlag == true)
        {
            // Centers the scaled image at the top of the screen. With a screen 1080 wide, Scale2
            // 1.5 and a 600-pixel texture, the width is 900 and x = 540 - 450 = 90.
            if (GUI.Button(new Rect(Screen.width / 2f - texture2DWeb.width / 2f * Scale2,
                        0,
                        texture2DWeb.width * Scale2,
                        texture2DWeb.height * Scale2), string.Empty, gs99))
            {
                Debug.Log("Loadurl");
                StepCount = 0.5f;
                SelFunction = 90;
                return;
            }
        }
    }

	/// <summary>
	/// Makes two requests in sequence: first a JSON description, then the picture it names if the
	/// promotion is enabled.
	/// </summary>
	IEnumerator GetPhotos()
	{
		string url1 = PromoServer + "/apps/games_evrera/promotion/pdoris.php?type=diamondparty";
		// Screen size and language are sent as query parameters.
		string url2 ="&height="+Screen.height
			+"&width="+Screen.width
				+"&lang="+Langauge
				+"&seque=2100";
		WWW www2 = new WWW(url1+url2);
		yield return www2;
		string text = www2.text;
		JsonData resultData = JsonMapper.ToObject(text);
		// The response must have enable, adstype, picture and url fields.
		int enable =(int) resultData["enable"];
        int adstype = (int)resultData["adstype"];
        string message = (string)resultData["picture"];
		MyAdsUrl = (string)resultData["url"];

		Debug.Log("adstype=" + adstype + " enable=" + enable + " picture=" + message + " url=" + MyAdsUrl + " "  
		          + StartScript.AdsWorkFlag );
		// Only adstype 99 or 90 is saved to AdsWorkFlag, and only when it differs from
		// StartScript.AdsWorkFlag. Any other value leaves the saved flag as it is.
		if (adstype == 99) {
				if (StartScript.AdsWorkFlag != 99) {
					WriteRecord_AdsWorkFlag(99);
			}
		} else if (adstype == 90) {
			if (StartScript.AdsWorkFlag != 90) {
				WriteRecord_AdsWorkFlag(90);
			}
		}
		
		if(enable==1)
		{
			// The picture field is used as a path under the promotion folder on the same server.
			WWW www = new WWW(PromoServer + "/apps/games_evrera/promotion/"+message);
			yield return www;
			
			// assign texture
			texture2DWeb = www.texture;
			gs99.normal.background = texture2DWeb;
			// Set last, after the texture and style are assigned, because OnGUI uses this flag to
			// decide whether to draw the picture.
			MyAdsLoadFlag=true;
			Debug.Log("picture = "+texture2DWeb.width+" "+texture2DWeb.height);
		}
	}
}
