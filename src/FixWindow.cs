using UnityEngine;

public class FixWindow : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
        // Ratio is 1.1 at 4:3; wider screens shrink the map height from 460 and shift it to stay
        // centred.
        float ratio = 1.1f * ((float)Screen.width / Screen.height) / 1.3333334f;
        RectTransform world = gameObject.GetComponent<RectTransform>();
	    world.sizeDelta = new Vector2(world.sizeDelta.x, 460 / ratio);
        float diff = (460 - 460 / ratio) / 2;
        world.anchoredPosition = new Vector2(world.anchoredPosition.x, 327 - diff);
	}
}
