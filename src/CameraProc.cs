using UnityEngine;

/// <summary>
/// Follow settings come from the Inspector; Update only checks Target.
/// </summary>
public class CameraProc : MonoBehaviour
{
	public float distanceAway;
	public float distanceUp;
	public float smooth;
	public GameObject Target;
	private GameObject hovercraft;
	private Vector3 targetPosition;
	
    // Use this for initialization
    void Start()
    {
		
    }

    // Update is called once per frame
    void Update()
    {
    	if(Target != null)
    	{
    	}
    }
}
