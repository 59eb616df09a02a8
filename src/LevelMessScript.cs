/*
 * On start, this per-tile script takes the digits after ':' in its GameObject's name as an index,
 * finds its own text and lock children by path, clears the texts and hides the lock. SetRecordVal
 * fills the texts and lock from one delimited string, and SetRecordLock toggles only the lock.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class LevelMessScript : MonoBehaviour {

    private Text txt;
    private GameObject guiText1;
	private GameObject guiText2;
	private GameObject guiText3;
	private GameObject guiLock;
	
	public static bool MessageFlag;
	public static string MessageString;
	
	int ObjIdx;
	
	// 初期化
	void Start () {
		ObjIdx = 0;
		string ws;
		ws = gameObject.name;
		ObjIdx = GetNameIdx(ws);
		
		guiText1 = GameObject.Find(ws+"/Canvas/TextNo");
		guiText1.GetComponent<Text>().text = string.Empty; 
		guiText2 = GameObject.Find(ws+"/Canvas/TextScore");
		guiText2.GetComponent<Text>().text = string.Empty; 
		guiText3 = GameObject.Find(ws+"/Canvas/TextWins");
		guiText3.GetComponent<Text>().text = string.Empty; 
		guiLock = GameObject.Find(ws+"/level_lock");
		guiLock.SetActive(false);
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	/// <summary>
	/// Splits on space, comma, period and tab into number, score, count and lock flag; input with
	/// fewer than four fields is ignored. Adjacent delimiters produce empty fields, and an empty
	/// fourth field cannot be indexed.
	/// </summary>
	void SetRecordVal(string str){
		char[] delimiterChars = {' ', ',', '.', '\t'};
		
		string[] recordFields = str.Split(delimiterChars);
		Debug.Log("Str = " + recordFields.Length);
		if(recordFields.Length < 4) return;
		
		// テキストをセットする
		guiText1.GetComponent<Text>().text = recordFields[0];
		guiText2.GetComponent<Text>().text = recordFields[1];
		guiText3.GetComponent<Text>().text = recordFields[2];
		if(recordFields[3][0] == '0') {
			guiLock.SetActive(false);
		} else {
			guiLock.SetActive(true);
		}
	}
	
	/// <summary>
	/// An empty string hides the lock; any other text shows it.
	/// </summary>
	void SetRecordLock(string str){
		if(str == string.Empty) {
			guiLock.SetActive(false);
		} else {
			guiLock.SetActive(true);
		}
	}
	
	/// <summary>
	/// Reads at most three characters after ':' as decimal digits by subtracting 48. For example,
	/// "LevelOne:12" gives 1*10+2 = 12. Without a ':', IndexOf returns -1 and the name is read from
	/// its start.
	/// </summary>
	int GetNameIdx(string str){
		string ws0;
		int n1 = str.IndexOf(':');
		ws0 = str.Substring(n1+1);
		int ret=0;
		if(ws0.Length >= 3) {
			ret = (ws0[0]-48)*100 +
				  (ws0[1]-48)*10 +
				  (ws0[2]-48);
		} else if(ws0.Length >= 2) {
			ret = (ws0[0]-48)*10 +
				  (ws0[1]-48);
		} else if(ws0.Length >= 1) {
			ret = (ws0[0]-48);
		}
		return ret;	
	}
	
}
