using UnityEngine;

public class PoliticParameters : MonoBehaviour {

    public int id;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public void SendInfo()
    {
        // Passes this button's id to CheckWars to trigger the matching politic.
        GameObject.Find("Countries").GetComponent<CheckWars>().ActivatePolitic(id);
    }
}
