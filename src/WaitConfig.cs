/*
 * Turns the slider on this GameObject into a speed label and a delay in seconds, kept in the
 * public waitTime for other code to read.
 */
using UnityEngine;
using UnityEngine.UI;

public class WaitConfig : MonoBehaviour {
	public Text speedTxt;
	public float waitTime = 1f;
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}

	public void ChangeSpeed(){
		float val = gameObject.GetComponent<Slider>().value;
		// Rounding snaps the value to -2..2, so 1.4 gives Slow and 1 second; any other value
		// leaves the label and delay unchanged.
		int newval = Mathf.RoundToInt(val);
		switch(newval){
			case -2:
				speedTxt.text = "Very Fast";
				waitTime = 0.025f;
				break;
			case -1:
				speedTxt.text = "Fast";
				waitTime = 1f/15f;
				break;
			case 0:
				speedTxt.text = "Normal";
				waitTime = 0.2f;
				break;
			case 1:
				speedTxt.text = "Slow";
				waitTime = 1f;
				break;
			case 2:
				speedTxt.text = "Very Slow";
				waitTime = 3f;
				break;
		}
	}
}
