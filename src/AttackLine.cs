/*
 * Draws a straight line between two countries to mark an attack, and stores who is attacking, who
 * is defending and how long the war lasts.
 */
using UnityEngine;

public class AttackLine : MonoBehaviour {

	public Country attacker, attacked;
	public int warLength;

	void Start() {
        GetComponent<Renderer>().sortingLayerName = "Nuke";
	}

	public void DrawLine(Country attacking, Country defending, int howLong) {
		attacker = attacking;
		attacked = defending;
		warLength = howLong;

		LineRenderer line = gameObject.AddComponent<LineRenderer>();
		line.material = new Material(Shader.Find("UI/Default"));

		// The line is green when the player's country is attacking and red when any other country
		// is.
		if (attacker.isPlayerCountry) {
			line.SetColors(Color.green, Color.green);
		}
		else {
			line.SetColors(Color.red, Color.red);
		}

		Vector3 pos = attacker.gameObject.transform.position;
		// Both ends use the same z of -2, so the line lies flat at one depth.
		pos.z = -2f;
		line.SetPosition(0, pos);

		pos = attacked.gameObject.transform.position;
		pos.z = -2f;
		line.SetPosition(1, pos);
	}

	void Update () {
		
	}
}
