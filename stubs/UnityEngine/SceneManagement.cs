// Stand-in for UnityEngine.SceneManagement: a scene is what the builder registered under its name
// with EngineLoop.RegisterScene builds; loading one destroys the objects not kept by DontDestroyOnLoad.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		public string name { get; internal set; }
		public bool isLoaded { get { return name != null; } }
	}

	public static class SceneManager
	{
		internal static Scene active;
		static readonly List<(string name, AsyncOperation op)> pending = new List<(string, AsyncOperation)>();

		public static Scene GetActiveScene() { return active; }

		public static void LoadScene(string sceneName) { Build(sceneName); }

		/// <summary>The scene is built at the start of the next frame.</summary>
		public static AsyncOperation LoadSceneAsync(string sceneName)
		{
			var op = new AsyncOperation();
			pending.Add((sceneName, op));
			return op;
		}

		internal static void RunPendingLoads()
		{
			foreach (var load in pending.ToList())
			{
				pending.Remove(load);
				Build(load.name);
				load.op.isDone = true;
			}
		}

		static void Build(string sceneName)
		{
			if (!EngineLoop.scenes.TryGetValue(sceneName, out var build))
			{
				Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been registered.");
				return;
			}
			foreach (var go in EngineLoop.AllObjects().Where(g => g.transform.parent == null && !g.keepOnLoad))
				go.DestroyNow();
			active = new Scene { name = sceneName };
			Debug.Log("Scene '" + sceneName + "' loaded");
			build();
		}
	}
}
