/*
 * Spawns end-of-game text objects from Resources and drops them into place. CreateGameOver
 * instantiates the game-over text above the view, tints it half transparent and raises a flag.
 * Update then moves it down each frame until it rests at y 0. CreateFinalTime triggers an
 * explosion effect through SpecialEffectsScript.Instance and sets the rotation that later
 * instances use. A second flag drops every slot of the object array to y 2.5.
 */
using UnityEngine;

public class FinalProc : MonoBehaviour
{
	private GameObject[] resobj;
	private Quaternion quatAng;
	private GameObject manager;

	private bool StartAni;
	private bool StartGameOverAni;
    // Use this for initialization
    void Start()
    {
    	// The StartAni loop in Update reads all eight slots, so every slot must hold an object
    	// before that flag is set.
    	resobj = new GameObject[8];
    	StartAni = false;
    	StartGameOverAni = false;
    }

    // ゲームオーバーの文字を生成する処理
	private void CreateGameOver(string str)
	{
		float sx = 0;
		float sy = 7.0f;
		Vector3 position;
		string path = "Text/text_gameover";
		position = new Vector3(sx, sy, -4.9f);
		UnityEngine.Object t = Resources.Load(path);
		resobj[0] = Instantiate(t, position, quatAng) as GameObject;
		// Assigning material.color gives this instance its own copy of the material, tinted white
		// at half opacity.
		resobj[0].GetComponent<Renderer>().material.color = new Color(1.0f, 1.0f, 1.0f, 0.5f);
		StartGameOverAni = true;
	}
	
	private void CreateFinalTime(string str)
	{
		int i;
		float sx = 0;
		float sy = 0;
		sx = Camera.main.transform.position.x;
		sy = Camera.main.transform.position.y;
		Vector3 position;
		string name;
		UnityEngine.Object t;
		float wa = 0.6f;
		sx -= wa * 3.5f;
		float x = Camera.main.transform.position.x;
		float y = Camera.main.transform.position.y;
		
		Vector3 fwd = new Vector3(0, 0, 0.5f);
		SpecialEffectsScript.Instance.Explosion(fwd);
		quatAng.eulerAngles = new Vector3(-90, 0.0f, 0.0f);
		// This assignment replaces the one above, so quatAng ends up as (-90, 180, 0).
		quatAng.eulerAngles = new Vector3(-90, 180, 0.0f);
	}

    // Update is called once per frame
    void Update()
    {
    	if(StartAni == true)
    	{
	    	for(int i = 0; i < 8; i++)
	    	{
		    	if(resobj[i].transform.position.y <= 2.5f)
		    	{
	    			Vector3 vv = new Vector3(resobj[i].transform.position.x, 2.5f, resobj[i].transform.position.z);
					resobj[i].transform.position = vv;
		    	}
		    	else
		    	{
					// Translate moves in local space by default, so the direction of the fall
					// follows each object's rotation.
					Vector3 a = new Vector3(0, -10f, 0);
			        // 秒速に変換してキャラを移動する
					a *= Time.deltaTime;
					resobj[i].transform.Translate(a);
		    	}
			}
		}
    	if(StartGameOverAni == true)
    	{
	    	// Starting at y 7 and falling 10 units per second, the text reaches 0 after about 0.7
	    	// s. From then on it is held at 0 on every frame.
	    	if(resobj[0].transform.position.y <= 0f)
	    	{
    			Vector3 vv = new Vector3(resobj[0].transform.position.x, 0f, resobj[0].transform.position.z);
				resobj[0].transform.position = vv;
	    	}
	    	else
	    	{
				Vector3 a = new Vector3(0, -10f, 0);
		        // 秒速に変換してキャラを移動する
				a *= Time.deltaTime;
				resobj[0].transform.Translate(a);
	    	}
		}
    }
}
