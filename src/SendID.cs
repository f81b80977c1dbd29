using UnityEngine;

public class SendID : MonoBehaviour {

    public int myId;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public void SendMyID()
    {
        // Raises the skill with this id on the lodge's SkillTree.
        GameObject.Find("LodgeImg").GetComponent<SkillTree>().IncSkill(myId);
    }
}
