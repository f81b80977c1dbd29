/*
 * Drives the game's frames at a fixed step of simulated time and turns typed commands into input
 * for them. Command splits a line into words and numbers and hands it to one of the input methods.
 * Each input method sets Input fields or sends mouse messages, event-trigger calls and button
 * clicks straight to a named object, then runs at least one Frame so the scripts react. Frame
 * clears the one-frame flags after each engine step. Begin must run first, because it registers
 * the scenes and loads the menu.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Runs frames of simulated time and turns the player's commands into input for them.
/// </summary>
public static class Host
{
	/// <summary>
	/// One frame of simulated time; Wait(1) runs 60 frames.
	/// </summary>
	public const float Step = 1f / 60f;

	/// <summary>Loads the game's first scene and runs its first frame.</summary>
	public static void Begin()
	{
		Scenes.Register();
		Engine.LoadScene("MainMenu");
		Frame();
	}

	public static void Frame()
	{
		Engine.Frame(Step);
		// Cleared after the step so a press or scroll is seen in one frame only; mouseButton stays
		// held until Release or Pointer changes it.
		Input.mouseButtonDown = false;
		Input.scrollWheel = 0;
	}

	public static void Wait(float seconds)
	{
		do
		{
			Frame();
			seconds -= Step;
		} while (seconds > 0.0001f);
	}

	/// <summary>
	/// Prints a note instead of throwing; callers then skip the object but still run their frame.
	/// </summary>
	static GameObject Named(string name)
	{
		GameObject found = GameObject.Find(name);
		if (found == null)
		{
			Console.WriteLine("nothing named " + name + " is on the screen");
		}
		return found;
	}

	/// <summary>Whether the object lies on the map, above the bottom strip of panels.</summary>
	static bool OnMap(GameObject target)
	{
		// Walks up the parents, so this is true for Map itself and for anything nested under it.
		for (Transform t = target.transform; t != null; t = t.parent)
		{
			if (t.name == "Map")
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>A press on the map is also the pointer going down there, as a tap would be.</summary>
	public static void Press(string name)
	{
		GameObject target = Named(name);
		if (target != null)
		{
			if (OnMap(target))
			{
				// Holds the pointer at the screen centre; mouseButtonDown is set for this frame
				// only if the button was up before.
				Pointer(new Vector2(Screen.width / 2f, Screen.height / 2f), true);
			}
			// Every component gets the message; CallMessage skips those without an OnMouseDown
			// method.
			foreach (Component c in target.GetComponents<Component>())
			{
				Engine.CallMessage(c, "OnMouseDown");
			}
			EventTrigger trigger = target.GetComponent<EventTrigger>();
			if (trigger != null)
			{
				trigger.pointerDown.Invoke();
			}
		}
		Frame();
	}

	public static void Release(string name)
	{
		GameObject target = Named(name);
		// The button is let go before the messages, so OnMouseUp handlers read it as up, and it is
		// let go even when nothing is found.
		Input.mouseButton = false;
		if (target != null)
		{
			foreach (Component c in target.GetComponents<Component>())
			{
				Engine.CallMessage(c, "OnMouseUp");
			}
			EventTrigger trigger = target.GetComponent<EventTrigger>();
			if (trigger != null)
			{
				trigger.pointerUp.Invoke();
			}
			Button button = target.GetComponent<Button>();
			// Only the release clicks a button, and only an interactable one.
			if (button != null && button.interactable)
			{
				button.onClick.Invoke();
			}
		}
		Frame();
	}

	public static void Click(string name)
	{
		// Without this check, Press and Release would each print the note and run a frame.
		if (Named(name) == null)
		{
			Frame();
			return;
		}
		Press(name);
		Release(name);
	}

	public static void Slide(string name, float value)
	{
		GameObject target = Named(name);
		if (target != null)
		{
			// Assumes the object carries a Slider.
			target.GetComponent<Slider>().value = value;
		}
		Frame();
	}

	static void Touches(TouchPhase phase, params Vector2[] points)
	{
		Touch[] touches = new Touch[points.Length];
		for (int i = 0; i < points.Length; i++)
		{
			// The delta is measured from the touch at the same index in the previous array, so a
			// finger with no predecessor gets a zero delta.
			Vector2 before = Input.touches.Length > i ? Input.touches[i].position : points[i];
			touches[i] = new Touch { position = points[i], deltaPosition = points[i] - before, phase = phase };
		}
		Input.touches = touches;
	}

	static void Pointer(Vector2 at, bool held)
	{
		// True only on the frame the button goes from up to held.
		Input.mouseButtonDown = held && !Input.mouseButton;
		Input.mouseButton = held;
		Input.mousePosition = new Vector3(at.x, at.y, 0);
	}

	/// <summary>One frame of a single finger, which is also the mouse, in the given phase.</summary>
	static void Finger(TouchPhase phase, Vector2 at)
	{
		Touches(phase, at);
		// Began and Moved hold the mouse, and Ended lets it go.
		Pointer(at, phase != TouchPhase.Ended);
		Frame();
	}

	public static void Drag(float x1, float y1, float x2, float y2)
	{
		Vector2 from = new Vector2(x1, y1), to = new Vector2(x2, y2);
		// One frame with the pointer up at the start, so the Began frame that follows sets
		// mouseButtonDown.
		Pointer(from, false);
		Frame();
		Finger(TouchPhase.Began, from);
		// Ten moves in tenths; from (0,0) to (100,50), move 3 is at (30,15). That makes 13 frames
		// in all.
		for (int i = 1; i <= 10; i++)
		{
			Finger(TouchPhase.Moved, from + (to - from) * (i / 10f));
		}
		Finger(TouchPhase.Ended, to);
		// Cleared so that the next gesture computes no delta from stale touches.
		Input.touches = new Touch[0];
	}

	public static void Tap(float x, float y)
	{
		Vector2 at = new Vector2(x, y);
		Finger(TouchPhase.Began, at);
		Finger(TouchPhase.Ended, at);
		Input.touches = new Touch[0];
	}

	/// <summary>Two touches whose distance goes from one length to the other.</summary>
	public static void Pinch(float from, float to)
	{
		// One finger stays at the centre and the other sits off to the right. For pinch 100 200
		// the distance goes from 100 to 200, and the second finger's delta is (100,0). The pinch
		// takes three frames.
		Vector2 centre = new Vector2(Screen.width / 2f, Screen.height / 2f);
		Touches(TouchPhase.Began, centre, centre + new Vector2(from, 0));
		Frame();
		Touches(TouchPhase.Moved, centre, centre + new Vector2(to, 0));
		Frame();
		Touches(TouchPhase.Ended, centre, centre + new Vector2(to, 0));
		Frame();
		Input.touches = new Touch[0];
	}

	public static void Scroll(float amount)
	{
		Input.scrollWheel = amount;
		Frame();
	}

	/// <summary>What the screen holds: each active object (under the named one) with its state.</summary>
	public static string Show(string name)
	{
		StringBuilder screen = new StringBuilder();
		// Only root objects start a walk; a null name shows every active object.
		foreach (GameObject root in Engine.Objects)
		{
			if (root.transform.parent == null)
			{
				Describe(root, name == null, name, 0, screen);
			}
		}
		GameObject cam = GameObject.Find("Main Camera");
		if (cam != null)
		{
			screen.AppendLine("camera " + cam.transform.position + " field of view " + cam.GetComponent<Camera>().fieldOfView.ToString("F1"));
		}
		screen.AppendLine("screen " + Screen.width + "x" + Screen.height + (Screen.fullScreen ? " full screen" : " windowed"));
		return screen.ToString();
	}

	static void Describe(GameObject o, bool shown, string name, int depth, StringBuilder screen)
	{
		// Returning here also hides the whole subtree below an inactive object.
		if (!o.activeSelf)
		{
			return;
		}
		// Once an object matches, all its active descendants are shown too. Indenting starts at
		// the match: for show Lodge, Lodge gets no indent and LodgeImg gets two spaces.
		shown = shown || o.name == name;
		if (shown)
		{
			StringBuilder line = new StringBuilder(new string(' ', 2 * depth) + o.name);
			foreach (Component c in o.GetComponents<Component>())
			{
				if (c is Text text && text.text.Length > 0)
				{
					line.Append(": " + text.text.Trim().Replace("\n", " | "));
				}
				if (c is Image image)
				{
					line.Append(" [" + ColourName(image.color) + "]");
				}
				if (c is CanvasRenderer canvas)
				{
					line.Append(" alpha " + canvas.alpha.ToString("F2"));
				}
				if (c is Button button && !button.interactable)
				{
					line.Append(" (disabled)");
				}
				if (c is Slider slider)
				{
					line.Append(" value " + slider.value);
				}
				if (c is Renderer renderer)
				{
					line.Append(" layer " + renderer.sortingLayerName);
				}
				if (c is LineRenderer war)
				{
					// Reads the first two positions.
					line.Append(" line " + war.positions[0] + " to " + war.positions[1] + " " + ColourName(war.startColor));
				}
				// Only rect transforms with a nonzero x size or x position are printed.
				if (c is RectTransform rect && (rect.sizeDelta.x != 0 || rect.anchoredPosition.x != 0))
				{
					line.Append(" size " + rect.sizeDelta + " at " + rect.anchoredPosition);
				}
				if (c is Animation animation)
				{
					foreach (KeyValuePair<string, AnimationState> state in animation.states)
					{
						line.Append(" " + state.Key + " speed " + state.Value.speed + " time " + state.Value.time);
					}
				}
			}
			screen.AppendLine(line.ToString());
		}
		foreach (Transform child in o.transform)
		{
			Describe(child.gameObject, shown, name, shown ? depth + 1 : depth, screen);
		}
	}

	static string ColourName(Color c)
	{
		// Only exact matches with these four colours get a name; any other colour prints its RGBA
		// values.
		if (c.Equals(Color.white)) return "white";
		if (c.Equals(Color.red)) return "red";
		if (c.Equals(Color.green)) return "green";
		if (c.Equals(Color.yellow)) return "yellow";
		return c.ToString();
	}

	/// <summary>Carries out one typed command; false when it is not one.</summary>
	public static bool Command(string line)
	{
		// Words are split on single spaces, so a double space makes an empty word that fails to
		// parse. rest is everything after the first word, which lets names with spaces work, as in
		// click Zoom in. numbers is true only if every later word parses, and last says whether
		// the final word does.
		string[] words = line.Split(' ');
		string rest = line.Substring(words[0].Length).Trim();
		float[] n = new float[words.Length - 1];
		bool numbers = true, last = true;
		for (int i = 1; i < words.Length; i++)
		{
			last = float.TryParse(words[i], NumberStyles.Float, CultureInfo.InvariantCulture, out n[i - 1]);
			numbers &= last;
		}
		switch (words[0])
		{
			case "click": Click(rest); break;
			case "press": Press(rest); break;
			case "release": Release(rest); break;
			// The name runs from after slide and its space (6 characters) to the last space, so
			// slide GameSpeed 1.5 moves GameSpeed to 1.5.
			case "slide" when n.Length >= 2 && last: Slide(line.Substring(6, line.LastIndexOf(' ') - 6), n[n.Length - 1]); break;
			case "tap" when n.Length == 2 && numbers: Tap(n[0], n[1]); break;
			case "drag" when n.Length == 4 && numbers: Drag(n[0], n[1], n[2], n[3]); break;
			case "pinch" when n.Length == 2 && numbers: Pinch(n[0], n[1]); break;
			case "scroll" when n.Length == 1 && numbers: Scroll(n[0]); break;
			case "screen" when n.Length == 2 && numbers:
				Screen.width = (int)n[0];
				Screen.height = (int)n[1];
				Frame();
				break;
			case "wait" when n.Length == 1 && numbers: Wait(n[0]); break;
			// A frame runs first so the output reflects the last command's effects.
			case "show":
				Frame();
				Console.Write(Show(rest.Length > 0 ? rest : null));
				break;
			// Also reached when a known word has the wrong arguments, such as tap 10 with only one
			// number.
			default: return false;
		}
		return true;
	}
}
