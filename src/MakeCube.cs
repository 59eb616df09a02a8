/*
 * Runs one board of a tile-matching game: two tiles of the same type are removed when a path of
 * empty cells with at most two turns joins them. A level string from a LevelTable class is parsed
 * into a grid of cell codes. Tile types are dealt from a shuffled type table, and tile prefabs
 * loaded from Resources are laid out on the x-z plane. The grid arrays childCubeObjIdx and
 * childCubeObjType are the shared state that the shuffle, the path search, the pair count and
 * selection all read and write. Update drives a RunStep state machine that starts once Start0 has
 * set it to 1000. Selections arrive as tile object names through SeledObject, and scores, time
 * penalties and end flags are written to static fields of PlayScript.
 */
using UnityEngine;

public class MakeCube : MonoBehaviour {
	public static int[,] TabDef;
	/// <summary>
	/// Tile type codes. Only the first MaxCardStyle (34) entries are dealt, and SetLevelChanllange
	/// reorders those entries in place; because the field is static, the new order carries over to
	/// the next board.
	/// </summary>
	public static int[] TabDefInit = new int[] {
		0x01,0x02,0x03,0x04,0x05,0x06,0x07,0x08,
		0x09,0x11,0x12,0x13,0x14,0x15,0x16,0x17,
		0x18,0x19,0x21,0x22,0x23,0x24,0x25,0x26,
		0x27,0x28,0x29,0x31,0x32,0x33,0x34,0x35,
		0x36,0x37,0x38,0x39,0x41,0x42,0x43,0x44,
		0x45,0x46,0x47,0x48,0x49,0x51,0x52,0x53,
		0x54,0x55,0x56,0x57,0x58,0x59,0x61,0x62,
		0x63,0x64,0x65,0x66,0x67,0x68,0x69,0x71,
		0x72,0x73,0x74,0x75,0x76,0x77,0x78,0x79,
		0,
	};
	/// <summary>
	/// Prefab names under Resources/DimBox, matched to TabDefInit by position: CreateOneCube finds
	/// a tile's code in TabDefInit and loads the name at that index. Since TabDefInit is reordered
	/// per board, which prefab a code shows changes between boards, but equal codes load the same
	/// prefab within one board.
	/// </summary>
	public static string [] TabDefName = new string[] {
		"dm_01_00","dm_01_01","dm_01_02","dm_01_03",
		"dm_02_00","dm_02_01","dm_02_02","dm_02_03",
		"dm_03_00","dm_03_01","dm_03_02","dm_03_03",
		"dm_04_00",
		"dm_05_00","dm_05_01","dm_05_02","dm_05_03",
		"dm_06_00","dm_06_01","dm_06_02","dm_06_03",
		"dm_07_00","dm_07_01","dm_07_02","dm_07_03",
		"dm_08_00","dm_08_01","dm_08_02","dm_08_03",
		"dm_09_00","dm_09_01","dm_09_02","dm_09_03",
		"dm_10_00","dm_10_01","dm_10_02","dm_10_03",
		"dm_11_00","dm_11_01","dm_11_02","dm_11_03",
		"dm_12_00","dm_12_01","dm_12_02","dm_12_03",
		"dm_13_00","dm_13_01","dm_13_02","dm_13_03",
		"dm_14_00","dm_14_01","dm_14_02","dm_14_03",
		"dm_15_00","dm_15_01","dm_15_02","dm_15_03",
		"dm_16_00","dm_16_01","dm_16_02","dm_16_03",
		"dm_17_00","dm_17_01","dm_17_02","dm_17_03",
		"dm_18_00","dm_18_01","dm_18_02","dm_18_03",
		"dm_19_00","dm_19_01","dm_19_02","dm_19_03",
		"dm_20_00","dm_20_01","dm_20_02","dm_20_03",
	};

	/// <summary>
	/// Scratch rotation shared by every Instantiate call; each creator sets its euler angles before
	/// spawning and resets them to zero afterwards, so the particle creators, which don't set it,
	/// spawn with the zero rotation.
	/// </summary>
	private Quaternion quatAng;

	/// <summary>
	/// Tile objects by tile id; CreateOneCube stores dealt tile n at slot n+1, so slot 0 stays
	/// empty and an id of 0 or less in childCubeObjIdx can stand for an empty cell.
	/// </summary>
	private GameObject[] childCubeObject;

	/// <summary>
	/// Grid [column,row] of tile ids into childCubeObject. A value above 0 blocks path search and
	/// counts as occupied; removal and MoveDeadPair write -1, and CreateOneWall writes 5000 and up,
	/// which CheckDeadPair skips.
	/// </summary>
	private int[,] childCubeObjIdx;
	/// <summary>
	/// Type code of each cell's tile, compared for equality when matching. Removal doesn't clear
	/// it, so emptiness is judged from childCubeObjIdx.
	/// </summary>
	private int[,] childCubeObjType;
	/// <summary>
	/// Start, target and distance of each cell's shuffle move; MoveRandom scales its step by the
	/// distance so near and far tiles arrive together.
	/// </summary>
	private Vector3[,] childCubeObjOrgPos;
	private Vector3[,] childCubeObjNewPos;
	private float[,] childCubeObjDistance;


	private GameObject[] CurrClickFrameObject = new GameObject[10];
	private GameObject[] CurrClickStarObject = new GameObject[10];

	/// <summary>
	/// Selection highlights, moved onto the chosen tile by ShowMaskCube0/1.
	/// </summary>
	private GameObject childCubeMask0 ;
	private GameObject childCubeMask1 ;
	/// <summary>
	/// Hint particles from CreateHint, destroyed by Update when ShowHintTime drops below 0 and by
	/// SetReshuffle.
	/// </summary>
	private GameObject childCubeHint0 ;
	private GameObject childCubeHint1 ;
	/// <summary>
	/// Grid spacing in world units: columns run along x and rows along z, 0.3 apart. MasterStepZ
	/// lifts particles by half its value and sets the masks' first height.
	/// </summary>
	private float MasterStepX = 0.3f;
	private float MasterStepY = 0.3f;
	private float MasterStepZ = 0.187f;
	/// <summary>
	/// Cells of the first pair found by the last CheckEnPairAmount, reset to -1 at the start of
	/// each count; SetHint places its particles there.
	/// </summary>
	private int enPairHitX1 = -1;
	private int enPairHitY1 = -1;
	private int enPairHitX2 = -1;
	private int enPairHitY2 = -1;
	/// <summary>
	/// Mark table written during path search; ClearLocChkTab wipes it by level before each ray.
	/// </summary>
	private int[,] LocChkTab;
	/// <summary>
	/// Dealt tile types in deal order; entry n becomes tile id n+1. 500 entries hold the largest
	/// fill of 272.
	/// </summary>
	private int[] TabDefBuf = new int[500];

	/// <summary>
	/// Per-tile animation timers by tile id, -1 when idle. RemoveType counts down 2 (rise), 1
	/// (shrink), 0 (destroyed).
	/// </summary>
	private float[] childCubeObjRotateTime;
	private float[] childCubeObjRemoveTime;
	private int[] childCubeObjRemoveType;
	private Vector3[] childCubeObjRemovePos;

	/// <summary>
	/// Placeholder objects from CreateOneSpace and CreateOneWall, kept inactive until RunStep 1002
	/// switches on all childWallObjMax of them.
	/// </summary>
	private GameObject[] childWallObj;
	private int[] childWallObjIdx;
	private int childWallObjMax = 0;
	private int ExpWallObjCount;

	/// <summary>
	/// Column and row of every tile cell in level-string order, filled by the CopyLevelBuffer
	/// methods; ObjExistSpaceAmount is how many.
	/// </summary>
	private int[] ObjExistLocX;
	private int[] ObjExistLocY;
	private GameObject BackFrameMast;
	private int ObjExistSpaceAmount = 0;

	private GameObject MjMastObject ;
	private GameObject SeledExp;
	private GameObject SeledExp1;
	private GameObject SeledExpFinal;
	private GameObject[] SeledExpWall;

	private GameObject HintExpObj;
	private GameObject HintExpObj1;


	/// <summary>
	/// Pool of 50 score popups from AddExtScore, stepped by Update_ExtObject; a slot is free while
	/// its Exist flag is false.
	/// </summary>
	private bool[] ExtObjectExist = new bool[50];
	private GameObject[] ExtObject = new GameObject[50];
	private float[] ExtObjectTime = new float[50];
	private int[] ExtObjectStep = new int[50];
	private Vector3[] ExtObjectNewPos = new Vector3[50];

	/// <summary>
	/// Pool of 100 star effects from CreateExt1, stepped by Update_Ext1Object.
	/// </summary>
	private bool[] Ext1ObjectExist = new bool[100];
	private GameObject[] Ext1Object = new GameObject[100];
	private float[] Ext1ObjectTime = new float[100];
	private int[] Ext1ObjectStep = new int[100];
	private Vector3[] Ext1ObjectNewPos = new Vector3[100];

	/// <summary>
	/// Restarted at 0.45 on each frame a tile is still turning. When it runs out AllObjRotateCount
	/// rises, and from then on MoveRandom no longer schedules the face-up turn after a shuffle.
	/// </summary>
	private float AllObjRotateTime;
	private int AllObjRotateCount;

	/// <summary>
	/// Combo state: CurrClickDefTime is the per-theme window, CurrClickTime counts it down,
	/// CurrClickCount counts matches made inside it.
	/// </summary>
	private float CurrClickDefTime;
	private float CurrClickTime;
	private int CurrClickCount;
	private Vector3 CurrClickObjLoc;
	private Vector3 CurrClickStepX;
	/// <summary>
	/// Added to every row position by CaleLocPointY; set by FineScreenLoc from the aspect ratio.
	/// </summary>
	private float ScrOffsetY;

	/// <summary>
	/// Number of type codes in play; the fills in SetLevelChanllange give 4, 6 or 8 copies of each
	/// (136, 204 or 272 tiles).
	/// </summary>
	private int MaxCardStyle = 34;

	/// <summary>
	/// Board size in cells from the level string: DefMaxX is the widest row, DefMaxY the row count.
	/// CaleMatch scans up to index DefMaxX and DefMaxY inclusive, so both must stay at most 19 for
	/// the 20×20 grids.
	/// </summary>
	public static int DefMaxX;
	public static int DefMaxY;
	public static int enPairAmounmt = 0;
	private float MoveTime = 0f;
	/// <summary>
	/// Countdowns in seconds. When RepTime crosses 0, Update reshuffles; while BusyTime is above 0,
	/// selection, hints and reshuffles are ignored.
	/// </summary>
	public static float RepTime;
	public static float BusyTime;
	/// <summary>
	/// Delay for the RunStep machine. It is only decremented while at or above 0, and each waiting
	/// step holds until it is 0 or below.
	/// </summary>
	private float RunTime = -1f;
	private GameObject CubeManager ;
	private GameObject ScriptsManager ;

	private int enPairSel1;
	private int enPairSel2;
	
	private int[,] DefchildLocateIdx;
	private GameObject[,] childBackFrame;

	private float MasterStepBX;
	private float MasterStepBY;
	private float MasterStepBZ;

	private float MoveSpeed;

	/// <summary>
	/// TouchLocXR/YR hold the cell parsed from the last name, X0/Y0 the first selected cell, X1/Y1
	/// the second.
	/// </summary>
	private int TouchType0=0;
	private int TouchType1=0;
	private int TouchLocXR;
	private int TouchLocYR;
	private int TouchLocX0;
	private int TouchLocY0;
	private int TouchLocX1;
	private int TouchLocY1;
	/// <summary>
	/// Number of tiles selected: 0 or 1, briefly 2 during a successful match before being reset.
	/// </summary>
	public static int SeledCount = 0;
	private string SeledName0;
	private string SeledName1;
	private Vector3 SeledPos0;
	private Vector3 SeledPos1;

	/// <summary>
	/// Delay before Update recounts matchable pairs after a removal; 0.01 s moves the count to a
	/// later frame.
	/// </summary>
	private float StartCheckEnPairAmountTime;

	/// <summary>
	/// Screen width divided by height.
	/// </summary>
	private float RateHW;

	/// <summary>
	/// Corners of the last path found through CheckCard2Line; TrackPosCount is 2 after
	/// CaleTrackPoint sets them and 0 when the last CaleMatch found no corner.
	/// </summary>
	private Vector3 TrackPos0;
	private Vector3 TrackPos1;
	private int TrackPosCount = 0;
	private float DrawLineTime;
	private float ShowHintTime;
	private int SelLevel0;
	private int SelThemes;

