using UnityEngine;
using UnityEngine.UI;

public class DebugMessScript : MonoBehaviour
{
    Text txt;
	public static bool MessageFlag;
	public static string MessageString;
	// Use this for initialization
    void Start()
    {
        txt = gameObject.GetComponent<Text>();
        MessageFlag = false;
    }

    // Update is called once per frame
    void Update()
    {
		// Callers set MessageString before MessageFlag; the text is copied once and stays until
		// flagged again.
		if(MessageFlag == true)
		{
	        txt.text = MessageString;
	        MessageFlag = false;
		}
    }
}
