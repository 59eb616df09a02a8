using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Component with no behaviour, since Start and Update are empty.
/// </summary>
public class GuiScript : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }
}