	private float StartRunTime;
	private int RunStep;
	/// <summary>
	/// Number of end-of-board bonus ticks to pay, and how many have been paid.
	/// </summary>
	private int AddLastBonusCount = 0;
	private int AddLastBonusMax = 0;

	/// <summary>
	/// Number of tiles on the board, from the level string.
	/// </summary>
	private int CardDefAmount = 0;

	/// <summary>
	/// Allocates fixed-size storage: 500 tile slots, 20×20 grids, 200 placeholder slots and 400
	/// tile-cell slots. It also marks the animation timers idle with -1.
	/// </summary>
	private void Awake() {
		childCubeObject = new GameObject[500];
		childCubeObjRotateTime = new float[500];
		childCubeObjRemoveTime = new float[500];
		childCubeObjRemoveType = new int[500];
		childCubeObjRemovePos = new Vector3[500];
		childCubeObjIdx = new int[20,20];
		childCubeObjOrgPos = new Vector3[20,20];
		childCubeObjNewPos = new Vector3[20,20];
		childCubeObjType = new int[20,20];
		LocChkTab = new int[20,20];
		childCubeObjDistance = new float[20,20];
		TabDef = new int[20, 20];
		childBackFrame = new GameObject[30,30];
		DefchildLocateIdx = new int[20,20];
		childWallObjMax = 0;
		childWallObj = new GameObject[200];
		childWallObjIdx = new int[200];
		ObjExistLocX = new int[400];
		ObjExistLocY = new int[400];
		SeledExpWall = new GameObject[200];
		for(int i=0; i<500-1; i++) {
			childCubeObjRotateTime[i]=-1;
			childCubeObjRemoveTime[i]=-1;
			childCubeObjRemoveType[i]= -1;
		}
		// A zero count lets the first shuffle schedule the face-up turn.
		AllObjRotateCount=0;
		SeledCount = 0;
	}

	/// <summary>
	/// Reads the screen aspect, scene objects, and the chosen theme and level, then arms the
	/// startup sequence. Until this runs, RunStep stays 0, which matches no case in Update.
	/// </summary>
	private void Start0() {
		RateHW = (float)Screen.width/(float)Screen.height;

		ScriptsManager = GameObject.Find("Scripts");
		BackFrameMast = GameObject.Find("BackFrameMast");
		MjMastObject = GameObject.Find("MjMastObject");

		SelThemes = PlayScript.SelThemes;
		SelLevel0 = PlayScript.SelLevel0;

		MasterStepBX = 0.309f;
		MasterStepBY = 0.309f;
		MasterStepBZ = 0.309f;


		// Combo window per theme, from 3 s for theme 0 down to 1.5 s for theme 3; any other theme
		// leaves it at 0.
		switch(SelThemes) {
		case 0:
			CurrClickDefTime = 3.0f;
			break;
		case 1:
			CurrClickDefTime = 2.5f;
			break;
		case 2:
			CurrClickDefTime = 2.0f;
			break;
		case 3:
			CurrClickDefTime = 1.5f;
			break;
		}
		RunTime = 0.2f;
		RunStep = 1000;
	}

	/// <summary>
	/// Picks camera height and row offset from RateHW. For example, 768×1024 gives 0.75 and the
	/// first branch, 640×960 gives 0.667 and the second, and 1080×1920 gives 0.5625 and the last.
	/// The camera sits on the y axis above the x-z board plane.
	/// </summary>
	private void FineScreenLoc() {
		Debug.Log("Check "+RateHW+" "+DefMaxY);
		Vector3 vec;
		if(RateHW>=0.74f) {
			ScrOffsetY = 0.25f;
			vec = new Vector3(0f,5.8f,0f);
			Camera.main.transform.position = vec;
			Debug.Log("iPad X??"+DefMaxX);
		} else
		if(RateHW>=0.63f) {
			ScrOffsetY = 0.25f;
			vec = new Vector3(0f,5.6f,0f);
			Camera.main.transform.position = vec;
			Debug.Log("iphone4 X??"+DefMaxX);
		} else {
			ScrOffsetY = 0.35f;
			vec = new Vector3(0f,6.2f,0f);
			Camera.main.transform.position = vec;
		}
	}

	/// <summary>
	/// Parses the current theme's level into DefchildLocateIdx, ObjExistLoc, DefMaxX, DefMaxY and
	/// CardDefAmount. Only themes 0 to 3 are dispatched; any other value parses nothing.
	/// </summary>
	private void DataInit() {
		if(SelThemes==0) {
			CopyLevelBuffer0(SelLevel0);
		}
		else if(SelThemes==1) {
			CopyLevelBuffer1(SelLevel0);
		}
		else if(SelThemes==2) {
			CopyLevelBuffer2(SelLevel0);
		}
		else if(SelThemes==3) {
			CopyLevelBuffer3(SelLevel0);
		}

		Debug.Log("Max = "+DefMaxX+" "+DefMaxY);
	}

	/// <summary>
	/// Order matters: DataInit sets the size and tile count, and FineScreenLoc sets ScrOffsetY
	/// before any position is computed. SetLevelChanllange then needs CardDefAmount to deal types,
	/// CreateCube needs the dealt types and tile cells, and CreateMaskCube needs the board size for
	/// its first positions.
	/// </summary>
	private void Start1() {
		DataInit();
		FineScreenLoc();

		SetLevelChanllange(SelLevel0);
		CreateCube(SelLevel0);
		CreateMaskCube();
	}

	/// <summary>
	/// Deals tiles face down with one shuffle, then reshuffles up to 200 more times until
	/// CheckEnPairAmount finds a pair. At least one more shuffle always runs, so the first count is
	/// replaced; if every attempt finds none, 0 is stored. BusyTime 2.5 blocks input while the
	/// tiles turn up.
	/// </summary>
	private void RandomStartup1() {
		RandomStartup(true);

		PlayScript.enPairAmounmt = CheckEnPairAmount();

		{
			int i;
			int pairAmount = 0;
			for(i=0; i<200; i++) {
				RandomStartup(true);
				pairAmount = CheckEnPairAmount();
				if (pairAmount>0) break;
			}
			Debug.Log("CheckEnPairAmount : "+i);
			PlayScript.enPairAmounmt = pairAmount;
		}
		BusyTime = 2.5f;
	}

	/// <summary>
	/// Per-frame driver, in this order: effect pools, combo timer, RunStep machine, shuffle motion,
	/// hint timer, deferred pair count, removal and turn animations, BusyTime, then the reshuffle
	/// countdown.
	/// </summary>
	private void Update() {
		Update_ExtObject();
		Update_Ext1Object();
		if(CurrClickTime > 0f) {
			CurrClickTime -= Time.deltaTime;
			// ClearCurrClickCount refills CurrClickTime to the full window, so it is set back to 0
			// afterwards to stop the timer until the next match.
			if(CurrClickTime <= 0f) {
				ClearCurrClickCount();
				CurrClickTime = 0f;
				Debug.Log("Zero ....");
			}
		}

		if(RunTime >= 0f) {
			RunTime -= Time.deltaTime;
		}

		// Startup runs 1000 to 1002 and then idles in 1003; the end sequence starts when
		// SeledObject sets 10000 and ends idle at 10013.
		switch(RunStep){
		// Builds and deals the board, then waits 1 s here and another 1 s in 1001 before 1002.
		case 1000:
			if(RunTime > 0f) break;

			Start1();
			RandomStartup1();

			RunTime = 1f;
			RunStep++;
			break;
		case 1001:
			if(RunTime > 0f) break;
			RunTime = 1f;
			RunStep++;
			break;

		case 1002:
			if(RunTime > 0f) break;
			{
				// Switches on the placeholders made by CreateOneSpace.
				SetWallActive();
			}
			RunTime = 0.1f;
			RunStep++;
			break;

		// FinalFlag 1, then 10001 waits out the 1.5 s and sets 0.5 s, which 10002 doesn't wait
		// for.
		case 10000:
			PlayScript.FinalFlag = 1;
			ClearCurrClickCount();
			RunTime = 1.5f;
			RunStep++;
			Debug.Log("1000");
			break;
		case 10001:
			if(RunTime > 0f) break;
			RunTime = 0.5f;
			RunStep++;
			break;
		case 10002:
			PlayScript.FinalFlag = 2;
			RunTime = 0.1f;
			RunStep++;
			// Bonus ticks are the leftover time in tens: (DefAllRunTime - (CurrentRunTime +
			// DecProgressTime) + 5) / 10 with integer division. For example, 300 - (100 + 20) =
			// 180 gives 185/10 = 18 ticks. Thirty or more ticks also launch two star effects, and
			// zero or fewer skip to 10010.
			AddLastBonusMax = (int)(PlayScript.DefAllRunTime-(PlayScript.CurrentRunTime+PlayScript.DecProgressTime));
			AddLastBonusMax += 5;
			AddLastBonusMax = AddLastBonusMax/10;
			Debug.Log("AddLastBonusMax="+AddLastBonusMax);
			if(AddLastBonusMax >= 30) {
				CreateExt1(-1);
				CreateExt1(-2);
			}
			AddLastBonusCount = 0;
			if(AddLastBonusMax <= 0) {
				RunStep = 10010;
			}
			break;
		// Each tick pays 50 through AddExtScore (count 6, no popup) and uses up 10 units of the
		// leftover time. 10004 sets a 0.03 s gap and loops back, so 18 ticks pay 900.
		case 10003:
			if(RunTime > 0f) break;
			AddExtScore(3,12,6,0f,0.01f,false);
			PlayScript.DecProgressTime += 10;
			AddLastBonusCount++;
			if(AddLastBonusCount >= AddLastBonusMax) {
				RunStep = 10010;
			} else {
				RunTime = 0.1f;
				RunStep++;
			}
			break;
		case 10004:
			RunTime = 0.03f;
			RunStep = 10003;
			break;

		// FinalFlag 3 once the bonus is paid; 10011 then sends CreateExpFinal to the Scripts
		// object only when SelLevel0 is at or past the theme's last level index, DefMaxLevel-1.
		case 10010:
			if(RunTime > 0f) break;
			PlayScript.FinalFlag = 3;
			RunTime = 0.005f;
			RunStep++;
			break;
		case 10011:
			RunTime = 1.25f;
			RunStep++;
			if(SelLevel0 >= MenuScript.DefMaxLevel[SelThemes]-1) {
				ScriptsManager.SendMessage("CreateExpFinal","",SendMessageOptions.DontRequireReceiver);
			}
			break;
		case 10012:
			if(RunTime > 0f) break;
			Debug.Log("Make Final1 ");
			RunTime = 0.2f;
			RunStep++;
			break;
		}

		MoveRandom();

		if (ShowHintTime > 0) {
			ShowHintTime -= Time.deltaTime;
			if(ShowHintTime < 0) {
				Destroy(childCubeHint0);
				Destroy(childCubeHint1);
			}
		}

		// Deferred pair count after a removal. With no pair left, the selection is dropped and
		// RepTime 1.5 makes Update reshuffle, with input blocked for 2 s.
		if(StartCheckEnPairAmountTime > 0f) {
			StartCheckEnPairAmountTime -= Time.deltaTime;
			if(StartCheckEnPairAmountTime <= 0f) {
				int pairAmount = CheckEnPairAmount();
				PlayScript.enPairAmounmt = pairAmount;
				if(pairAmount == 0) {
					HideMaskCube0(0);
					HideMaskCube1(0);
					SeledCount = 0;
					RepTime = 1.5f;
					BusyTime = 2f;
				}
			}
		}

		// Tile animations by tile id. Removal type 2 lifts the tile toward RemovePos at 3 units/s
		// for 0.3 s. Type 1 then shrinks the scale by 0.005 per frame for 0.5 s, holding the last
		// scale once x or y would reach 0, and finally destroys the object.
		for(int i=0; i<400; i++)
		{
			if(childCubeObjRemoveTime[i] > 0) {
				if(childCubeObjRemoveType[i] ==2) {
					float step = 3f*Time.deltaTime;
					childCubeObject[i].transform.position = Vector3.MoveTowards(childCubeObject[i].transform.position,childCubeObjRemovePos[i],step);
				}
				if(childCubeObjRemoveType[i] == 1) {
					float step = 5*Time.deltaTime;
					Vector3 localScale = childCubeObject[i].transform.localScale;
					localScale.x -= 0.005f;
					localScale.y -= 0.005f;
					localScale.z -= 0.005f;
					if((localScale.x > 0)&&(localScale.y>0))
						childCubeObject[i].transform.localScale = localScale;
				}
				childCubeObjRemoveTime[i] -= Time.deltaTime;
				if(childCubeObjRemoveTime[i] <= 0f) {
					if(childCubeObjRemoveType[i] == 2) {
						childCubeObjRemovePos[i] += new Vector3(0f,0f,7f);
						childCubeObjRemoveTime[i] = 0.5f;
						childCubeObjRemoveType[i]-=1;
					} 
					else
					if(childCubeObjRemoveType[i] == 1) {
						Destroy(childCubeObject[i]);
						childCubeObjRemoveType[i]-=1;
					}
				}
			}
			// Face-up turn: the tile spins about -x at 450°/s while its x angle is above 270 or
			// below 91, then snaps to (270,180,0) and its timer goes to -1. Only the path where
			// the 0.5 s timer runs out sets PlayScript.ReadyRunFlag.
			if(childCubeObjRotateTime[i] > 0) {
				childCubeObjRotateTime[i] -= Time.deltaTime;
				if(childCubeObjRotateTime[i]<=0) {
					childCubeObject[i].transform.eulerAngles = new Vector3(270f,180f,0f);
					PlayScript.ReadyRunFlag = true;
				}
				else
				if((childCubeObject[i].transform.eulerAngles.x > 270)
					||(childCubeObject[i].transform.eulerAngles.x < 91)) {
					childCubeObject[i].transform.Rotate(-Vector3.right, Time.deltaTime * 450f, Space.World);
					AllObjRotateTime = 0.45f;
				} else {
					childCubeObjRotateTime[i] = -1;
					childCubeObject[i].transform.eulerAngles = new Vector3(270f,180f,0f);
				}
			}
		}

		if(AllObjRotateTime>0) {
			AllObjRotateTime -= Time.deltaTime;
			if(AllObjRotateTime <= 0) {
				AllObjRotateCount++;
			}
		}

		if(BusyTime>0) {
			BusyTime -= Time.deltaTime;
		}
		// Reshuffle: up to 100 shuffles, face up and gliding, until one leaves a pair. If none
		// does, PlayScript.enPairAmounmt keeps its previous value.
		if(RepTime > 0) {
			RepTime -= Time.deltaTime;
			if(RepTime<=0f) {
				for(int i=0; i<100; i++) {
					RandomStartup(false);
					int pairAmount = CheckEnPairAmount();
					Debug.Log("count : "+i+" "+pairAmount);
					if(pairAmount>0) {
						PlayScript.enPairAmounmt = pairAmount;
						break;
					}
				}
			}
		}
	}

