// Stand-in for the game engine: what draws keeps its state only; nothing is rendered.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Renderer : Component
	{
		public string sortingLayerName;
	}

	public class LineRenderer : Renderer
	{
		public Material material;
		public Color startColor, endColor;
		public Vector3[] positions = new Vector3[2];

		public void SetColors(Color start, Color end)
		{
			startColor = start;
			endColor = end;
		}

		public void SetPosition(int index, Vector3 position)
		{
			positions[index] = position;
		}
	}

	public class Shader
	{
		public string name;

		/// <summary>
		/// Any name gives a new shader here, unlike Unity, which returns null for a shader it
		/// cannot find.
		/// </summary>
		public static Shader Find(string name)
		{
			return new Shader { name = name };
		}
	}

	public class Material
	{
		public Shader shader;

		public Material(Shader shader)
		{
			this.shader = shader;
		}
	}

	public class Camera : Behaviour
	{
		public bool orthographic;
		public float orthographicSize = 5, fieldOfView = 60;
	}

	public class AnimationState
	{
		public float speed = 1, time, length;
		public bool enabled;
	}

	/// <summary>Named clip states; a clip moves nothing here.</summary>
	public class Animation : Behaviour
	{
		public readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();

		public AnimationState this[string name]
		{
			get { return states[name]; }
		}

		public void Blend(string name)
		{
			states[name].enabled = true;
		}
	}

	public class Font
	{
	}

	public enum FontStyle
	{
		Normal,
		Bold
	}

	public class TextAsset
	{
		public readonly string text;

		public TextAsset(string text)
		{
			this.text = text;
		}
	}

	public class CanvasRenderer : Component
	{
		public float alpha = 1;

		public void SetAlpha(float value)
		{
			alpha = value;
		}
	}
}
