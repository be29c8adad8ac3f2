// Stand-in for UnityEngine.GameObject (not Unity itself). Find walks "a/b" paths; a name whose
// first segment starts with one of BlankPrefixes is created blank when the scene lacks it, as the
// scene would hold it. Any other name stays null until it is loaded or created.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class GameObject : Object
	{
		static readonly string[] BlankPrefixes = { "Image_", "Text_", "Object_", "Plane_", "Camera_" };

		public string tag;
		internal bool activeSelf = true;
		internal bool kept;
		internal readonly List<Component> components = new List<Component>();
		readonly Transform transformPart;
		Renderer rendererPart;
		Camera cameraPart;
		TextMesh textPart;

		public GameObject(string name) : this(name, true) { }

		internal GameObject(string name, bool inScene)
		{
			this.name = name;
			transformPart = new Transform { gameObject = this };
			if (inScene) Engine.objects.Add(this);
		}

		public Transform transform { get { return transformPart; } }
		/// <summary>
		/// Made on first use, so never null, unlike Unity's renderer and camera properties, which
		/// give null when the object has none.
		/// </summary>
		public Renderer renderer { get { return rendererPart ?? (rendererPart = new Renderer { gameObject = this }); } }
		public Camera camera { get { return cameraPart ?? (cameraPart = new Camera { gameObject = this }); } }

		internal bool activeInHierarchy
		{
			get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		public void SetActive(bool value) { activeSelf = value; }

		public Component GetComponent(string type)
		{
			// Made on first request, so never null, unlike Unity, which gives null when the
			// TextMesh is absent.
			if (type == "TextMesh") return textPart ?? (textPart = new TextMesh { gameObject = this });
			return components.Find(c => c.GetType().Name == type);
		}

		public T AddComponent<T>() where T : Component, new()
		{
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(Type type)
		{
			Component part = (Component)Activator.CreateInstance(type);
			part.gameObject = this;
			components.Add(part);
			if (part is MonoBehaviour script)
			{
				Engine.scripts.Add(script);
				Engine.Call(script, "Awake");
			}
			return part;
		}

		public static GameObject Find(string path) { return Find(path, true); }

		internal static GameObject Find(string path, bool createBlank)
		{
			string[] names = path.Split('/');
			bool blank = createBlank && Array.Exists(BlankPrefixes, p => names[0].StartsWith(p, StringComparison.Ordinal));
			GameObject found = null;
			foreach (GameObject go in Engine.objects)
			{
				if (go.name == names[0] && (found == null || go.activeInHierarchy && !found.activeInHierarchy)) found = go;
			}
			if (found == null && blank) found = new GameObject(names[0]);
			for (int i = 1; found != null && i < names.Length; i++)
			{
				Transform child = found.transform.children.Find(t => t.gameObject.name == names[i]);
				if (child == null && blank)
				{
					child = new GameObject(names[i]).transform;
					child.parent = found.transform;
				}
				found = child == null ? null : child.gameObject;
			}
			return found != null && found.activeInHierarchy ? found : null;
		}

		/// <summary>
		/// An undefined tag gives an empty array here; Unity throws.
		/// </summary>
		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			return Engine.objects.FindAll(go => go.tag == tag && go.activeInHierarchy).ToArray();
		}

		internal GameObject Clone(Transform parent)
		{
			GameObject copy = new GameObject(parent == null ? name + "(Clone)" : name);
			copy.tag = tag;
			copy.activeSelf = activeSelf;
			copy.transform.position = transform.position;
			copy.transform.rotation = transform.rotation;
			copy.transform.localScale = transform.localScale;
			copy.transform.parent = parent;
			if (rendererPart != null)
			{
				copy.renderer.enabled = rendererPart.enabled;
				copy.renderer.material.mainTexture = rendererPart.material.mainTexture;
				copy.renderer.material.mainTextureOffset = rendererPart.material.mainTextureOffset;
			}
			foreach (Transform child in transform.children.ToArray()) child.gameObject.Clone(copy.transform);
			return copy;
		}

		internal void DestroyTree()
		{
			foreach (Transform child in transform.children.ToArray()) child.gameObject.DestroyTree();
			transform.parent = null;
			destroyed = true;
			Engine.objects.Remove(this);
		}
	}
}
