using UnityEngine;

public class KillMe : MonoBehaviour {

    public float delay;

	// Use this for initialization
	void Start () {
        // Delay is read once at Start; changing it later has no effect.
        Invoke("DestroySelf", delay);
	}
	
	// Update is called once per frame
	void Update () {
	    
	}

    void DestroySelf()
    {
        Destroy(gameObject);
    }
}
