// Stand-in for the game engine's UI: state only, the host sends clicks, slides and pointer events.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.Events
{
	public class UnityEvent
	{
		readonly List<Action> listeners = new List<Action>();

		public void AddListener(Action call)
		{
			listeners.Add(call);
		}

		public void Invoke()
		{
			foreach (Action call in listeners)
			{
				call();
			}
		}
	}
}

namespace UnityEngine.UI
{
	public class Graphic : MonoBehaviour
	{
		public Color color = Color.white;

		public CanvasRenderer canvasRenderer
		{
			get { return GetComponent<CanvasRenderer>() ?? gameObject.AddComponent<CanvasRenderer>(); }
		}

		/// <summary>Sets the alpha that the fade ends at; no frames of the fade are drawn.</summary>
		public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale)
		{
			canvasRenderer.SetAlpha(alpha);
		}
	}

	public class Text : Graphic
	{
		public string text = string.Empty;
		public Font font;
		public FontStyle fontStyle;
	}

	public class Image : Graphic
	{
	}

	public class Button : MonoBehaviour
	{
		public bool interactable = true;
		public UnityEvent onClick = new UnityEvent();
	}

	public class Slider : MonoBehaviour
	{
		public float minValue, maxValue = 1;
		public UnityEvent onValueChanged = new UnityEvent();
		float current;

		/// <summary>Kept within minValue and maxValue; a change calls onValueChanged.</summary>
		public float value
		{
			get { return current; }
			set
			{
				float next = Mathf.Clamp(value, minValue, maxValue);
				if (next != current)
				{
					current = next;
					onValueChanged.Invoke();
				}
			}
		}
	}
}

namespace UnityEngine.EventSystems
{
	/// <summary>Pointer down and up on a panel, sent by the host.</summary>
	public class EventTrigger : MonoBehaviour
	{
		public UnityEvent pointerDown = new UnityEvent(), pointerUp = new UnityEvent();
	}
}
