// The start: does Unity's part and no more. It sets the engine stand-in's data folder, registers the
// two scenes, loads "LoadingScreen" and runs frames until the program quits or the time runs out.
// It delivers the player's input, typed lines on its standard input (tap PATH, type PATH TEXT|VALUE, key back,
// wait SECONDS, show [PATH]), taken at the start of a frame, each after the previous line's effects.
// Usage: dotnet run --project host -- [--seconds N] [--data FOLDER]
using System;
using System.Collections.Concurrent;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Host {
	public static class Program {
		static readonly ConcurrentQueue<string> lines = new ConcurrentQueue<string>();
		/// <summary>The next line waits for this frame and this game time.</summary>
		static int nextFrame;
		static float nextTime;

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
			new Thread(() => { for (string line; (line = Console.ReadLine()) != null;) lines.Enqueue(line); }) { IsBackground = true }.Start();
			EngineLoop.AddFrameHook(TakeInput);
			EngineLoop.frameSleep = 15;
			EngineLoop.RunUntil(() => false, seconds);
			var overlay = scene.ui.UiController.overlay;
			Debug.Log("Scene " + SceneManager.GetActiveScene().name + ", user " + drataVio.models.Models.user?.userID
				+ ", fullscreen window '" + (overlay ? overlay.fullscreenWindow.activeTag : "") + "'");
			return 0;
		}

		static void TakeInput() {
			while (EngineLoop.frameCount >= nextFrame && Time.time >= nextTime && lines.TryDequeue(out var line))
				Run(line.Trim());
		}

		static void Run(string line) {
			var words = line.Split(' ', 2);
			string rest = words.Length > 1 ? words[1].Trim() : "";
			if (words[0] == "tap")
				Tap(rest);
			else if (words[0] == "type") {
				var field = rest.Split(' ', 2);
				Type(field[0], field.Length > 1 ? field[1] : "");
			} else if (line == "key back") {
				Input.ReleaseKey(KeyCode.Escape);
				nextFrame = EngineLoop.frameCount + 2;
			} else if (words[0] == "wait" && float.TryParse(rest, NumberStyles.Float, CultureInfo.InvariantCulture, out var s))
				nextTime = Time.time + s;
			else if (line == "show")
				foreach (var root in UnityEngine.Object.FindObjectsOfType<Transform>().Where(t => t.parent == null))
					Show(root);
			else if (words[0] == "show") {
				var go = Find(rest);
				if (go) Show(go.transform);
			} else if (line != "")
				Console.WriteLine(line + ": unknown command");
		}

		/// <summary>A Button answers as under a finger; a 3D object gets the mouse pressed and released at its point on the screen.</summary>
		static void Tap(string path) {
			var go = Find(path);
			if (!go)
				return;
			var button = go.GetComponent<Button>();
			if (button) {
				if (button.interactable) button.onClick.Invoke();
				else Console.WriteLine(path + ": not interactable");
			} else if (go.GetComponent<Selectable>() || go.GetComponent<Graphic>())
				Console.WriteLine(path + ": not a button");
			else if (!Camera.main)
				Console.WriteLine(path + ": no main camera");
			else {
				var collider = go.GetComponent<Collider>();
				Input.Tap(Camera.main.WorldToScreenPoint(collider ? collider.bounds.center : go.transform.position));
				nextFrame = EngineLoop.frameCount + 3;
			}
		}

		/// <summary>An input field's text as typed, then the field loses focus; a slider's value or a dropdown's option index, as a drag or pick sets it.</summary>
		static void Type(string path, string text) {
			var go = Find(path);
			if (!go)
				return;
			var selectable = go.GetComponent<Selectable>();
			if (!(selectable is InputField || selectable is Slider || selectable is Dropdown)) Console.WriteLine(path + ": not an input field, slider or dropdown");
			else if (!selectable.interactable) Console.WriteLine(path + ": not interactable");
			else if (selectable is Slider slider && float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out var value))
				slider.value = value;
			else if (selectable is Dropdown dropdown && int.TryParse(text, out var index))
				dropdown.value = index;
			else if (selectable is InputField field) {
				field.text = text;
				field.onEndEdit.Invoke(field.text);
			} else
				Console.WriteLine(path + ": not a number");
		}

		/// <summary>The one active object whose path from the scene's root ends with PATH; null (said) otherwise.</summary>
		static GameObject Find(string path) {
			var found = UnityEngine.Object.FindObjectsOfType<Transform>().Where(t => ("/" + PathOf(t)).EndsWith("/" + path)).ToList();
			if (found.Count != 1)
				Console.WriteLine(path + ": " + (found.Count == 0 ? "no active object" : found.Count + " active objects have this path"));
			return found.Count == 1 ? found[0].gameObject : null;
		}

		/// <summary>The names from the scene's root; a copy among active siblings of the same name gets its place among them, counted from 1: X(Clone)[2].</summary>
		static string PathOf(Transform t) {
			if (t.parent == null)
				return t.name;
			var same = t.parent.Cast<Transform>().Where(c => c.name == t.name && c.gameObject.activeSelf).ToList();
			return PathOf(t.parent) + "/" + t.name + (same.Count > 1 ? "[" + (same.IndexOf(t) + 1) + "]" : "");
		}

		/// <summary>Each active object's path, with its texts and buttons.</summary>
		static void Show(Transform t) {
			var line = PathOf(t);
			foreach (var c in t.GetComponents<Component>()) {
				if (c is Text text) line += " \"" + text.text.Replace("\n", "\\n") + "\"";
				else if (c is InputField field) line += " \"" + field.text + "\"";
				else if (c is Button button) line += button.interactable ? " [button]" : " [button, not interactable]";
				else if (c is AudioSource audio) line += (audio.isPlaying ? " [playing]" : "") + (audio.mute ? " [muted]" : "");
			}
			Console.WriteLine(line);
			foreach (Transform child in t)
				if (child.gameObject.activeSelf) Show(child);
		}
	}
}