	/// <summary>
	/// Popup life: step 0 waits its delay hidden, then shows it for 1 s as step 1. In step 1 it
	/// drifts toward NewPos at 0.5 units/s, loses 0.03 alpha per frame in its last 0.4 s, and is
	/// then destroyed and its slot freed.
	/// </summary>
	private void Update_ExtObject() {
		for(int i=0; i<50; i++) {
			if ( ExtObjectExist[i] == false )
				continue;
			if(ExtObjectTime[i]>0) {
				ExtObjectTime[i] -= Time.deltaTime;
				switch(ExtObjectStep[i]) {
				case 0:
					if(ExtObjectTime[i]<=0) {
						ExtObject[i].SetActive(true);
						ExtObjectStep[i]++;
						ExtObjectTime[i] = 1f;
					}
					break;
				case 1:
					float step = 0.5f*Time.deltaTime;
					ExtObject[i].transform.position = Vector3.MoveTowards(ExtObject[i].transform.position,ExtObjectNewPos[i],step);
					if(ExtObjectTime[i] < 0.4f) {
						Vector4 v = ExtObject[i].GetComponent<Renderer>().material.color;
						v.w -= 0.03f;
						ExtObject[i].GetComponent<Renderer>().material.color = v;
					}
					if(ExtObjectTime[i] <= 0f) {
						ExtObjectExist[i] = false;
						Destroy(ExtObject[i]);
					}
					break;
				}
			}
		}
	}

	/// <summary>
	/// Star life: step 0 flies toward NewPos at 2 units/s, spinning 450°/s about -z and growing
	/// slightly. When its 1.2 s run out or its x equals the target x, step 1 aims 1 unit further
	/// along z and fades 0.03 alpha per frame for 0.5 s, then destroys it and frees the slot.
	/// </summary>
	private void Update_Ext1Object() {
		for(int i=0; i<100; i++) {
			if ( Ext1ObjectExist[i] == false )
				continue;
			if(Ext1ObjectTime[i]>0) {
				Ext1ObjectTime[i] -= Time.deltaTime;
				switch(Ext1ObjectStep[i]) {
				case 0:
					float step = 2.0f*Time.deltaTime;
					Ext1Object[i].transform.position = Vector3.MoveTowards(Ext1Object[i].transform.position,Ext1ObjectNewPos[i],step);
					Ext1Object[i].transform.Rotate(-Vector3.forward, Time.deltaTime * 450f, Space.World);
					Vector3 vec3 = Ext1Object[i].transform.localScale;
					vec3 += new Vector3(0.0002f,0.0002f,0.0002f);
					Ext1Object[i].transform.localScale = vec3;
					Vector3 pos = Ext1Object[i].transform.position;
					if((Ext1ObjectTime[i] <= 0f)
					||(pos.x == Ext1ObjectNewPos[i].x)) {
						pos.z += 1;
						Ext1ObjectNewPos[i] = pos;
						Ext1ObjectStep[i]++;
						Ext1ObjectTime[i] = 0.5f;
					}
					break;
				case 1:
					step = 0.5f*Time.deltaTime;
					Ext1Object[i].transform.position = Vector3.MoveTowards(Ext1Object[i].transform.position,Ext1ObjectNewPos[i],step);
					Ext1Object[i].transform.Rotate(-Vector3.forward, Time.deltaTime * 450f, Space.World);
					Vector4 v = Ext1Object[i].GetComponent<Renderer>().material.color;
					v.w -= 0.03f;
					Ext1Object[i].GetComponent<Renderer>().material.color = v;
					if(Ext1ObjectTime[i] <= 0f) {
						Ext1ObjectExist[i] = false;
						Destroy(Ext1Object[i]);
					}
					break;
				}
			}
		}
	}

	/// <summary>
	/// Deals a fixed board size rather than a parsed one. It shuffles a copy of the first 34 codes
	/// and sets DefMaxX/DefMaxY from rel and RateHW. TabDefBuf then gets 6 copies of each code
	/// (204) for rel 0 or 8 copies (272) otherwise, followed by 1000 random swaps within
	/// CardDefAmount.
	/// </summary>
	private void SetLevel(int rel) {
		int i;
		int[] tempPage = new int[50];
		for(i=0; i<MaxCardStyle; i++){
			tempPage[i] = TabDefInit[i];
		}
		for(i=0; i<200; i++) {
			int r1 = Random.Range(0,MaxCardStyle);
			int r2 = Random.Range(0,MaxCardStyle);
			int r3 = tempPage[r1];
			tempPage[r1] = tempPage[r2];
			tempPage[r2] = r3;
		}

		int defX = 11;
		int defY = 12;
		if(RateHW>=0.63) {
			defY = 11;
			defX = 12;
		}
		int c = 0;
		switch(rel) {
		case 0:
			defX = 11;
			defY = 13;
			if(RateHW>=0.63) {
				defY = 11;
				defX = 12;
			}
			DefMaxX = defX;
			DefMaxY = defY;
			CardDefAmount = 204;
			for(i=0; i<MaxCardStyle; i++) {
				TabDefBuf[c++] = tempPage[i];
				TabDefBuf[c++] = tempPage[i];
				TabDefBuf[c++] = tempPage[i];
				TabDefBuf[c++] = tempPage[i];
				TabDefBuf[c++] = tempPage[i];
				TabDefBuf[c++] = tempPage[i];
			}
			break;
		default:
			defX = 12;
			defY = 13;
			if(RateHW>=0.63) {
				defY = 11;
				defX = 13;
			}
			DefMaxX = defX;
			DefMaxY = defY;
			CardDefAmount = 272;
			for(i=0; i<MaxCardStyle; i++) {
				TabDefBuf[c++] = tempPage[i];
				TabDefBuf[c++] = tempPage[i];
				TabDefBuf[c++] = tempPage[i];
				TabDefBuf[c++] = tempPage[i];
				TabDefBuf[c++] = tempPage[i];
				TabDefBuf[c++] = tempPage[i];
				TabDefBuf[c++] = tempPage[i];
				TabDefBuf[c++] = tempPage[i];
			}
			break;
		}

		PlayScript.CardAmount = CardDefAmount;
		for(i=0; i<1000; i++) {
			int r1 = Random.Range(0,CardDefAmount);
			int r2 = Random.Range(0,CardDefAmount);
			int r3 = TabDefBuf[r1];
			TabDefBuf[r1] = TabDefBuf[r2];
			TabDefBuf[r2] = r3;
		}
	}

	/// <summary>
	/// Deals types for CardDefAmount tiles. 200 random swaps reorder TabDefInit's first 34 codes in
	/// place. TabDefBuf then gets 4 copies of each (136) when CardDefAmount ≤ 136, 4+2 (204) when ≤
	/// 204, else 4+4 (272). Only the first CardDefAmount entries are shuffled and dealt. So 144
	/// tiles use all 136 four-copy entries plus the first 8 two-copy entries, giving the first four
	/// codes six copies each.
	/// </summary>
	private void SetLevelChanllange(int rel) {
		int i;
		int[] tempPage2 = new int[50];
		for(i=0; i<200; i++) {
			int r1 = Random.Range(0,MaxCardStyle);
			int r2 = Random.Range(0,MaxCardStyle);
			int r3 = TabDefInit[r1];
			TabDefInit[r1] = TabDefInit[r2];
			TabDefInit[r2] = r3;
		}
		for(i=0; i<MaxCardStyle; i++){
			tempPage2[i] = TabDefInit[i];
		}

		int c = 0;
		if(CardDefAmount<=MaxCardStyle*4){
			for(i=0; i<MaxCardStyle; i++) {
				TabDefBuf[c++] = tempPage2[i];
				TabDefBuf[c++] = tempPage2[i];
				TabDefBuf[c++] = tempPage2[i];
				TabDefBuf[c++] = tempPage2[i];
			}
		}
		else
		if(CardDefAmount<=MaxCardStyle*6){
			for(i=0; i<MaxCardStyle; i++) {
				TabDefBuf[c++] = tempPage2[i];
				TabDefBuf[c++] = tempPage2[i];
				TabDefBuf[c++] = tempPage2[i];
				TabDefBuf[c++] = tempPage2[i];
			}
			for(i=0; i<MaxCardStyle; i++) {
				TabDefBuf[c++] = tempPage2[i];
				TabDefBuf[c++] = tempPage2[i];
			}
		}
		else{
			for(i=0; i<MaxCardStyle; i++) {
				TabDefBuf[c++] = tempPage2[i];
				TabDefBuf[c++] = tempPage2[i];
				TabDefBuf[c++] = tempPage2[i];
				TabDefBuf[c++] = tempPage2[i];
			}
			for(i=0; i<MaxCardStyle; i++) {
				TabDefBuf[c++] = tempPage2[i];
				TabDefBuf[c++] = tempPage2[i];
				TabDefBuf[c++] = tempPage2[i];
				TabDefBuf[c++] = tempPage2[i];
			}
		}

		PlayScript.CardAmount = CardDefAmount;
		// Random.Range with int bounds excludes the upper bound, so swaps stay within entries 0 to
		// CardDefAmount-1.
		for(i=0; i<1000; i++) {
			int r1 = Random.Range(0,CardDefAmount);
			int r2 = Random.Range(0,CardDefAmount);
			int r3 = TabDefBuf[r1];
			TabDefBuf[r1] = TabDefBuf[r2];
			TabDefBuf[r2] = r3;
		}
	}

	/// <summary>
	/// Centres columns on x = 0. Even widths shift by half a step: with DefMaxX 12, column 0 is
	/// (0-6+0.5)×0.3 = -1.65 and column 11 is +1.65. With an odd width of 11, column 5 lands at 0.
	/// Negative columns, as CreateExt1 passes, land left of the board.
	/// </summary>
	private float CaleLocPointX(int rex) {
		if ((DefMaxX&1) == 0) {
			return (rex-DefMaxX/2+0.5f) * MasterStepX;
		}
		return (rex-DefMaxX/2) * MasterStepX;
	}
	/// <summary>
	/// Rows use DefMaxY/2 with integer division and no half step, then add ScrOffsetY. With DefMaxY
	/// 12 and offset 0.25, row 0 is -1.8+0.25 = -1.55 and row 11 is 1.5+0.25 = 1.75.
	/// </summary>
	private float CaleLocPointY(int rey) {
		float a = (rey-DefMaxY/2) * MasterStepY;
		return a + ScrOffsetY;
	}

