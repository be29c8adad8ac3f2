// Stand-ins for Unity's assets (not Unity itself): Texture and AudioClip are named blanks, and
// Resources.Load reads text assets from Resources/ under Application.dataPath; a prefab path gives
// a blank GameObject outside the scene, its blank texture named after it, and any other path a
// blank Texture.
using System.IO;

namespace UnityEngine
{
	public class Texture : Object
	{
		public Texture(string name) { this.name = name; }
	}

	public class AudioClip : Object
	{
		public AudioClip(string name) { this.name = name; }
	}

	public class TextAsset : Object
	{
		public string text { get; internal set; }
	}

	public static class Resources
	{
		public static Object Load(string path)
		{
			string folder = Path.Combine(Application.dataPath, "Resources", Path.GetDirectoryName(path));
			string last = Path.GetFileName(path);
			if (Directory.Exists(folder))
			{
				foreach (string file in Directory.GetFiles(folder, last + ".*"))
				{
					return new TextAsset { name = last, text = File.ReadAllText(file) };
				}
			}
			if (path.StartsWith("Prefabs/"))
			{
				GameObject prefab = new GameObject(last, false);
				prefab.renderer.material.mainTexture = new Texture(last);
				return prefab;
			}
			return new Texture(path);
		}
	}
}
