using UnityEngine;

public class SortParticles : MonoBehaviour {
	public string layer;
	// Use this for initialization
	void Start () {
		// Needs a Renderer on this object, which Start requires to be present.
		GetComponent<Renderer>().sortingLayerName = layer;
	}
}
