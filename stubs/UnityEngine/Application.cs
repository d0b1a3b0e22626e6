// Stand-in for Unity's Application and RuntimePlatform (UnityEngine), written for this project: levels built by registered code.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum RuntimePlatform
	{
		WindowsPlayer = 2,
		WindowsWebPlayer = 5,
		WindowsEditor = 7,
		Android = 11
	}

	public static class Application
	{
		static List<string> levelNames = new List<string>();
		static List<Action> levelBuilders = new List<Action>();
		static string levelName = "";
		static bool loading;

		public static string loadedLevelName
		{
			get { return levelName; }
		}

		public static RuntimePlatform platform
		{
			// Always Android here, on any machine; Unity gives the platform actually running.
			get { return RuntimePlatform.Android; }
		}

		public static void RegisterLevel(string name, Action build)
		{
			int i = levelNames.IndexOf(name);
			if (i >= 0)
				levelBuilders[i] = build;
			else
			{
				levelNames.Add(name);
				levelBuilders.Add(build);
			}
		}

		public static void LoadLevel(string name)
		{
			if (Engine.inFrame || loading || Engine.callDepth > 0)
				Engine.pendingLevel = name;
			else
				DoLoadLevel(name);
		}

		internal static void DoLoadLevel(string name)
		{
			int index = levelNames.IndexOf(name);
			if (index < 0)
			{
				Debug.LogError("Level '" + name + "' (-1) couldn't be loaded because it has not been added to the build settings.");
				return;
			}
			loading = true;
			Engine.ProcessDestroys();
			List<GameObject> kept = new List<GameObject>();
			foreach (GameObject go in Engine.objects.ToArray())
				if (!go.destroyed && !go.isAsset && go.tr.parentTr == null)
				{
					if (go.kept)
						kept.Add(go);
					else
						Object.DestroyImmediate(go);
				}
			Engine.deferDepth++;
			try
			{
				levelBuilders[index]();
			}
			catch (Exception e)
			{
				Engine.LogException(e);
			}
			finally
			{
				Engine.deferDepth--;
			}
			levelName = name;
			Engine.Wake(new List<GameObject>(Engine.objects));
			foreach (GameObject root in kept)
				if (!root.destroyed)
				{
					List<GameObject> list = new List<GameObject>();
					Engine.Subtree(root.tr, list);
					foreach (GameObject go in list)
						if (Engine.Live(go))
							foreach (Component c in go.components.ToArray())
								if (c is MonoBehaviour && !c.destroyed)
									Engine.Call(c, "OnLevelWasLoaded", true, index);
				}
			loading = false;
			if (Engine.pendingLevel != null && !Engine.inFrame)
			{
				string next = Engine.pendingLevel;
				Engine.pendingLevel = null;
				DoLoadLevel(next);
			}
		}

		internal static void ResetLevel()
		{
			levelName = "";
			loading = false;
		}

		public static void OpenURL(string url)
		{
			// Only writes the URL out; Unity opens it in a browser.
			Console.Out.WriteLine("open URL: " + url);
		}

		public static void Quit()
		{
			// Only writes out and the program goes on; a Unity player closes.
			Console.Out.WriteLine("quit");
		}
	}
}