	/// <summary>
	/// First makes an inactive placeholder for each interior cell coded 46, in rows and columns 1
	/// to size-2. It then makes one tile per dealt entry, cycling through the tile cells. When the
	/// level comes from a CopyLevelBuffer method, CardDefAmount equals ObjExistSpaceAmount, so each
	/// tile cell gets exactly one tile and page stays 0. With no tile cells, the division by
	/// ObjExistSpaceAmount throws DivideByZeroException.
	/// </summary>
	private void CreateCube(int rel) {
		int cc,ci,cb;
		int i=0;
		int c;
		int maxX = DefMaxX-1;
		int maxY = DefMaxY-1;
		int pageNum;
		int pageNum1;
		{
			for(ci=1; ci<maxY; ci++) {
				for(cc=1; cc<maxX; cc++) {
					c = DefchildLocateIdx[cc,ci];
					if(c==46) {
						CreateOneSpace(cc,ci,i);
						i++;
					}
				}
			}
		}
		{
			i = 0;
			for(i=0; i<CardDefAmount; i++) {
				cc = ObjExistLocX[i%ObjExistSpaceAmount];
				ci = ObjExistLocY[i%ObjExistSpaceAmount];

				CreateOneCube(cc,ci,rel,i,i/ObjExistSpaceAmount);

			}
			pageNum = i/ObjExistSpaceAmount;
			pageNum1 = pageNum+1;
			if(pageNum1 >= 4) {
				SendDebugMessage("Warning Z Level more than 3 "+pageNum1);
			}
		}
	}

	/// <summary>
	/// Spawns tile count+1 with its dealt type. Every tile spawns at one common point, the world
	/// position of cell (6,6) at height 0, and RandomStartup later puts it in place while the grid
	/// already records it at (rex,rey). The name MJ:count:column:row is what SeledObject parses
	/// back into a cell.
	/// </summary>
	private void CreateOneCube(int rex, int rey, int rel, int count, int page) {
		float a,b,c;
		Vector3 pos;
		Object loadedAsset = null; 
		int cNum;
		int pageNum;
		int j = DefMaxY/2;
		a = CaleLocPointY(rey);
		b = -0.188f*page;
		a = CaleLocPointY(6);
		b = 0;
		c = CaleLocPointX(6);

		int cardType = TabDefBuf[count];
		string cardName = "";
		int styleIdx;
		for(styleIdx=0; styleIdx<MaxCardStyle; styleIdx++){
			if(TabDefInit[styleIdx] == cardType) {
				cardName = TabDefName[styleIdx];
				break;
			}
		}

		pos = new Vector3(c,b,a);
		loadedAsset = Resources.Load("DimBox/"+cardName);
		quatAng.eulerAngles = new Vector3 (90, 180, 0);
		childCubeObject[count+1] = Instantiate(loadedAsset, pos, quatAng) as GameObject;
		childCubeObject[count+1].transform.parent = MjMastObject.transform;
		quatAng.eulerAngles = new Vector3 (0, 0, 0);
		childCubeObject[count+1].name = "MJ:"+(count)
			+":"+rex+":"+rey;
		childCubeObjOrgPos[rex,rey] = pos;
		childCubeObjIdx[rex,rey] =  count+1;
		childCubeObjType[rex,rey] = cardType;
	}

	/// <summary>
	/// Like CreateOneSpace, but also claims the grid cell. Id cc+5000 blocks path search and is
	/// skipped by CheckDeadPair, and the negative type keeps RandomStartup and MoveRandom from
	/// moving it.
	/// </summary>
	private void CreateOneWall(int rex, int rey, int cc) {
		float a,b,c;
		Vector3 pos;
		Object loadedAsset = null; 
		a = CaleLocPointX(rex);
		b = CaleLocPointY(rey);
		c = 0f;

		pos = new Vector3(a,c,b);
		loadedAsset = Resources.Load("MjBox/MjboxSpace");
		quatAng.eulerAngles = new Vector3 (90, 180, 0);
		childWallObj[childWallObjMax] = Instantiate(loadedAsset, pos, quatAng) as GameObject;
		childWallObj[childWallObjMax].transform.parent = MjMastObject.transform;
		quatAng.eulerAngles = new Vector3 (0, 0, 0);
		childWallObj[childWallObjMax].name = "WA:"+(cc)+":"+rex+":"+rey;
		childWallObj[childWallObjMax].SetActive(false);
		childWallObjMax ++ ;
		childCubeObjOrgPos[rex,rey] = pos;
		childCubeObjIdx[rex,rey] =  cc+5000;
		childCubeObjType[rex,rey] = -5000+cc;
	}

	/// <summary>
	/// Placeholder under a tile cell, 0.05 below the tile plane, inactive until SetWallActive; it
	/// writes nothing to the grid, so it doesn't block paths.
	/// </summary>
	private void CreateOneSpace(int rex, int rey, int cc) {
		float a,b,c;
		Vector3 pos;
		Object loadedAsset = null; 
		a = CaleLocPointY(rey);
		c = -0.05f;
		b = CaleLocPointX(rex);

		pos = new Vector3(b,c,a);
		loadedAsset = Resources.Load("MjBox/MjboxSpace");
		quatAng.eulerAngles = new Vector3 (90, 180, 0);
		childWallObj[childWallObjMax] = Instantiate(loadedAsset, pos, quatAng) as GameObject;
		childWallObj[childWallObjMax].transform.parent = MjMastObject.transform;
		quatAng.eulerAngles = new Vector3 (0, 0, 0);
		childWallObj[childWallObjMax].name = "WA:"+(cc)+":"+rex+":"+rey;
		childWallObj[childWallObjMax].SetActive(false);
		childWallObjMax ++;
	}

	private void SetWallActive() {
		int i;
		for(i=0; i<childWallObjMax; i++) {
			childWallObj[i].SetActive(true);
		}
	}

	/// <summary>
	/// Builds both selection highlights from one prefab, hidden, at cells (0,0) and (0,1) and
	/// height -MasterStepZ; ShowMaskCube0/1 later move them onto the chosen tile.
	/// </summary>
	private void CreateMaskCube() {
		float a,b;
		Vector3 pos;
		Object loadedAsset = null; 
		b = CaleLocPointX(0);
		a = CaleLocPointY(0);
		float c = -MasterStepZ;
		pos = new Vector3(b,c,a);
		loadedAsset = Resources.Load("MjBox/MjboxMask");
		quatAng.eulerAngles = new Vector3 (-90, 180, 0);
		childCubeMask0 = Instantiate(loadedAsset, pos, quatAng) as GameObject;
		quatAng.eulerAngles = new Vector3 (0, 0, 0);
		childCubeMask0.name = "MJMask0";
		childCubeMask0.SetActive(false);

		b = CaleLocPointX(0);
		a = CaleLocPointY(1);
		pos = new Vector3(b,c,a);
		quatAng.eulerAngles = new Vector3 (-90, 180, 0);
		childCubeMask1 = Instantiate(loadedAsset, pos, quatAng) as GameObject;
		quatAng.eulerAngles = new Vector3 (0, 0, 0);
		childCubeMask1.name = "MJMask1";
		childCubeMask1.SetActive(false);
	}

	private void ShowMaskCube0 (Vector3 pos) {
		childCubeMask0.transform.position = pos;
		childCubeMask0.SetActive(true);
	}
	private void ShowMaskCube1 (Vector3 pos) {
		childCubeMask1.transform.position = pos;
		childCubeMask1.SetActive(true);
	}

	private void HideMaskCube0(int rei) {
		childCubeMask0.SetActive(false);
	}
	private void HideMaskCube1(int rei) {
		childCubeMask1.SetActive(false);
	}

	/// <summary>
	/// Permutes tiles among occupied cells. It gathers the id and type of each cell with both above
	/// 0 in row-major order, makes 500 random swaps across the four parallel lists, and writes them
	/// back in the same cell order, so the set of occupied cells doesn't change. Each tile then
	/// gets its cell's world position as target, its current position and distance for MoveRandom,
	/// and a name with its new cell. With flag true tiles snap there face down (x 90); with false
	/// they glide there face up (x -90).
	/// </summary>
	private void RandomStartup(bool flag) {
		int []pairX = new int[1000];
		int []pairY = new int[1000];
		int []pairIdx = new int[1000];
		int []pairType = new int[1000];
		int i;

		{
			int cc = 0;
			for(int y=0; y<DefMaxY; y++) {
				for(int x=0; x<DefMaxX; x++) {
					if(childCubeObjIdx[x,y] <= 0) continue;
					if(childCubeObjType[x,y] <=0) continue;
					pairX[cc] = x;
					pairY[cc] = y;
					pairIdx[cc] = childCubeObjIdx[x,y];
					pairType[cc] = childCubeObjType[x,y];
					cc++;
				}
			}
			for(i=0; i<500; i++) {
				int r1 = Random.Range(0,cc);
				int r2 = Random.Range(0,cc);
				int r3 = pairX[r1];
				pairX[r1] = pairX[r2];
				pairX[r2] = r3;
				r3 = pairY[r1];
				pairY[r1] = pairY[r2];
				pairY[r2] = r3;
				r3 = pairIdx[r1];
				pairIdx[r1] = pairIdx[r2];
				pairIdx[r2] = r3;
				r3 = pairType[r1];
				pairType[r1] = pairType[r2];
				pairType[r2] = r3;
			}
			cc = 0;
			for(int y=0; y<DefMaxY; y++) {
				for(int x=0; x<DefMaxX; x++) {
					if(childCubeObjIdx[x, y]<=0) continue;
					if(childCubeObjType[x,y]<=0) continue;
					childCubeObjIdx[x,y] = pairIdx[cc];
					childCubeObjType[x,y] = pairType[cc];
					cc++;
				}
			}

			cc = 0;
			for(int y=0; y<DefMaxY; y++) {
				float posZ = CaleLocPointY(y);
				float posY = 0;
				for(int x=0; x<DefMaxX; x++) {
					float posX = CaleLocPointX(x);
					if(childCubeObjIdx[x,y] <= 0) continue;
					if(childCubeObjType[x,y] <= 0) continue;
					childCubeObjNewPos[x,y] = new Vector3(posX, posY, posZ);
					cc = childCubeObjIdx[x,y];
					childCubeObjOrgPos[x,y] = childCubeObject[cc].transform.position;
					childCubeObjDistance[x,y] = Vector3.Distance(childCubeObjOrgPos[x,y],childCubeObjNewPos[x,y]);
					childCubeObject[cc].name = "MJ:"+(cc)
						+":"+x+":"+y;
					if(flag) {
						childCubeObject[cc].transform.eulerAngles = new Vector3(90,180,0);
						childCubeObject[cc].transform.position = childCubeObjNewPos[x,y];
					}
					else {
						childCubeObject[cc].transform.eulerAngles = new Vector3(-90,180,0);
					}
				}
			}
		}
		// The face-up turn is scheduled when MoveTime runs out, so a startup deal turns after 2.2
		// s.
		MoveSpeed = 3f;
		MoveTime = 1f;
		if(flag) MoveTime = 2.2f;
	}

	/// <summary>
	/// Each frame moves every tile toward its target by MoveSpeed × distance × deltaTime, so at
	/// speed 3 each tile covers its own distance in about 1/3 s, whatever its length. On the frame
	/// MoveTime reaches 0, each tile gets a 0.5 s turn timer, but only while AllObjRotateCount is
	/// still 0.
	/// </summary>
	private void MoveRandom() {
		if(MoveTime<=0) return;
		MoveTime -= Time.deltaTime;
		int cc=0;
		for(int y=0; y<DefMaxY; y++) {
			for(int x=0; x<DefMaxX; x++) {
				cc = childCubeObjIdx[x,y];
				if(cc<=0) continue;
				if(childCubeObjType[x,y]<0) continue;
				float step = MoveSpeed * childCubeObjDistance[x,y] * Time.deltaTime;

				childCubeObject[cc].transform.position = Vector3.MoveTowards(childCubeObject[cc].transform.position,
					childCubeObjNewPos[x,y], step);

				childCubeObjOrgPos[x,y] = childCubeObjNewPos[x,y];
				if(MoveTime<=0) {
					childCubeObjOrgPos[x,y] = childCubeObjNewPos[x,y];
					if(AllObjRotateCount == 0){
						childCubeObjRotateTime[cc] = 0.5f;
					}
				}
			}
		}
	}

