using UnityEngine;

/// <summary>
/// Hides a target object instead of itself, so one button can close a separate panel.
/// </summary>
public class CloseSelf : MonoBehaviour {

    public GameObject whatToClose;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public void CloseMe ()
    {
        whatToClose.SetActive(false);
    }
}
