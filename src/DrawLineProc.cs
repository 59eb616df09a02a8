/*
 * Draws a chain of up to four thin line segments for a limited time, then hides them. Start looks
 * up four LineRenderer objects in the scene, named DrawLine0 to DrawLine3, and gives each two
 * vertices. The SetLine methods store endpoint positions in v0 to v3. StartLine resets the width
 * and starts the countdown. Update narrows the lines on each frame until the timer runs out, then
 * clears them all at once.
 */
using UnityEngine;

public class DrawLineProc : MonoBehaviour
{
	private GameObject LineRenderGameObject0;
	private GameObject LineRenderGameObject1;
	private GameObject LineRenderGameObject2;
	private GameObject LineRenderGameObject3;
	private LineRenderer lineRenderer0;
	private LineRenderer lineRenderer1;
	private LineRenderer lineRenderer2;
	private LineRenderer lineRenderer3;
    /// <summary>
    /// Two vertices per renderer, so each renderer draws one straight segment.
    /// </summary>
    private int lineLength = 2; // 線分数＋１
	private Vector3 v0 = new Vector3 (0, 0, 0);
	private Vector3 v1 = new Vector3 (0, 0, 0);
	private Vector3 v2 = new Vector3 (0, 0, 0);
	private Vector3 v3 = new Vector3 (0, 0, 0);
	private Vector3 v00 = new Vector3 (0, 0, 0);
	private float DrawLineTime;
	private float LineWidth;
 
    // Use this for initialization
    void Start()
    {
	    LineRenderGameObject0 = GameObject.Find("DrawLine0");
	    lineRenderer0 = (LineRenderer)LineRenderGameObject0.GetComponent("LineRenderer");
	    // If GameObject.Find finds no object with that name it returns null, and the GetComponent
	    // call on it then throws, so all four named objects must exist in the scene.
	    lineRenderer0.SetVertexCount(lineLength);
	    LineRenderGameObject1 = GameObject.Find("DrawLine1");
	    lineRenderer1 = (LineRenderer)LineRenderGameObject1.GetComponent("LineRenderer");
	    lineRenderer1.SetVertexCount(lineLength);
	    LineRenderGameObject2 = GameObject.Find("DrawLine2");
	    lineRenderer2 = (LineRenderer)LineRenderGameObject2.GetComponent("LineRenderer");
	    lineRenderer2.SetVertexCount(lineLength);
	    LineRenderGameObject3 = GameObject.Find("DrawLine3");
	    lineRenderer3 = (LineRenderer)LineRenderGameObject3.GetComponent("LineRenderer");
	    lineRenderer3.SetVertexCount(lineLength);
    }

    private void SetLine0(Vector3 pos)
    {
    	// ひと固まりの直線の出発位置
    	v0 = pos;
    }
    private void SetLine1(Vector3 pos)
    {
    	// ひと固まりの線分の間
    	v1 = pos;
    }
    private void SetLine2(Vector3 pos)
    {
    	// ひと固まりの線分の間
    	v2 = pos;
    }
    private void SetLine3(Vector3 pos)
    {
    	// ひと固まりの直線の終了位置
    	v3 = pos;
    }
    /// <summary>
    /// Starts a new display: the width goes back to 0.1 and val becomes the number of seconds that
    /// Update counts down.
    /// </summary>
    private void StartLine(float val)
    {
    	LineWidth = 0.1f;
    	DrawLineTime = val;
    }

    // Update is called once per frame
    void Update()
    {
    	// 0 以下だったらラインを描く処理を抜ける(時間経過で0以下になったのでキャッシュが効くようにしている)
    	if(DrawLineTime > 0.0f)
    	{
			// タイマー（DrawLineTime）とラインを縮める処理
	    	DrawLineTime -= Time.deltaTime;
    		// The width shrinks by a fixed amount per frame, not per second, so how fast it
    		// narrows depends on the frame rate. From 0.1 it reaches about 0.002 after roughly 49
    		// frames and then stays there.
    		if (LineWidth > 0.002f)
    		{
    			LineWidth -= 0.002f;
    		}

	    	// カウントが0以下だったらラインを全て消す
			if(DrawLineTime <= 0.0f)
			{
				// Setting zero width and moving both vertices to the origin hides every line.
				// After this return the timer is at or below zero, so later frames do nothing
				// until StartLine runs again.
				lineRenderer0.SetWidth(0f, 0f);
				lineRenderer1.SetWidth(0f, 0f);
				lineRenderer2.SetWidth(0f, 0f);
				lineRenderer3.SetWidth(0f, 0f);
				lineRenderer0.SetPosition(0, v00);
				lineRenderer0.SetPosition(1, v00);
				lineRenderer1.SetPosition(0, v00);
				lineRenderer1.SetPosition(1, v00);
				lineRenderer2.SetPosition(0, v00);
				lineRenderer2.SetPosition(1, v00);
				lineRenderer3.SetPosition(0, v00);
				lineRenderer3.SetPosition(1, v00);
	    		return;
			}
			
	    	// その他はここで値を設定
	    	lineRenderer0.SetWidth(LineWidth, LineWidth);
	    	lineRenderer1.SetWidth(LineWidth, LineWidth);
	    	lineRenderer2.SetWidth(LineWidth, LineWidth);
	    	lineRenderer3.SetWidth(LineWidth, LineWidth);
			// The renderers share endpoints: v0 to v1, v1 to v2, v2 to v3, so the segments join
			// into one bent line.
			lineRenderer0.SetPosition(0, v0);
			lineRenderer0.SetPosition(1, v1);
			lineRenderer1.SetPosition(0, v1);
			lineRenderer1.SetPosition(1, v2);
			lineRenderer2.SetPosition(0, v2);
			lineRenderer2.SetPosition(1, v3);
		}
    }
}