	/// <summary>
	/// Moves the tile at p0 into the empty cell p1. It copies the id and type, marks p0 empty with
	/// -1, renames the object for its new cell, and snaps it to p1's world position; p0's type is
	/// left as it was.
	/// </summary>
	private void MoveDeadPair(int p0x, int p0y, int p1x, int p1y) {
		childCubeObjIdx[p1x,p1y] = childCubeObjIdx[p0x,p0y];
		childCubeObjType[p1x,p1y] = childCubeObjType[p0x,p0y];
		childCubeObjIdx[p0x,p0y] = -1;
		int cc = childCubeObjIdx[p1x,p1y];
		if(cc > 0) {
			childCubeObject[cc].name = "MJ:"+(cc)
				+":"+p1x+":"+p1y;
			float a = CaleLocPointX(p1x);
			float b = CaleLocPointY(p1y);
			Vector3 pos = new Vector3 (a,0,b);
			childCubeObject[cc].transform.position = pos;
		}
	}

	/// <summary>
	/// Acts only when exactly two cards are left. It counts ids from 1 to 4999 in rows and columns
	/// from 1, and returns false unless just one is found. That tile then moves to the first empty
	/// neighbour in the order left, right, down, up, within columns 1 to DefMaxX-2 and rows 1 to
	/// DefMaxY-2. A true result makes SeledObject return before its end-of-board and pair-count
	/// steps.
	/// </summary>
	private bool CheckDeadPair() {
		int i;
		int cc;
		int count = 0;
		int p0x=0;
		int p0y=0;
		int p1x;
		int p1y;

		if(PlayScript.CardAmount != 2) return false;
		Debug.Log("CheckDeadPair  ");

		p0x = 0;
		p0y = 0;
		for(i=1; i<DefMaxY; i++) {
			for(cc=1; cc<DefMaxX; cc++) {
				if(childCubeObjIdx[cc,i] <= 0) continue;
				if(childCubeObjIdx[cc,i]>=5000) continue;
				count ++;
				if(count == 1) {
					p0x = cc;
					p0y = i;
				}
			}
		}

		Debug.Log("CheckDeadPair1  "+p0x+" "+p0y+" "+count);

		if(count != 1) return false;

		Debug.Log("CheckDeadPair2 Count =1");
		p1x = p0x-1;
		p1y = p0y;
		if(p1x>=1) {
			if(childCubeObjIdx[p1x,p1y]<=0) {
				Debug.Log("C Left "+childCubeObjIdx[p0x,p0y]+" "
					+childCubeObjType[p0x,p0y]);
				Debug.Log("C Left "+childCubeObjIdx[p1x,p1y]+" "
					+childCubeObjType[p1x,p1y]);
				MoveDeadPair(p0x,p0y,p1x,p1y);
				return true;
			}
		}

		p1x = p0x+1;
		p1y = p0y;
		if(p1x < DefMaxX-1) {
			if(childCubeObjIdx[p1x,p1y]<=0) {
				Debug.Log("C Right "+childCubeObjIdx[p0x,p0y]+" "
					+childCubeObjType[p0x,p0y]);
				Debug.Log("C Right "+childCubeObjIdx[p1x,p1y]+" "
					+childCubeObjType[p1x,p1y]);
				MoveDeadPair(p0x,p0y,p1x,p1y);
				return true;
			}
		}

		p1x = p0x;
		p1y = p0y-1;
		if(p1y>=1) {
			if(childCubeObjIdx[p1x,p1y]<=0) {
				Debug.Log("C Down "+childCubeObjIdx[p0x,p0y]+" "
					+childCubeObjType[p0x,p0y]);
				Debug.Log("C Down "+childCubeObjIdx[p1x,p1y]+" "
					+childCubeObjType[p1x,p1y]);
				MoveDeadPair(p0x,p0y,p1x,p1y);
				return true;
			}
		}

		p1x = p0x;
		p1y = p0y+1;
		if(p1y < DefMaxY-1) {
			if(childCubeObjIdx[p1x,p1y]<=0) {
				Debug.Log("C Up "+childCubeObjIdx[p0x,p0y]+" "
					+childCubeObjType[p0x,p0y]);
				Debug.Log("C Up "+childCubeObjIdx[p1x,p1y]+" "
					+childCubeObjType[p1x,p1y]);
				MoveDeadPair(p0x,p0y,p1x,p1y);
				return true;
			}
		}


		return false;
	}

	/// <summary>
	/// Spawns a star in the first free slot of 100, at column rex and row 13, aimed at x = 0 on the
	/// same line. With every slot busy, i is 100 and the array write throws
	/// IndexOutOfRangeException.
	/// </summary>
	private void CreateExt1(int rex) {
		float a,b,c;
		Vector3 pos;
		Object loadedAsset = null; 
		int i;
		a = CaleLocPointY(13);
		c = 0f;
		b = CaleLocPointX(rex);
		for(i=0; i<100; i++) {
			if(!Ext1ObjectExist[i]) break;
		}
		pos = new Vector3(b,c,a);
		loadedAsset = Resources.Load("Playing/top_star");
		Debug.Log("Ext1ObjectExist="+i);
		quatAng.eulerAngles = new Vector3 (90, 0, 0);
		Ext1Object[i] = Instantiate(loadedAsset, pos, quatAng) as GameObject;
		quatAng.eulerAngles = new Vector3 (0, 0, 0);
		Debug.Log("Ext1ObjectExist="+i+" "+Ext1Object[i]);
		Ext1ObjectExist[i] = true;
		Ext1ObjectTime[i] = 1.2f;
		Ext1ObjectStep[i] = 0;
		pos.x = 0f;
		Ext1ObjectNewPos[i] = pos;
	}

	/// <summary>
	/// Ignored while no pair is known, while busy, or while a hint shows. Otherwise it marks the
	/// first pair from the last CheckEnPairAmount for 1.5 s, locks input for 0.35 s, resets the
	/// combo, and costs 10 units of time.
	/// </summary>
	private void SetHint(int rei) {
		if(PlayScript.enPairAmounmt == 0) return;
		if(BusyTime>0) return;
		if(ShowHintTime>0) return;

		float a = CaleLocPointX(enPairHitX1);
		float b = -0.0f;
		float c = CaleLocPointY(enPairHitY1);
		Vector3 pos1;
		Vector3 pos2;
		pos1 = new Vector3(a,b,c);

		a = CaleLocPointX(enPairHitX2);
		c = CaleLocPointY(enPairHitY2);
		pos2 = new Vector3(a,b,c);

		CreateHint(pos1,pos2);

		ShowHintTime = 1.5f;
		{
			BusyTime = 0.35f;
			ClearCurrClickCount();
		}
		PlayScript.DecProgressTime += 10;
		if(MenuScript.HintCount>0)
			MenuScript.HintCount--;
	}
	/// <summary>
	/// Drops the selection and hint, resets the combo, and costs 10 units of time. The reshuffle
	/// itself happens in Update when RepTime runs out 0.5 s later, and BusyTime 1.9 keeps input off
	/// until after it.
	/// </summary>
	private void SetReshuffle(int rei) {
		if(BusyTime>0) return;
		HideMaskCube0(0);
		HideMaskCube1(0);
		SeledCount = 0;
		RepTime = 0.5f;
		BusyTime = 1.9f;
		if(childCubeHint0 != null) {
			Destroy(childCubeHint0);
		}
		if(childCubeHint1 != null) {
			Destroy(childCubeHint1);
		}
		{
			ClearCurrClickCount();
		}
		PlayScript.DecProgressTime += 10;
		if(MenuScript.ReshuffleCount>0)
			MenuScript.ReshuffleCount--;
	}

	/// <summary>
	/// Handles a tap on the tile named str. Face-down tiles (x angle 80 to 100) and cells at or
	/// past row DefMaxY are ignored, and tapping the selected tile again does nothing. On a second
	/// tap, both tiles are removed if their types match and CaleMatch finds a path. Otherwise the
	/// tap costs 5 units of time, resets the combo, and makes the new tile the only selection.
	/// </summary>
	private void SeledObject (string str) {
		if(BusyTime>0) return;
		if(RepTime>0) return;
		// A tap cuts a showing hint to 0.05 s so it clears a few frames later.
		if(ShowHintTime>0.1) ShowHintTime = 0.05f;

		bool flag;

		GameObject go = GameObject.Find(str);
		Vector3 vec = go.transform.position;
		Vector3 eulerAngles = go.transform.eulerAngles;
		if((eulerAngles.x >= 80)&&(eulerAngles.x <= 100)) {
			Debug.Log("Seled Obj is back "+str+" "+eulerAngles);
			return;
		}

		GetTouchedIndexXY(str);

		if(TouchLocYR >= DefMaxY)
			return;

		flag = false;
		if(SeledCount == 1) {
			if(SeledName0 == str) {
				return;
			}

			TouchLocX1 = TouchLocXR;
			TouchLocY1 = TouchLocYR;

			if(childCubeObjType[TouchLocX0,TouchLocY0]
				!=childCubeObjType[TouchLocX1,TouchLocY1]) {
				flag = true;
				PlayScript.DecProgressTime += 5;
				ClearCurrClickCount();
				CurrClickTime = 0f;
				Debug.Log("PlayScript.DecProgressTime1 "+PlayScript.DecProgressTime);
			}
			else {
				SeledPos1 = vec;
				SeledName1 = str;
				SeledCount ++;

				// Arguments are the second cell first, each as (row, column).
				int cc = CaleMatch(TouchLocY1,TouchLocX1,TouchLocY0,TouchLocX0);

				if(cc > 0) {
					PlayScript.CurrentScore += 10;

					// Combo: a match inside the window raises CurrClickCount, and ii = count - 2
					// is the star count shown. At ii 4 one star flies, and at ii 8 two.
					// AddExtScore pays 50 with a popup for ii 4 to 7 and 100 above 7.
					if(CurrClickTime>0) {
						CurrClickCount++;
						int ii = CurrClickCount-2;
						PlayScript.ShowStarCount = ii;
						Debug.Log("PlayScript.CurrClickCount="+CurrClickCount);
						if(ii == 4)
							CreateExt1(-2);
						if(ii == 8){
							CreateExt1(-2);
							CreateExt1(-3);
						}
						AddExtScore(2,12,ii,0f,0.4f,true);
					}
					// DrawLine has to run before any further CaleMatch call, which would overwrite
					// TrackPos and TrackPosCount; CheckEnPairAmount only runs later, from Update.
					CurrClickTime = CurrClickDefTime;
					DrawLine();
					PlayScript.CardAmount-=2;
					CreateExp(SeledPos0);
					CreateExp1(SeledPos1);
					// Both tiles start the two-stage removal animation. Their cells are set to -1
					// at once, so new paths can cross them while they are still animating.
					cc = childCubeObjIdx[TouchLocX0,TouchLocY0];
					childCubeObjRemovePos[cc] = childCubeObject[cc].transform.position;
					childCubeObjRemovePos[cc] += new Vector3(0,1f,0);
					childCubeObject[cc].name = "D1:"+(cc)
						+":"+TouchLocX0+":"+TouchLocY0;
					childCubeObjRemoveTime[cc] = 0.3f;
					childCubeObjRemoveType[cc]=2;
					cc = childCubeObjIdx[TouchLocX1,TouchLocY1];
					childCubeObjRemovePos[cc] = childCubeObject[cc].transform.position;
					childCubeObjRemovePos[cc] += new Vector3(0,1f,0);
					childCubeObjRemoveTime[cc] = 0.3f;
					childCubeObjRemoveType[cc]=2;
					childCubeObject[cc].name = "D2:"+(cc)
						+":"+TouchLocX1+":"+TouchLocY1;
					childCubeObjIdx[TouchLocX0,TouchLocY0] = -1;
					childCubeObjIdx[TouchLocX1,TouchLocY1] = -1;
					HideMaskCube0(0);
					HideMaskCube1(0);
					SeledCount = 0;
					BusyTime = 0.1f;

					// True means the last tile was moved next to an empty cell, and the checks
					// below are skipped.
					if(CheckDeadPair()) return;

					// With cards left, the pair count is deferred to Update by 0.01 s.
					if(PlayScript.CardAmount==0){
						PlayScript.enPairAmounmt = 0;
						RunStep = 10000;
					}
					else
						StartCheckEnPairAmountTime = 0.01f;
					return;
				} else {
					PlayScript.DecProgressTime += 5;
					ClearCurrClickCount();
					CurrClickTime = 0f;
					Debug.Log("PlayScript.DecProgressTime2 "+PlayScript.DecProgressTime);
					flag = true;
				}
			}
		}

		// A first tap, or a failed second tap, makes this tile the first selection and moves
		// highlight 0 onto it.
		if(SeledCount == 0) flag = true;
		if(flag) {
			TouchLocX0 = TouchLocXR;
			TouchLocY0 = TouchLocYR;
			SeledName0 = str;
			SeledPos0 = vec;
			ShowMaskCube0(vec);
			HideMaskCube1(0);
			SeledCount = 1;
			return;
		}
	}

