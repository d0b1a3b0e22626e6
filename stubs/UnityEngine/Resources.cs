// Stand-in for Unity's Resources and TextAsset (UnityEngine), written for this project: prefabs built by registered code, text files from the Resources folder.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		internal string content = "";

		public string text
		{
			get { return content; }
		}

		public byte[] bytes
		{
			get { return System.Text.Encoding.UTF8.GetBytes(content); }
		}
	}

	public static class Resources
	{
		static Dictionary<string, Func<GameObject>> builders = new Dictionary<string, Func<GameObject>>();
		static Dictionary<string, GameObject> built = new Dictionary<string, GameObject>();

		public static void Register(string path, Func<GameObject> build)
		{
			builders[path] = build;
			built.Remove(path);
		}

		public static Object Load(string path)
		{
			GameObject prefab;
			if (built.TryGetValue(path, out prefab) && prefab != null)
				return prefab;
			Func<GameObject> build;
			if (builders.TryGetValue(path, out build))
			{
				Engine.assetDepth++;
				try
				{
					prefab = build();
				}
				finally
				{
					Engine.assetDepth--;
				}
				built[path] = prefab;
				return prefab;
			}
			// A file with this name under Resources beside the program loads as a TextAsset,
			// whatever its type; Unity returns each file as its imported type, such as a texture.
			string file = Path.Combine(AppContext.BaseDirectory, "Resources", path);
			string dir = Path.GetDirectoryName(file);
			if (!Directory.Exists(dir))
				return null;
			foreach (string f in Directory.GetFiles(dir, Path.GetFileName(file) + ".*"))
			{
				TextAsset asset = new TextAsset();
				asset.name = Path.GetFileName(file);
				asset.content = File.ReadAllText(f);
				return asset;
			}
			return null;
		}

		internal static void ClearCache()
		{
			built.Clear();
		}
	}
}
