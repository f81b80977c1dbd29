/*
 * Moves a camera object. Each frame the scroll wheel shifts its z, kept between -500 and -100. A
 * mouse drag in the editor or web player pans x and y within fixed bounds; on other platforms a
 * drag with the first touch does the same. Panning is skipped once noPan sets dontPan, or while
 * changeActive(false) is in effect. ZoomIn and ZoomOut step z by camZoom after changing it by 60.
 */
using UnityEngine;

public class ZoomMap : MonoBehaviour {
	public GameObject mainCam;
	
	public GameObject infoDisplay;

    
	private float camZoom;
	private Vector3 oldPosi;

    public bool dontPan;
    private bool panEnabled = true;

    // Use this for initialization
    void Start () {
        Input.simulateMouseWithTouches = true;
        oldPosi = Input.mousePosition;
    }

    public void noPan() {
        dontPan = true;
    }
    public void changeActive(bool active) {
        panEnabled = active;
    }

    // Update is called once per frame
    void Update () {
        // The scroll delta is scaled by 60 and capped at +300; a delta of 0.1 moves z by 6 before
        // the clamp to -500..-100.
        camZoom = Mathf.Min(Input.GetAxis("Mouse ScrollWheel") * 60, 300);
		mainCam.transform.position = new Vector3(mainCam.transform.position.x, mainCam.transform.position.y, Mathf.Max(Mathf.Min(mainCam.transform.position.z+camZoom, -100), -500));
		if(dontPan || !panEnabled){
			return;
		}
		if(Application.isEditor || Application.isWebPlayer){
			if(Input.GetMouseButton(0)){
				// Scaling by 230/Screen.width means a drag across the full screen width moves the
				// camera 230 units, opposite to the pointer.
				Vector3 dif = oldPosi - Input.mousePosition;
				dif = 230*dif/Screen.width;
				Vector3 newPos = mainCam.transform.position + dif;
				newPos.x = Mathf.Clamp(newPos.x, -250, 250);
				newPos.y = Mathf.Clamp(newPos.y, -130, 150);
				mainCam.transform.position = newPos;
				oldPosi = Input.mousePosition;
			}else{
				// Tracking the pointer while no button is held stops the camera from jumping when
				// the next drag starts.
				oldPosi = Input.mousePosition;
			}
		}else if(Input.touchCount > 0 && Input.touches[0].phase != TouchPhase.Ended){
			// A new touch resets the reference point, so its first frame gives a zero offset.
			if(Input.touches[0].phase == TouchPhase.Began){
				oldPosi = new Vector3(Input.touches[0].position.x, Input.touches[0].position.y, 0);
			}
			Vector3 dif = oldPosi - new Vector3(Input.touches[0].position.x, Input.touches[0].position.y, 0);
			dif = 230*dif/Screen.width;
			Vector3 newPos = mainCam.transform.position + dif;
			newPos.x = Mathf.Clamp(newPos.x, -250, 250);
			newPos.y = Mathf.Clamp(newPos.y, -130, 150);
			mainCam.transform.position = newPos;
			oldPosi = new Vector3(Input.touches[0].position.x, Input.touches[0].position.y, 0);
		}
	}

	public void ZoomIn(){
		// camZoom still holds this frame's scroll value from Update, so the step is that value
		// plus 60.
		camZoom = camZoom+60;
		mainCam.transform.position = new Vector3(mainCam.transform.position.x, mainCam.transform.position.y, mainCam.transform.position.z+camZoom);
	}
	
	public void ZoomOut(){
		camZoom = camZoom-60;
		mainCam.transform.position = new Vector3(mainCam.transform.position.x, mainCam.transform.position.y, mainCam.transform.position.z+camZoom);
	}
}