	/// <summary>
	/// Ends the combo: the count and the shown star count go back to 0. It also refills
	/// CurrClickTime, so a match right after a clear already counts as a combo step unless the
	/// caller sets the timer to 0.
	/// </summary>
	private void ClearCurrClickCount () {
		CurrClickTime = CurrClickDefTime;
		CurrClickCount = 0;
		PlayScript.ShowStarCount = CurrClickCount;
	}

	/// <summary>
	/// Keeps one sparkle per slot: the previous one is destroyed before a new one appears half a
	/// height step above pos. CreateExp1 does the same for the second tile.
	/// </summary>
	private void CreateExp(Vector3 pos) {
		pos.y += MasterStepZ*0.5f;
		if(SeledExp!=null)	Object.Destroy(SeledExp);
		Object loadedAsset = Resources.Load("Playing/Particle/glitter_small21");
		SeledExp = Instantiate(loadedAsset, pos, quatAng) as GameObject;
	}
	private void CreateExp1(Vector3 pos) {
		pos.y += MasterStepZ*0.5f;
		if(SeledExp1!=null)	Object.Destroy(SeledExp1);
		Object loadedAsset = Resources.Load("Playing/Particle/glitter_small21");
		SeledExp1 = Instantiate(loadedAsset, pos, quatAng) as GameObject;
	}

	/// <summary>
	/// Replaces any earlier hint particles and also keeps both in childCubeHint0/1, which Update
	/// and SetReshuffle destroy.
	/// </summary>
	private void CreateHint(Vector3 pos0, Vector3 pos1) {
		Object loadedAsset0 = Resources.Load("Playing/Particle/glitter_small21_hint");
		pos0.y += MasterStepZ*0.5f;
		pos1.y += MasterStepZ*0.5f;

		if(HintExpObj!=null)	Object.Destroy(HintExpObj);
		if(HintExpObj1!=null)	Object.Destroy(HintExpObj1);

		childCubeHint0 = HintExpObj = Instantiate(loadedAsset0, pos0, quatAng) as GameObject;
		childCubeHint1 = HintExpObj1 = Instantiate(loadedAsset0, pos1, quatAng) as GameObject;
	}

	/// <summary>
	/// Plays a shockwave at placeholder res and hides the placeholder; the shockwave is kept in
	/// SeledExpWall at the same index.
	/// </summary>
	private void CreateExpWall(int res) {
		Vector3 pos;
		Object loadedAsset = Resources.Load("Playing/Particle/MyShockwaveSmall");
		pos = childWallObj[res].transform.position;
		pos.y += MasterStepZ*0.5f;
		SeledExpWall[res] = Instantiate(loadedAsset, pos, quatAng) as GameObject;
		childWallObj[res].SetActive(false);
	}

	/// <summary>
	/// Sparkle at a fixed point near the board centre, 1 unit up.
	/// </summary>
	private void CreateExpFinal(string str) {
		Vector3 pos = new Vector3(0, 1f,-0.2f);
		Object loadedAsset = Resources.Load("Playing/Particle/glitter_21");
		SeledExpFinal = Instantiate(loadedAsset, pos, quatAng) as GameObject;
	}

	/// <summary>
	/// Reads the column and row out of a name shaped PREFIX:id:column:row, converting each digit as
	/// its character code minus 48. The id field takes up to three digits and isn't stored; the
	/// column and row take up to two each. For example, MJ:57:3:10 gives column 3 and row 10.
	/// </summary>
	private void GetTouchedIndexXY(string str) {
		string str2;
		int ci,i,cc;
		int pos0 = str.IndexOf(':',0);
		int pos1 = str.IndexOf(':',pos0+1);
		int pos2 = str.IndexOf(':',pos1+1);
		str2 = str.Substring(pos0+1);
		i = str2[0]-48;
		if((str2[1]>=48)&&(str2[1]<58))
			i = i*10+(str2[1]-48);
		if((str2[2]>=48)&&(str2[2]<58))
			i = i*10+(str2[2]-48);
		str2 = str.Substring(pos1+1);
		ci = str2[0]-48;
		if((str2[1]>=48)&&(str2[1]<58))
			ci = ci*10+(str2[1]-48);
		str2 = str.Substring(pos2+1);
		cc = str2[0]-48;
		if((str2.Length>1)&&(str2[1]>='0')&&(str2[1]<='9')) {
			cc = cc*10+(str2[1]-48);
		}

		TouchLocXR = ci;
		TouchLocYR = cc;
	}

	/// <summary>
	/// Pays a bonus for a count: below 4 nothing, 4 to 7 pays 50, above 7 pays 100. The score is
	/// added before the flag check, so flag false pays without a popup. With flag true, an inc_50
	/// or inc_100 popup appears at (rex, rey), 1.2 up and 0.2 further along z. It stays hidden for
	/// retime seconds, then heads toward a point 5 units further along z.
	/// </summary>
	private void AddExtScore(int rex, int rey, int count, float ret, float retime, bool flag) {
		float a,b,c;
		Vector3 pos;
		Object loadedAsset = null; 

		if(count < 2) {
			return;
		}
		a = CaleLocPointY(rey);
		c = 1.2f;
		b = CaleLocPointX(rex);
		int cc = TabDefBuf[count];
		a += 0.2f;

		string str2 = string.Empty;
		int cx;
		int i=0;
		if(count > 7) {
			str2 = "inc_100";
			i = 100;
		} else if(count >= 4) {
			str2 = "inc_50";
			i = 50;
		} else {
			return;
		}
		for(cx=0; cx<50; cx++) {
			if(!ExtObjectExist[cx]) break;
		}
		PlayScript.CurrentScore += i;
		if(!flag) return;

		pos = new Vector3(b,c,a);
		loadedAsset = Resources.Load("Playing/"+str2);
		quatAng.eulerAngles = new Vector3 (90, 0, 0);
		ExtObject[cx] = Instantiate(loadedAsset, pos, quatAng) as GameObject;
		quatAng.eulerAngles = new Vector3 (0, 0, 0);
		ExtObjectExist[cx] = true;
		ExtObjectStep[cx] = 0;
		ExtObjectTime[cx] = retime;
		pos.x = b;
		pos.z = a+5f;
		ExtObjectNewPos[cx] = pos;
		ExtObject[cx].SetActive(false);
	}

	private void CreateCurrClickFrameObject() {
	}

	/// <summary>
	/// Sends the four points of the joining line to the Scripts object. With no corners
	/// (TrackPosCount 0) each end is sent twice; otherwise the line runs first tile, corner 0,
	/// corner 1, second tile. StartLine is then sent with 0.35.
	/// </summary>
	private void DrawLine() {
		if(TrackPosCount==0) {
			ScriptsManager.SendMessage("SetLine0",SeledPos0,SendMessageOptions.DontRequireReceiver);
			ScriptsManager.SendMessage("SetLine1",SeledPos0,SendMessageOptions.DontRequireReceiver);
			ScriptsManager.SendMessage("SetLine2",SeledPos1,SendMessageOptions.DontRequireReceiver);
			ScriptsManager.SendMessage("SetLine3",SeledPos1,SendMessageOptions.DontRequireReceiver);
		}
		else {
			ScriptsManager.SendMessage("SetLine0",SeledPos0,SendMessageOptions.DontRequireReceiver);
			ScriptsManager.SendMessage("SetLine1",TrackPos0,SendMessageOptions.DontRequireReceiver);
			ScriptsManager.SendMessage("SetLine2",TrackPos1,SendMessageOptions.DontRequireReceiver);
			ScriptsManager.SendMessage("SetLine3",SeledPos1,SendMessageOptions.DontRequireReceiver);
		}
		ScriptsManager.SendMessage("StartLine",0.35f,SendMessageOptions.DontRequireReceiver);
	}

	/// <summary>
	/// Stores a found path's corners at height 0: TrackPos0 is the cell (x1,y1) on the first tile's
	/// ray, and TrackPos1 is the cell (x2,y2) on the second tile's ray.
	/// </summary>
	private void CaleTrackPoint(int y2, int x2, int y1, int x1) {
		TrackPosCount = 2;

		float a,b,c;
		Vector3 pos;
		a = CaleLocPointX(x1);
		b = CaleLocPointY(y1);
		c = 0f;
		pos = new Vector3(a,c,b);
		TrackPos0 = pos;

		a = CaleLocPointX(x2);
		b = CaleLocPointY(y2);
		pos = new Vector3(a,c,b);
		TrackPos1 = pos;
	}

	/// <summary>
	/// Flag 1 clears every mark. Flag 2 keeps only the low four bits, the first-tile ray marks 1 to
	/// 4. Flag 3 keeps the low eight bits, clearing only the segment marks 0x100 to 0x400.
	/// </summary>
	private void ClearLocChkTab(int flag) {
		for(int i=0; i<20; i++) {
			for(int j=0; j<20; j++) {
				if(flag == 1)	LocChkTab[i,j] = 0;
				if(flag == 2)	LocChkTab[i,j] &= 0x0f;
				if(flag == 3)	LocChkTab[i,j] &= 0xff;
			}
		}
	}

	/// <summary>
	/// Tests column x1 between rows y1 and y2, both ends included, and succeeds only if every cell
	/// has an id of 0 or less; on success it records the corners. Callers pass x2 equal to x1.
	/// </summary>
	private bool CheckSamedLineX(int y2, int x2, int y1, int x1) {
		ClearLocChkTab(3);

		int i;
		bool flag;
		if(y1<y2) {
			flag = true;
			for(i=y1; i<=y2; i++) {
				LocChkTab[x1,i] |= 0x100;
				if(childCubeObjIdx[x1,i]>0) {
					flag = false;
					break;
				}
			}

		} else {
			flag = true;
			for(i=y2; i<=y1; i++) {
				LocChkTab[x1,i] |= 0x200;
				if(childCubeObjIdx[x1,i]>0) {
					flag = false;
					break;
				}
			}
		}
		if(flag) CaleTrackPoint(y2, x2, y1, x1);
		return flag;
	}

	/// <summary>
	/// Same test along row y1 between columns x1 and x2; callers pass y2 equal to y1.
	/// </summary>
	private bool CheckSamedLineY(int y2, int x2, int y1, int x1) {
		ClearLocChkTab(3);

		int i;
		bool flag;
		if(x1<x2) {
			flag = true;
			for(i=x1; i<=x2; i++) {
				LocChkTab[i,y1] |= 0x300;
				if(childCubeObjIdx[i,y1]>0) {
					flag = false;
					break;
				}
			}

		} else {
			flag = true;
			for(i=x2; i<=x1; i++) {
				LocChkTab[i,y1] |= 0x400;
				if(childCubeObjIdx[i,y1]>0) {
					flag = false;
					break;
				}
			}
		}
		if(flag) CaleTrackPoint(y2, x2, y1, x1);
		return flag;
	}

