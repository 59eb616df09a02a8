/*
 * Drives a paged level-select screen. On start it reads saved progress from PlayerPrefs, spawns a
 * fixed grid of level tiles from a prefab and looks up each tile's text and lock children by name.
 * Update runs a timed step machine that refills the tile labels for the current page after short
 * delays, and only then enables touch input. Each new touch is hit-tested in world space against
 * the tiles, the left/right arrows and the home button. A tile hands the chosen level to
 * MenuScript and PlayerPrefs and loads the game scene; an arrow changes page and reruns the refill
 * steps; home or Escape returns to the menu.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System;

public class LevelChallengeScript : MonoBehaviour {
	//
	// Menu
	//
	private GameObject MenuBackObj;
	private GameObject MenuNameObj;
	private GameObject MenuLeftObj;
	private GameObject MenuRightObj;
	private GameObject MenuHomeObj;
	
	// general
	private string  Langauge;
	
	// level image
	private GameObject [] FrameObject;
	private GameObject [] FrameGuiText1;
	private GameObject [] FrameGuiText2;
	private GameObject [] FrameGuiText3;
	private GameObject [] FrameGuiLock;
	
	private GameObject[,] childFrameObj;
	private float FrameWidth;
	private float FrameHeight;

	/// <summary>
	/// Set by GetTouchObjXY to the hit grid column and row, with row 0 at the bottom, or to -1 when
	/// nothing was hit.
	/// </summary>
	private int SelFrameIdxX;
	private int SelFrameIdxY;
	private float KeyBusyTime;

    private string FinalTimeFormatted;
	
	private bool StartRunFlag;
	private float CurrentRunTime;
	
	private string MessageString;
	
	/// <summary>
	/// Ratio of screen width to a 1080-pixel reference; for example, a 540-wide screen gives 0.5,
	/// so the fonts become 25.
	/// </summary>
	private float DevScale = 1.0f;
	private float Scale2 = 1.0f;
	private float RateHW;
	
	private int SelLevel;
	
	private int SelPage;
	private int SelPageMax;
	
	private GUIStyle smallFont;
	private GUIStyle smallRedFont;
	private Quaternion quatAng;
	//
	// ステップの進行
	//
	float StepCount;
	/// <summary>
	/// State of the step machine in Update: 100-101 is the opening delay, 1000-1003 refreshes a
	/// page, 9900 leaves for Menu and 9999 idles after that load.
	/// </summary>
	private int RunStep;
	
	//
	// 記録
	//
	private float RecordTimeOne=0;
	private int MaxLevelOne=0;
	int[] RecordScore;
	int[] RecordCount;
	/// <summary>
	/// Highest zero-based level the player has reached; tiles above it are drawn locked and refuse
	/// selection.
	/// </summary>
	int RunMaxLevel;
	bool InternetExistFlag;

	private float TouchDisableTime;
	
	/// <summary>
	/// The grid is 4 columns by 5 rows, which is 20 tiles per page; the per-tile arrays sized 30
	/// hold them.
	/// </summary>
	int DefMaxX =4;
	int DefMaxY =5;
	private int DefMaxLevelC;
	
	void Awake() {
	}

	void Start () {
		RateHW = (float)Screen.width / (float)Screen.height;
		DefMaxLevelC=MenuScript.DefMaxLevelC;
		SelPage = MenuScript.SelPage;
		// Ceiling division of levels by tiles per page: 45 levels give (45+19)/20 = 3 pages.
		SelPageMax = (DefMaxLevelC + (DefMaxX*DefMaxY)-1)/(DefMaxX*DefMaxY);
		
		DevScale=(float)Screen.width/1080.0f;
		Scale2*= DevScale;
		
		childFrameObj = new GameObject[DefMaxX,DefMaxY];
		FrameObject = new GameObject[30];
		FrameGuiText1 = new GameObject[30];
		FrameGuiText2 = new GameObject[30];
		FrameGuiText3 = new GameObject[30];
		FrameGuiLock = new GameObject[30];
		// ReadRecord fills only the first 310 entries of these.
		RecordScore = new int[501];
		RecordCount = new int[501];
		
		FrameWidth = 1.30f;
		FrameHeight = 1.30f;
		
		// FindFrameAll locates tiles by the names given here, so creation must come first.
		CreateLevelFrameObject();
		FindFrameAll();

		
		// フラグ、カウンタの初期化
		smallFont = new GUIStyle();
        smallFont.normal.textColor = Color.white;
        smallFont.fontSize = (int)(50*DevScale);
		
		smallRedFont = new GUIStyle();
        smallRedFont.normal.textColor = Color.red;
        smallRedFont.fontSize = (int)(50*DevScale);
		
		StartRunFlag = false;
		
		StepCount = 0.1f;
		
		Langauge = StartScript.Langauge;
		InternetExistFlag = MenuScript.InternetExistFlag;
		
		ReadRecord();

		// Also creates the arrows and home button, whose positions GetTouchObjXY reads.
		ShowNameAndArrow(0);
		
		// Labels stay empty until step 1001, about 0.4 s later.
		RunStep = 100;	
	}
	
	/// <summary>
	/// Names tiles 1 to 20 in reading order from the top-left: nn=0 fills row DefMaxY-1. For
	/// example, si=4 lands at column 0, row 3 and is named LevelOne:5.
	/// </summary>
	void CreateLevelFrameObject(){
		int cc,nn;
		int si=0;
		
		for(nn=0;nn< DefMaxY;nn++){
			for(cc=0;cc< DefMaxX;cc++){
				CreateLevelFrameObjectOne(cc,DefMaxY-nn-1,si+1);
				si++;
			}
		}
	}
	
	/// <summary>
	/// Slot cnt is both the index into the FrameGui arrays (tile LevelOne:cnt+1) and the offset
	/// within the page, so labels follow the same reading order that TouchOneProc uses. The nested
	/// loops only count to 20.
	/// </summary>
	void SetLevelFrameName(){
		int cc,nn;
		string ws0,ws1,ws2,ws3;
		int RunLevel=RunMaxLevel;
		int cnt=0;
		int level;
		int xx;
		xx = SelPage*(DefMaxX*DefMaxY);
		
		for(cc=0;cc< DefMaxX;cc++){
			for(nn=0;nn< DefMaxY;nn++){
				// テキストをセットする
		        // The label is one-based, while the record and lock checks below use the
		        // zero-based index: on page 1, cnt 0 shows "21" and reads RecordScore[20].
		        level = xx + cnt + 1;
				ws0 = string.Empty + (level); 
				level = xx + cnt ;
				// On an unlocked tile, a score under 5 is shown blank, like an unplayed level. ws3
				// "1" marks the tile locked.
				if(level <= RunLevel){
					int r1 = RecordScore[cnt+xx];
					if(r1 < 5) {
						ws1 = string.Empty; 
						ws2 = string.Empty; 
						ws3 = "0";
					} else {
						ws1 = r1+ string.Empty; 
						ws2 = "("+RecordCount[cnt+xx]+")";
						ws3 = "0";
					}
				}
				else{
					ws1 = string.Empty; 
					ws2 = string.Empty; 
					ws3 = "1";
				}
				
				SetFrameName(cnt,ws0,ws1,ws2,ws3);
				cnt++;
			}
		}
	}
	
	/// <summary>
	/// rex is the column, rey the row counted from the bottom, and rel the one-based name suffix.
	/// </summary>
	void CreateLevelFrameObjectOne(int rex,int rey,int rel){
		Vector3 pos;
		float qx,qy;
		Vector4 colorV;

		qx=CalePosX(rex);
		qy=CalePosY(rey);
		
		Vector3 scaleV = new Vector3 ((0.135f),(0.135f),(0.135f));
		pos = new Vector3(qx,qy,-2.9f);
		UnityEngine.Object t1Prefab = Resources.Load("Level/LevelOne");
		childFrameObj[rex,rey] = Instantiate(t1Prefab,pos, quatAng) as GameObject;
		childFrameObj[rex,rey].transform.localScale = scaleV;
		
		childFrameObj[rex,rey].name = "LevelOne:"+rel;
        colorV = childFrameObj[rex,rey].GetComponent<Renderer>().material.color;
        colorV.w = 210;
        childFrameObj[rex,rey].GetComponent<Renderer>().material.color = colorV;
	}
	
	/// <summary>
	/// Finds each tile's children by path, such as "LevelOne:3/Canvas/TextNo" for index 2, and
	/// clears their texts; every tile must already exist.
	/// </summary>
	void FindFrameAll(){
		int cc,nn;
		string ws;
		int CreateFrameC = (DefMaxX*DefMaxY);
		int ch0 = 0;
		
		for(cc=0;cc<CreateFrameC;cc++){
			ch0 = cc+1;
			ws = "LevelOne:" + (ch0);
			
			FrameGuiText1[cc] = GameObject.Find(ws+"/Canvas/TextNo");
			FrameGuiText1[cc].GetComponent<Text>().text = string.Empty; 
			FrameGuiText2[cc] = GameObject.Find(ws+"/Canvas/TextScore");
			FrameGuiText2[cc].GetComponent<Text>().text = string.Empty; 
			FrameGuiText3[cc] = GameObject.Find(ws+"/Canvas/TextWins");
			FrameGuiText3[cc].GetComponent<Text>().text = string.Empty; 
			FrameGuiLock[cc] = GameObject.Find(ws+"/level_lock");
		}
	}

	/// <summary>
	/// Only the first character of str3 is read, so it must be non-empty; '0' hides the lock and
	/// anything else shows it.
	/// </summary>
	void SetFrameName(int res,string str0,string str1,string str2,string str3){
		FrameGuiText1[res].GetComponent<Text>().text = str0; 
		FrameGuiText2[res].GetComponent<Text>().text = str1; 
		FrameGuiText3[res].GetComponent<Text>().text = str2; 
		if(str3[0] == '0') {
			FrameGuiLock[res].SetActive(false);
		} else {
			FrameGuiLock[res].SetActive(true);
		}
	}

	void Update () {

        // The timer runs down only while it is non-negative; the waiting steps proceed once it
        // reaches zero or below.
        if (StepCount >= 0.0f)
        {
			StepCount-=Time.deltaTime;
		}

	    switch(RunStep){
		case 100:
            StepCount = 0.3f;
	        RunStep++;
		    break;
			
		case 101:
			if(StepCount > 0.0f) break;
		    RunStep = 1000;
		    break;
			
		case 1000:
            StepCount = 0.1f;
			RunStep++;
			break;
			
		case 1001:
            if(StepCount > 0.0f) break;
            StepCount = 0.1f;
		    RunStep++;
		    SetLevelFrameName();
			break;
			
		// After this RunStep is 1003, which has no case, so the machine idles until an arrow
		// resets it to 1000. StartRunFlag stays true, so touches keep working during later
		// refreshes.
		case 1002:
            StepCount = 1.0f;
		    StartRunFlag = true;
			RunStep++;
			break;
			
		// Moving to 9999, which has no case, means LoadLevel is issued once.
		case 9900:
			RunStep = 9999;
			Application.LoadLevel("Menu");
			break;
		}

        if (KeyBusyTime >= 0.0f) {
			KeyBusyTime -= Time.deltaTime;
		}
		
		if(StartRunFlag == false) return;
		
		{
            // Only touches in their Began phase are handled, each one once in the frame it starts.
            foreach (Touch myTouch in Input.touches)
            {
				if(myTouch.phase!=TouchPhase.Began) continue;
				TouchOneProc(myTouch.position);
		    }
		}
	}

	private void TouchOneProc(Vector2 fingerPos){
		// Converts to world space so the touch can be compared with tile and button positions.
		Vector3 worldPos = Camera.main.ScreenToWorldPoint(fingerPos);
		
		int ret = GetTouchObjXY(worldPos.x,worldPos.y);
		
		if(ret == 1) {

            // Grid rows in GetTouchObjXY count from the bottom, while levels count from the top
            // row, so the row is flipped. Example: page 0, bottom-left cell (0,0) gives
            // (5-0-1)*4+0 = level 16.
            int seln = SelPage * (DefMaxX * DefMaxY) + (DefMaxY - SelFrameIdxY - 1)*DefMaxX + SelFrameIdxX;
			Debug.Log("sel locked ??" + seln + " " + RunMaxLevel + " " + SelPage);
			// Catches empty slots on a partly filled last page: with 45 levels, page 2, slot 5
			// gives 45 and is rejected.
			if(seln >= DefMaxLevelC) {
				Debug.Log("sel Out Range!");
				return;
			}
			if(seln > RunMaxLevel) {
				Debug.Log("sel locked!");
				return;
			}
            SelLevel = seln;
			// Choosing one of the first three levels resets the hint count to 3.
			if(SelLevel < 3) {
				MenuScript.HintCount = 3;
			}
			MenuScript.SelLevel = SelLevel;
			PlayerPrefs.SetInt("CurrentLevel", SelLevel);
			PlayerPrefs.SetInt("CurrentScore", 0);
			Application.LoadLevel("MainGame");
			return;
		}
		
		// The left arrow wraps from the first page to the last, and the right arrow wraps back.
		// The page is stored in MenuScript, and RunStep 1000 relabels the tiles.
		if(ret == 2) {
			if(SelPage > 0) {
				SelPage --;
			} else {
				SelPage = SelPageMax-1;
			}
			MenuScript.SelPage = SelPage;
			RunStep=1000;
			Debug.Log("sel Left" + SelPage);
			return;
		}
		if(ret == 3) {
			if(SelPage < SelPageMax-1) {
				SelPage ++;
			} else {
				SelPage = 0;
			}
			MenuScript.SelPage = SelPage;
			RunStep=1000;
			Debug.Log("sel right" + SelPage + " " + SelPageMax);
			return;
		}
		if(ret == 4) {
			RunStep = 9900;
			Debug.Log("sel home" + SelPage);
			return;
		}
	}
	
	/// <summary>
	/// PlayerPrefs.GetInt returns 0 for missing keys, so with no saved data only level 0 is
	/// unlocked and all records are zero. Counts are capped at 999 and negative scores are raised
	/// to 0.
	/// </summary>
	private void ReadRecord(){
		int level;
		string str; 
		const int MaxLevC = 300;

		str = "RunMaxLevelC";
		Debug.Log("str =" + str);
		RunMaxLevel = PlayerPrefs.GetInt(str);
		MenuScript.RunMaxSubLevelC = RunMaxLevel;
		for(level=0;level < MaxLevC+10; level++){
			str = "RecordScoreC" + level;
			RecordScore[level] = PlayerPrefs.GetInt(str);
            str = "RecordCountC" + level;
            RecordCount[level] = PlayerPrefs.GetInt(str);
			if(RecordCount[level] > 999 ) RecordCount[level] = 999;
			if(RecordScore[level] < 0) RecordScore[level] = 0;
		}
		if(RunMaxLevel < 0) RunMaxLevel = 0;
	}

	//
	// GUI表示
	//
	void OnGUI()
	{

		// Escape, which is also the Android back key, leaves through the same step as the home
		// button.
		if(Input.GetKeyDown(KeyCode.Escape)) {
			RunStep = 9900;
			return;
		}
	}


	// 名前と矢印
	void ShowNameAndArrow(int rep) {
		float x,y,z;
		string ws0;
		
		if(MenuBackObj != null){
			Destroy(MenuBackObj);
		}

		float rx0 = -0.825f;
		float rx1 = 3.825f;
		// Wider screens, where width/height is at least 0.63, push the arrows further out. A
		// 1080x1920 screen (0.5625) keeps the narrower -0.825 and 3.825 column positions.
		if(RateHW >= 0.63f){
			rx0 = -0.95f;
			rx1 = 3.95f;	
		}
	
		Vector3 pos;
		
		ws0 = "Level/pblv_challenge";
		UnityEngine.Object t1Prefab = Resources.Load(ws0);
		
		y = 4.3f;
		if(MenuNameObj != null){
			Destroy(MenuNameObj);
		}
		pos = new Vector3(0,y,-2.7f);
		t1Prefab = Resources.Load(ws0);
		MenuNameObj = Instantiate(t1Prefab,pos, quatAng) as GameObject;
		
		if(MenuLeftObj != null){
			Destroy(MenuLeftObj);
		}
		
		if(MenuRightObj != null){
			Destroy(MenuRightObj);
		}
		
		if(MenuHomeObj != null){
			Destroy(MenuHomeObj);
		}

		// Arrows are turned 180 degrees about Y. quatAng is a field, so it is reset to identity
		// before the home button, and later Instantiate calls use that identity.
		quatAng.eulerAngles = new Vector3(0,180,0);
		// The arrows sit at (2.75-2.5)*1.3+1.3 = 1.625, lowered by 0.975 to 0.65.
		y = CalePosY(2.75f);
		y-=FrameHeight*0.75f;
		x = CalePosX(rx0);
		pos = new Vector3(x,y,-2.9f);
		t1Prefab = Resources.Load("Level/level_left");
		MenuLeftObj = Instantiate(t1Prefab,pos, quatAng) as GameObject;
        Vector4 colorV = MenuLeftObj.GetComponent<Renderer>().material.color;
        colorV.w = 0.7f;
        MenuLeftObj.GetComponent<Renderer>().material.color = colorV;

		y = CalePosY(2.75f);
		y-=FrameHeight*0.75f;
		x = CalePosX(rx1);
		pos = new Vector3(x,y,-2.9f);
		t1Prefab = Resources.Load("Level/level_right");
		MenuRightObj = Instantiate(t1Prefab,pos, quatAng) as GameObject;
        colorV = MenuRightObj.GetComponent<Renderer>().material.color;
        colorV.w = 0.7f;
        MenuRightObj.GetComponent<Renderer>().material.color = colorV;
		
		quatAng.eulerAngles = new Vector3(0,0,0);
		// The home button sits below the grid at (-0.95-2.5)*1.3+1.3 = -3.185.
		y = CalePosY(-0.95f);
		x = 0;
		pos = new Vector3(x,y,-2.9f);
		t1Prefab = Resources.Load("Level/level_home1");
		MenuHomeObj = Instantiate(t1Prefab,pos, quatAng) as GameObject;
        colorV = MenuHomeObj.GetComponent<Renderer>().material.color;
        colorV.w = 0.6f;
        MenuHomeObj.GetComponent<Renderer>().material.color = colorV;
		
	}
	
	/// <summary>
	/// Computes (x-2)*1.3+0.65, which centres the columns around 0: columns 0 to 3 give -1.95,
	/// -0.65, 0.65 and 1.95.
	/// </summary>
	private float CalePosX(float x) {
		float f1,f2;
		float wo1=FrameWidth;
		f1=x - DefMaxX/2f;
		f2= f1*wo1 + wo1*0.5f;
		return f2;
	}
	
	/// <summary>
	/// Computes (y-2.5)*1.3+1.3: rows 0 to 4 give -1.95 up to 3.25, which shifts the grid upward.
	/// </summary>
	private float CalePosY(float y) {
		float f1,f2;
		float wo1=FrameHeight;
		f1=y - DefMaxY/2f;
		f2= f1*wo1 + wo1*1.0f;
		return f2;
	}
	
	/// <summary>
	/// Returns 1 for a tile and sets SelFrameIdx, 2 for left, 3 for right, 4 for home and 0 for a
	/// miss. A tile's hit box is ±0.4875 around its centre, with inclusive edges, so the 0.325 gaps
	/// between tiles count as misses. Tiles are tested first.
	/// </summary>
	private int GetTouchObjXY(float thx, float thy ) {
		int cc,nn;
		float x,y,x1,y1;

		x1 = (FrameWidth*0.5f)*0.75f;
 		y1 = (FrameHeight*0.5f)*0.75f;
		for(nn=0;nn < DefMaxY; nn++){
			for(cc=0;cc < DefMaxX; cc++) {
				x = CalePosX(cc);
				y = CalePosY(nn);
				
                if (thx < x - x1) continue;
                if (thx > x + x1) continue;
                if (thy < y - y1) continue;
                if (thy > y + y1) continue;
                SelFrameIdxX = cc;
                SelFrameIdxY = nn;
                return 1;
			}
		}
		
		// 左右のボタン
		x1 = (FrameWidth/3.5f);
 		y1 = (FrameHeight/1.0f);
		Vector3 pos2 = MenuLeftObj.transform.position;
		if((thx > pos2.x - x1) && (thx < pos2.x + x1) && (thy > pos2.y - y1) && (thy < pos2.y + y1) ) {
			return 2;
		}
		pos2 = MenuRightObj.transform.position;
		if((thx > pos2.x - x1) && (thx < pos2.x + x1) && (thy > pos2.y - y1) && (thy < pos2.y + y1) ) {
			return 3;
		}
		
		x1 = (FrameWidth/2.0f)*0.75f;
 		y1 = (FrameHeight/2.0f)*0.75f;
		pos2 = MenuHomeObj.transform.position;
		if((thx > pos2.x - x1) && (thx < pos2.x + x1) && (thy > pos2.y - y1) && (thy < pos2.y + y1) ) {
			return 4;
		}
		
		SelFrameIdxX = -1;
		SelFrameIdxY = -1;
		MessageString = "-1";
		return 0;
	}
	
}
