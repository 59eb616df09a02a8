/*
 * Component whose Start and button handler are empty, so it does nothing.
 */
using UnityEngine;

public class PlayBottonScript : MonoBehaviour
{
    private void Start()
    {
    }

    public void BottonProc1()
    {
    }
}