	/// <summary>
	/// Given an empty cell (x1,y1) on the first tile's ray, casts rays from the second tile through
	/// empty cells in the order +x, -x, +y, -y. Where a horizontal ray reaches column x1, the
	/// column between the two rays is tested; where a vertical ray reaches row y1, that row is
	/// tested. A pass means a path of up to three straight segments. Rays run from 0 to DefMaxX or
	/// DefMaxY inclusive, so paths may pass outside the tiles.
	/// </summary>
	private bool CheckCard2Line(int sel2Y, int sel2X, int y1, int x1) {
		bool flag;
		ClearLocChkTab(2);

		int i;
		for(i=sel2X+1; i<=DefMaxX; i++) {
			if(childCubeObjIdx[i,sel2Y]>0) {
				break;
			}
			LocChkTab[i,sel2Y] |= 0x10;
			if(i != x1) continue;
				flag = CheckSamedLineX(sel2Y,i,y1,x1);
				if(flag) return flag;
		}
		ClearLocChkTab(2);
		for(i=sel2X-1; i>=0; i--) {
			if(childCubeObjIdx[i,sel2Y] >0) {
				break;
			}
			LocChkTab[i,sel2Y] |= 0x20;
			if(i != x1) continue;
				flag = CheckSamedLineX(sel2Y,i,y1,x1);
				if(flag) return flag;
		}
		ClearLocChkTab(2);
		for(i=sel2Y+1; i<=DefMaxY; i++) {
			if(childCubeObjIdx[sel2X,i] >0) {
				break;
			}
			LocChkTab[sel2X,i] |= 0x30;
			if(i != y1) continue;
				flag = CheckSamedLineY(i,sel2X,y1,x1);
				if(flag) return flag;
		}
		ClearLocChkTab(2);
		for(i=sel2Y-1; i>=0; i--) {
			if(childCubeObjIdx[sel2X,i] >0) {
				break;
			}
			LocChkTab[sel2X,i] |= 0x40;
			if(i != y1) continue;
				flag = CheckSamedLineY(i,sel2X,y1,x1);
				if(flag) return flag;
		}
		return false;
	}

	/// <summary>
	/// Returns 2 for side-by-side cells, 1 for any other path with at most two turns, and 0 for
	/// none. It casts rays from the first tile in the order +x, -x, +y, -y, and each empty cell
	/// passed is tried as a first corner. Example: tiles at (2,3) and (4,3) with (3,3) empty. The
	/// first ray's cell (3,3) passes in CheckCard2Line, so 1 is returned with both corners at
	/// (3,3).
	/// </summary>
	private int CaleMatch(int sel2Y, int sel2X, int sel1Y, int sel1X) {
		int i;
		bool flag;
		int distance = Mathf.Abs(sel2Y-sel1Y);
		distance += Mathf.Abs(sel2X-sel1X);

		TrackPosCount = 0;

		if(distance==1) return 2;

		ClearLocChkTab(1);

		for(i=sel1X+1; i<=DefMaxX; i++) {
			if(i==sel2X && sel1Y==sel2Y) return 1;
			if(childCubeObjIdx[i,sel1Y]>0) break;
			LocChkTab[i,sel1Y] = 1;
			flag = CheckCard2Line(sel2Y,sel2X,sel1Y,i);
			if(flag) return 1;
		}
		ClearLocChkTab(1);
		for(i=sel1X-1; i>=0; i--) {
			if(i==sel2X && sel1Y==sel2Y) return 1;
			if(childCubeObjIdx[i,sel1Y] >0) break;
			LocChkTab[i,sel1Y] = 2;
			flag = CheckCard2Line(sel2Y,sel2X,sel1Y,i);
			if(flag) return 1;
		}
		ClearLocChkTab(1);
		for(i=sel1Y+1; i<=DefMaxY; i++) {
			if(i==sel2Y && sel1X==sel2X) return 1;
			if(childCubeObjIdx[sel1X,i] >0) break;
			LocChkTab[sel1X,i] = 3;
			flag = CheckCard2Line(sel2Y,sel2X,i,sel1X);
			if(flag) return 1;
		}
		ClearLocChkTab(1);
		for(i=sel1Y-1; i>=0; i--) {
			if(i==sel2Y && sel1X==sel2X) return 1;
			if(childCubeObjIdx[sel1X,i] >0) break;
			LocChkTab[sel1X,i] = 4;
			flag = CheckCard2Line(sel2Y,sel2X,i,sel1X);
			if(flag) return 1;
		}
		return 0;
	}
	
	/// <summary>
	/// Counts pairs that could be removed now, using each tile at most once. Each same-type pair
	/// that CaleMatch connects marks both cells in pairExist, so the result counts disjoint pairs
	/// in scan order, not every possible pair. The first pair found is kept for SetHint. Each call
	/// overwrites TrackPos and TrackPosCount through CaleMatch.
	/// </summary>
	private int CheckEnPairAmount() {
		int i,cx;
		int cy;
		int r;

		int type1, type2;
		int x1,x2;
		int y1,y2;
		bool[,] pairExist = new bool[20,20];
		type1 = 0;
		type2 = 0;
		x1 = y1 = x2 = y2 = 0;
		r = 0;
		int enPairAmount = 0;
		enPairHitX1 = enPairHitY1 = 
		enPairHitX2 = enPairHitY2 = -1;

		for(i=0; i<DefMaxY; i++) {
			for(cx=0; cx<DefMaxX; cx++) {
				pairExist[cx,i] = false;
			}
		}

		for(i=0; i<DefMaxY; i++) {
			for(cx=0; cx<DefMaxX; cx++) {
				if(childCubeObjIdx[cx,i]<=0) continue;
				r++;
				x2=y2=0;
				int cellCount = 0;
				for(cy=0; cy<DefMaxY; cy++) {
					for(x1=0; x1<DefMaxX; x1++) {
						cellCount++;
						// cellCount counts cells in row-major order and r is this tile's row-major
						// rank. Skipping cellCount < r tries each unordered pair only once, from its
						// earlier cell.
						if (cellCount < r) continue;
						if ((i==cy)&&(cx==x1)) continue;
						if(childCubeObjIdx[x1,cy]<=0) continue;
						if(pairExist[x1,cy]) continue;
						if(pairExist[cx,i]) continue;
						if(childCubeObjType[cx,i]
							!= childCubeObjType[x1,cy]) continue;
						int cc = CaleMatch(cy,x1,i,cx);
						if(cc >= 1) {
							pairExist[x1,cy] = true;
							pairExist[cx,i] = true;
							enPairAmount ++;
							if(enPairAmount == 1) {
								enPairSel1 = childCubeObjType[cx,i];
								enPairSel2 = childCubeObjType[x1,cy];
								enPairHitX1 = cx;
								enPairHitY1 = i;
								enPairHitX2 = x1;
								enPairHitY2 = cy;
							}
						}
					}
				}
			}
		}
		return enPairAmount;
	}

	/// <summary>
	/// Parses level rel of LevelTable0.TabDef0 one character code at a time. An optional header
	/// starting with code 116 has its three digits read into ia and is skipped up to and past its
	/// first 45 (dash). A first pass counts dashes up to the 122 (z) mark to get the row count, and
	/// a second pass lays the cells out.
	/// </summary>
	private void CopyLevelBuffer0(int rel) {
		int j = 0;
		int i;
		int a,b;

		int ai,ia;
		int jj = 0;
		int kk;
		int ik = 0;
		bool bFirst1FlagS = false;
		bool bFirst = true;
		i = 0;
		ia = 0;

		a = LevelTable0.TabDef0[rel][0];
		if(a == 116) {
			i = 0;
			ia = (LevelTable0.TabDef0[rel][1]-48)*100
				+(LevelTable0.TabDef0[rel][2]-48)*10
				+(LevelTable0.TabDef0[rel][3]-48);
			for(i=0; i<100; i++) {
				a = LevelTable0.TabDef0[rel][i];
				if(a==45) {
					i++;
					break;
				}
			}
		}
		// Setting b to 9999 ends the loop at the z mark; codes past 3000 aren't read.
		for(b=i; b<3000; b++) {
			a = LevelTable0.TabDef0[rel][b];
			switch(a) {
			case 45:
				// 045(-)
				jj++;
				break;
			case 122:
				// 122(z)
				b = 9999;
				break;
			}
		}
		int maxY2 = jj;

		kk = 0;
		jj = 0;
		ObjExistSpaceAmount = 0;
		// A dash starts the next row at column 0. Codes 120 and 115 mark cells without a tile; any
		// other code becomes a tile cell (46) recorded in ObjExistLoc and counted in ik. Each cell
		// also writes 121 one column to its right, which the next cell overwrites. For example,
		// ..-.x.z gives DefMaxY 2, DefMaxX 3 and CardDefAmount 4.
		for(b=i; b<3000; b++) {
			a = LevelTable0.TabDef0[rel][b];
			switch(a) {
			case 45:
				// 045(-)
				jj++;
				j=0;
				break;
			case 120:
				DefchildLocateIdx[j,jj] = 120;
				DefchildLocateIdx[j+1,jj] = 121;
				j++;
				if(kk<j) {
					kk = j;
				}
				break;
			case 115:
				DefchildLocateIdx[j,jj] = 115;
				DefchildLocateIdx[j+1,jj] = 121;
				j++;
				if(kk<j) {
					kk = j;
				}
				break;
			default:
				// 046(.)
				DefchildLocateIdx[j,jj] = 46;
				DefchildLocateIdx[j+1,jj] = 121;
				ObjExistLocX[ObjExistSpaceAmount] = j;
				ObjExistLocY[ObjExistSpaceAmount] = jj;
				ObjExistSpaceAmount++;
				ik++;
				j++;
				if(kk<j) {
					kk = j;
				}
				DefMaxX = kk;
				break;
			case 122:
				// 122(z)
				DefchildLocateIdx[0,jj] = 121;
				b = 9999;
				break;
			}
		}
		DefMaxX = kk;
		DefMaxY = maxY2+1;
		CardDefAmount = ik;
		Debug.Log("Card 0 Amount = "+rel+" "+CardDefAmount);
	}

	/// <summary>
	/// Same parser as CopyLevelBuffer0, reading LevelTable1.
	/// </summary>
	private void CopyLevelBuffer1(int rel) {
		int j = 0;
		int i;
		int a,b;

		int ai,ia;
		int jj = 0;
		int kk;
		int ik = 0;
		bool bFirst1FlagS = false;
		bool bFirst = true;
		i = 0;
		ia = 0;

		a = LevelTable1.TabDef0[rel][0];
		if(a == 116) {
			i = 0;
			ia = (LevelTable1.TabDef0[rel][1]-48)*100
				+(LevelTable1.TabDef0[rel][2]-48)*10
				+(LevelTable1.TabDef0[rel][3]-48);
			for(i=0; i<100; i++) {
				a = LevelTable1.TabDef0[rel][i];
				if(a==45) {
					i++;
					break;
				}
			}
		}
		for(b=i; b<3000; b++) {
			a = LevelTable1.TabDef0[rel][b];
			switch(a) {
			case 45:
				// 045(-)
				jj++;
				break;
			case 122:
				// 122(z)
				b = 9999;
				break;
			}
		}
		int maxY2 = jj;

		kk = 0;
		jj = 0;
		ObjExistSpaceAmount = 0;
		for(b=i; b<3000; b++) {
			a = LevelTable1.TabDef0[rel][b];
			switch(a) {
			case 45:
				// 045(-)
				jj++;
				j=0;
				break;
			case 120:
				DefchildLocateIdx[j,jj] = 120;
				DefchildLocateIdx[j+1,jj] = 121;
				j++;
				if(kk<j) {
					kk = j;
				}
				break;
			case 115:
				DefchildLocateIdx[j,jj] = 115;
				DefchildLocateIdx[j+1,jj] = 121;
				j++;
				if(kk<j) {
					kk = j;
				}
				break;
			default:
				// 046(.)
				DefchildLocateIdx[j,jj] = 46;
				DefchildLocateIdx[j+1,jj] = 121;
				ObjExistLocX[ObjExistSpaceAmount] = j;
				ObjExistLocY[ObjExistSpaceAmount] = jj;
				ObjExistSpaceAmount++;
				ik++;
				j++;
				if(kk<j) {
					kk = j;
				}
				DefMaxX = kk;
				break;
			case 122:
				// 122(z)
				DefchildLocateIdx[0,jj] = 121;
				b = 9999;
				break;
			}
		}
		DefMaxX = kk;
		DefMaxY = maxY2+1;
		CardDefAmount = ik;
		Debug.Log("Card 1 Amount = "+rel+" "+CardDefAmount);
	}

