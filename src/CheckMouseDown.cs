/*
 * Tracks whether the mouse button is still held after pressing on this object.
 */
using UnityEngine;

public class CheckMouseDown : MonoBehaviour {
	public bool mouseDown = false;

	void Start() {

	}

	void Update() {

	}

	void OnMouseDown() {
		mouseDown = true;
	}

	void OnMouseUp() {
		mouseDown = false;
	}
}
