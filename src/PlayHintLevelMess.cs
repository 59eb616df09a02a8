/*
 * Slides a level message across the screen when another script sets the static MessageString and
 * then StartFlag. The next Update copies the text into both TextMesh children, puts the object at
 * x=3 and moves it to the center. After a timed pause it moves the object off to x=-3.5, where it
 * stays.
 */
using System;
using LitJson;
using UnityEngine;

public class PlayHintLevelMess : MonoBehaviour
{
	private GameObject LevelMessObject;
    private GameObject LevelMessText1;
    private TextMesh LevelMessTextMesh1;

    private GameObject LevelMessText2;
	private TextMesh LevelMessTextMesh2;
	
	private int RunStep;
    private float RunTime;
    private Vector3 NewPos;
	public static bool StartFlag;
	public static string MessageString; 
	
	void Start () {

        LevelMessObject = GameObject.Find("LevelMess");
        LevelMessText1 = GameObject.Find("LevelMess/Message1");
		LevelMessTextMesh1 = (TextMesh)LevelMessText1.GetComponent(typeof(TextMesh));
        LevelMessText2 = GameObject.Find("LevelMess/Message2");
		LevelMessTextMesh2 = (TextMesh)LevelMessText2.GetComponent(typeof(TextMesh));
	}
	
	void Update()
	{

		// The flag is cleared once it has been read, so setting it again restarts the animation
		// even partway through.
		if( StartFlag){
            RunStep=1000;
            StartFlag=false;
		}


		if(RunTime >= 0f){
			RunTime-=Time.deltaTime;
		}
		// RunStep starts at 0 and ends at 1003. Neither value has a case, so the object stays
		// still there.
		switch(RunStep)
		{
        case 1000:
            LevelMessTextMesh1.text = MessageString;
            LevelMessTextMesh2.text = MessageString;
            transform.position = new Vector3(3, 0, 0.5f);
            NewPos = new Vector3(0, 0, 0.5f);
            // The 2 s timer includes the slide: 3 units at 3 per second take 1 s, which leaves
            // about 1 s at the center.
            RunTime = 2.0f;
            RunStep = RunStep+1;
            break;
        case 1001:
            float step = 3.0f * Time.deltaTime; // calculate distance to move
            transform.position = Vector3.MoveTowards(transform.position, NewPos, step);
            if (RunTime > 0)
            {
                break;
            }
            // 3.5 units at 5 per second take 0.7 s of the 2.5 s allowed.
            NewPos = new Vector3(-3.5f, 0, 0.5f);
            RunTime = 2.5f;
            RunStep = RunStep + 1;
            break;
        case 1002:
                
                step = 5.0f * Time.deltaTime; // calculate distance to move
                transform.position = Vector3.MoveTowards(transform.position, NewPos, step);
                if( RunTime > 0){
                break;
            }
            RunTime = 1;
            RunStep = RunStep + 1;
            break;


		}
	}
}