	/// <summary>
	/// Same parser as CopyLevelBuffer0, reading LevelTable2.
	/// </summary>
	private void CopyLevelBuffer2(int rel) {
		int j = 0;
		int i;
		int a,b;

		int ai,ia;
		int jj = 0;
		int kk;
		int ik = 0;
		bool bFirst1FlagS = false;
		bool bFirst = true;
		i = 0;
		ia = 0;

		a = LevelTable2.TabDef0[rel][0];
		if(a == 116) {
			i = 0;
			ia = (LevelTable2.TabDef0[rel][1]-48)*100
				+(LevelTable2.TabDef0[rel][2]-48)*10
				+(LevelTable2.TabDef0[rel][3]-48);
			for(i=0; i<100; i++) {
				a = LevelTable2.TabDef0[rel][i];
				if(a==45) {
					i++;
					break;
				}
			}
		}
		for(b=i; b<3000; b++) {
			a = LevelTable2.TabDef0[rel][b];
			switch(a) {
			case 45:
				// 045(-)
				jj++;
				break;
			case 122:
				// 122(z)
				b = 9999;
				break;
			}
		}
		int maxY2 = jj;

		kk = 0;
		jj = 0;
		ObjExistSpaceAmount = 0;
		for(b=i; b<3000; b++) {
			a = LevelTable2.TabDef0[rel][b];
			switch(a) {
			case 45:
				// 045(-)
				jj++;
				j=0;
				break;
			case 120:
				DefchildLocateIdx[j,jj] = 120;
				DefchildLocateIdx[j+1,jj] = 121;
				j++;
				if(kk<j) {
					kk = j;
				}
				break;
			case 115:
				DefchildLocateIdx[j,jj] = 115;
				DefchildLocateIdx[j+1,jj] = 121;
				j++;
				if(kk<j) {
					kk = j;
				}
				break;
			default:
				// 046(.)
				DefchildLocateIdx[j,jj] = 46;
				DefchildLocateIdx[j+1,jj] = 121;
				ObjExistLocX[ObjExistSpaceAmount] = j;
				ObjExistLocY[ObjExistSpaceAmount] = jj;
				ObjExistSpaceAmount++;
				ik++;
				j++;
				if(kk<j) {
					kk = j;
				}
				DefMaxX = kk;
				break;
			case 122:
				// 122(z)
				DefchildLocateIdx[0,jj] = 121;
				b = 9999;
				break;
			}
		}
		DefMaxX = kk;
		DefMaxY = maxY2+1;
		CardDefAmount = ik;
		Debug.Log("Card 2 Amount = "+rel+" "+CardDefAmount);
	}

	/// <summary>
	/// Same parser as CopyLevelBuffer0, reading LevelTable3.
	/// </summary>
	private void CopyLevelBuffer3(int rel) {
		int j = 0;
		int i;
		int a,b;

		int ai,ia;
		int jj = 0;
		int kk;
		int ik = 0;
		bool bFirst1FlagS = false;
		bool bFirst = true;
		i = 0;
		ia = 0;

		a = LevelTable3.TabDef0[rel][0];
		if(a == 116) {
			i = 0;
			ia = (LevelTable3.TabDef0[rel][1]-48)*100
				+(LevelTable3.TabDef0[rel][2]-48)*10
				+(LevelTable3.TabDef0[rel][3]-48);
			for(i=0; i<100; i++) {
				a = LevelTable3.TabDef0[rel][i];
				if(a==45) {
					i++;
					break;
				}
			}
		}
		for(b=i; b<3000; b++) {
			a = LevelTable3.TabDef0[rel][b];
			switch(a) {
			case 45:
				// 045(-)
				jj++;
				break;
			case 122:
				// 122(z)
				b = 9999;
				break;
			}
		}
		int maxY2 = jj;

		kk = 0;
		jj = 0;
		ObjExistSpaceAmount = 0;
		for(b=i; b<3000; b++) {
			a = LevelTable3.TabDef0[rel][b];
			switch(a) {
			case 45:
				// 045(-)
				jj++;
				j=0;
				break;
			case 120:
				DefchildLocateIdx[j,jj] = 120;
				DefchildLocateIdx[j+1,jj] = 121;
				j++;
				if(kk<j) {
					kk = j;
				}
				break;
			case 115:
				DefchildLocateIdx[j,jj] = 115;
				DefchildLocateIdx[j+1,jj] = 121;
				j++;
				if(kk<j) {
					kk = j;
				}
				break;
			default:
				// 046(.)
				DefchildLocateIdx[j,jj] = 46;
				DefchildLocateIdx[j+1,jj] = 121;
				ObjExistLocX[ObjExistSpaceAmount] = j;
				ObjExistLocY[ObjExistSpaceAmount] = jj;
				ObjExistSpaceAmount++;
				ik++;
				j++;
				if(kk<j) {
					kk = j;
				}
				DefMaxX = kk;
				break;
			case 122:
				// 122(z)
				DefchildLocateIdx[0,jj] = 121;
				b = 9999;
				break;
			}
		}
		DefMaxX = kk;
		DefMaxY = maxY2+1;
		CardDefAmount = ik;
		Debug.Log("Card 3 Amount = "+rel+" "+CardDefAmount);
	}

	/// <summary>
	/// Same parser as CopyLevelBuffer0, reading LevelTable4.
	/// </summary>
	private void CopyLevelBuffer4(int rel) {
		int j = 0;
		int i;
		int a,b;

		int ai,ia;
		int jj = 0;
		int kk;
		int ik = 0;
		bool bFirst1FlagS = false;
		bool bFirst = true;
		i = 0;
		ia = 0;

		a = LevelTable4.TabDef0[rel][0];
		if(a == 116) {
			i = 0;
			ia = (LevelTable4.TabDef0[rel][1]-48)*100
				+(LevelTable4.TabDef0[rel][2]-48)*10
				+(LevelTable4.TabDef0[rel][3]-48);
			for(i=0; i<100; i++) {
				a = LevelTable4.TabDef0[rel][i];
				if(a==45) {
					i++;
					break;
				}
			}
		}
		for(b=i; b<3000; b++) {
			a = LevelTable4.TabDef0[rel][b];
			switch(a) {
			case 45:
				// 045(-)
				jj++;
				break;
			case 122:
				// 122(z)
				b = 9999;
				break;
			}
		}
		int maxY2 = jj;

		kk = 0;
		jj = 0;
		ObjExistSpaceAmount = 0;
		for(b=i; b<3000; b++) {
			a = LevelTable4.TabDef0[rel][b];
			switch(a) {
			case 45:
				// 045(-)
				jj++;
				j=0;
				break;
			case 120:
				DefchildLocateIdx[j,jj] = 120;
				DefchildLocateIdx[j+1,jj] = 121;
				j++;
				if(kk<j) {
					kk = j;
				}
				break;
			case 115:
				DefchildLocateIdx[j,jj] = 115;
				DefchildLocateIdx[j+1,jj] = 121;
				j++;
				if(kk<j) {
					kk = j;
				}
				break;
			default:
				// 046(.)
				DefchildLocateIdx[j,jj] = 46;
				DefchildLocateIdx[j+1,jj] = 121;
				ObjExistLocX[ObjExistSpaceAmount] = j;
				ObjExistLocY[ObjExistSpaceAmount] = jj;
				ObjExistSpaceAmount++;
				ik++;
				j++;
				if(kk<j) {
					kk = j;
				}
				DefMaxX = kk;
				break;
			case 122:
				// 122(z)
				DefchildLocateIdx[0,jj] = 121;
				b = 9999;
				break;
			}
		}
		DefMaxX = kk;
		DefMaxY = maxY2+1;
		CardDefAmount = ik;
		Debug.Log("Card 4 Amount = "+rel+" "+CardDefAmount);
	}

	/// <summary>
	/// Same parser as CopyLevelBuffer0, reading LevelTable5.
	/// </summary>
	private void CopyLevelBuffer5(int rel) {
		int j = 0;
		int i;
		int a,b;

		int ai,ia;
		int jj = 0;
		int kk;
		int ik = 0;
		bool bFirst1FlagS = false;
		bool bFirst = true;
		i = 0;
		ia = 0;

		a = LevelTable5.TabDef0[rel][0];
		if(a == 116) {
			i = 0;
			ia = (LevelTable5.TabDef0[rel][1]-48)*100
				+(LevelTable5.TabDef0[rel][2]-48)*10
				+(LevelTable5.TabDef0[rel][3]-48);
			for(i=0; i<100; i++) {
				a = LevelTable5.TabDef0[rel][i];
				if(a==45) {
					i++;
					break;
				}
			}
		}
		for(b=i; b<3000; b++) {
			a = LevelTable5.TabDef0[rel][b];
			switch(a) {
			case 45:
				// 045(-)
				jj++;
				break;
			case 122:
				// 122(z)
				b = 9999;
				break;
			}
		}
		int maxY2 = jj;

		kk = 0;
		jj = 0;
		ObjExistSpaceAmount = 0;
		for(b=i; b<3000; b++) {
			a = LevelTable5.TabDef0[rel][b];
			switch(a) {
			case 45:
				// 045(-)
				jj++;
				j=0;
				break;
			case 120:
				DefchildLocateIdx[j,jj] = 120;
				DefchildLocateIdx[j+1,jj] = 121;
				j++;
				if(kk<j) {
					kk = j;
				}
				break;
			case 115:
				DefchildLocateIdx[j,jj] = 115;
				DefchildLocateIdx[j+1,jj] = 121;
				j++;
				if(kk<j) {
					kk = j;
				}
				break;
			default:
				// 046(.)
				DefchildLocateIdx[j,jj] = 46;
				DefchildLocateIdx[j+1,jj] = 121;
				ObjExistLocX[ObjExistSpaceAmount] = j;
				ObjExistLocY[ObjExistSpaceAmount] = jj;
				ObjExistSpaceAmount++;
				ik++;
				j++;
				if(kk<j) {
					kk = j;
				}
				DefMaxX = kk;
				break;
			case 122:
				// 122(z)
				DefchildLocateIdx[0,jj] = 121;
				b = 9999;
				break;
			}
		}
		DefMaxX = kk;
		DefMaxY = maxY2+1;
		CardDefAmount = ik;
		Debug.Log("Card 5 Amount = "+rel+" "+CardDefAmount);
	}

	/// <summary>
	/// Column position on a 0.309 grid. The net shift is +1 column, and the centring sits half a
	/// step further right than CaleLocPointX: with DefMaxX 12, column 0 gives (1-6+1)×0.309 =
	/// -1.236.
	/// </summary>
	private float CaleLocPointBX(int rex) {
		rex+=2;
		rex--;
		if ((DefMaxX&1) == 0) {
			return (rex-DefMaxX/2+1f) * MasterStepBX;
		}
		return (rex-DefMaxX/2+0.5f) * MasterStepBX;
	}
	/// <summary>
	/// Row position on the 0.309 grid. The net shift is +2 rows plus 1.2, then ScrOffsetY is added:
	/// with DefMaxY 12 and offset 0.25, row 0 gives (2-6+1.2)×0.309+0.25 = -0.6152.
	/// </summary>
	private float CaleLocPointBY(int rey) {
		rey+=3;
		rey--;
		float a = (rey-DefMaxY/2+1.2f) * MasterStepBY;
		a += ScrOffsetY;
		return a;
	}
	

	/// <summary>
	/// Builds a 16×29 grid of backframe pieces under BackFrameMast at height 0.3, placed with
	/// CaleLocPointX/Y. Each piece shows its own part of one texture: the tiling is a sixteenth of
	/// the width by offsetY of the height, and the offset steps by those amounts per column and
	/// row.
	/// </summary>
	private void CreateBackFrame() {
		int i,j; 
		float x,y;
		Vector3 pos,scl;
		Object loadedAsset = null; 
		scl = new Vector3(0.0275f, 0.0325f, 0.0375f);
		float offsetY = 0.0454545f;
		for(j=0 ;j<29; j++) {
			for(i=0; i<16; i++){
				x = CaleLocPointX(i);
				y = CaleLocPointY(j);
				pos = new Vector3(x,0.3f,y);
				loadedAsset = Resources.Load("Main/fr_backframe");
				quatAng.eulerAngles = new Vector3 (0, 180, 0);
				childBackFrame[i,j] = Instantiate(loadedAsset, pos, quatAng) as GameObject;
				quatAng.eulerAngles = new Vector3 (0, 0, 0);
				childBackFrame[i,j].transform.parent = BackFrameMast.transform;
				childBackFrame[i,j].transform.localScale = scl;
				Vector2 offset2 = new Vector2(1f/16f,offsetY);
				childBackFrame[i,j].GetComponent<Renderer>().material.mainTextureScale = offset2;
				Vector2 offset = new Vector2(i*(1f/16f),offsetY*j);
				childBackFrame[i,j].GetComponent<Renderer>().material.mainTextureOffset = offset;
			}
		}
	}

	/// <summary>
	/// Passes the text to DebugMessScript through its static fields and raises its flag.
	/// </summary>
	private void SendDebugMessage(string str) {
		DebugMessScript.MessageString = str;
		DebugMessScript.MessageFlag = true;
	}
}
