// The start: does Unity's part and no more. It sets the engine stand-in's data folder, registers the
// two scenes, loads "LoadingScreen" and runs frames until the program quits or the time runs out.
// Usage: dotnet run --project host -- [--seconds N] [--data FOLDER]
using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Host {
	public static class Program {
		public static int Main(string[] args) {
			double seconds = 60;
			string data = Path.Combine(Path.GetTempPath(), "Program-data");
			for (int i = 0; i + 1 < args.Length; i += 2) {
				if (args[i] == "--seconds") seconds = double.Parse(args[i + 1]);
				else if (args[i] == "--data") data = args[i + 1];
			}
			Application.persistentDataPath = data;
			Scenes.Register();
			SceneManager.LoadScene("LoadingScreen");
			EngineLoop.frameSleep = 15;
			EngineLoop.RunUntil(() => false, seconds);
			var overlay = scene.ui.UiController.overlay;
			Debug.Log("Scene " + SceneManager.GetActiveScene().name + ", user " + drataVio.models.Models.user?.userID
				+ ", fullscreen window '" + (overlay ? overlay.fullscreenWindow.activeTag : "") + "'");
			return 0;
		}
	}
}
