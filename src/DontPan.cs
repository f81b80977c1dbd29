using UnityEngine;
using UnityEngine.EventSystems;

public class DontPan : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public void StopPanning()
    {
        // Relies on the camera object being named exactly "Main Camera".
        GameObject.Find("Main Camera").GetComponent<ZoomMap>().dontPan = true;
    }

    public void StartPanning()
    {
        GameObject.Find("Main Camera").GetComponent<ZoomMap>().dontPan = false;
    }
}
