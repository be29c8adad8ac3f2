// Stand-ins for Unity's components (not Unity itself): Component, Behaviour, MonoBehaviour,
// Transform, Renderer with its Material, Camera, TextMesh and AudioSource. Nothing is drawn or
// heard; they hold the state the scripts set and read.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public Renderer renderer { get { return gameObject.renderer; } }
		public Camera camera { get { return gameObject.camera; } }
		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
		internal override bool Alive { get { return !destroyed && !gameObject.destroyed; } }
		public Component GetComponent(string type) { return gameObject.GetComponent(type); }
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool started;
	}

	/// <summary>Position is the world position; a parent carries its children for Find and Destroy only.</summary>
	public class Transform : Component
	{
		public Vector3 position;
		public Quaternion rotation = Quaternion.identity;
		public Vector3 localScale = new Vector3(1, 1, 1);
		internal readonly List<Transform> children = new List<Transform>();
		Transform parentPart;

		public Transform parent
		{
			get { return parentPart; }
			set
			{
				if (parentPart != null) parentPart.children.Remove(this);
				parentPart = value;
				if (value != null) value.children.Add(this);
			}
		}

		public void Rotate(Vector3 eulerAngles) { rotation = rotation * Quaternion.Euler(eulerAngles.x, eulerAngles.y, eulerAngles.z); }

		public void LookAt(Vector3 worldPosition) { rotation = Quaternion.LookRotation(worldPosition - position); }
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public readonly Material material = new Material();
	}

	public class Material
	{
		public Texture mainTexture;
		public Vector2 mainTextureOffset;
		internal readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
		public void SetColor(string propertyName, Color color) { colors[propertyName] = color; }
	}

	public class Camera : Behaviour
	{
		public Rect rect = new Rect(0, 0, 1, 1);
		public float orthographicSize = 5;
	}

	public class TextMesh : Component
	{
		public string text;
	}

	/// <summary>A looping source plays until stopped; any other has played out by the next frame, as a blank clip has no length.</summary>
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool loop;
		bool playing;
		int playFrame;

		public bool isPlaying { get { return playing && (loop || Engine.FrameCount == playFrame); } }

		public void Play()
		{
			playing = true;
			playFrame = Engine.FrameCount;
			if (clip != null) Engine.Played.Add(clip.name);
		}

		public void Stop() { playing = false; }
	}
}
