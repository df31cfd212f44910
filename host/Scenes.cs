// The two scenes as Unity would load them, built in code: the objects whose fields the program reads
// on its way from the loading screen to the game. Art is blank; nothing renders.
using System;
using System.Reflection;
using drataVio;
using drataVio.core;
using prefabs;
using scene;
using scene.ui;
using UnityEngine;
using UnityEngine.UI;

namespace Host {
	public static class Scenes {
		public static void Register() {
			EngineLoop.RegisterScene("LoadingScreen", BuildLoadingScreen);
			EngineLoop.RegisterScene("Game", BuildGame);
		}

		public static void BuildLoadingScreen() {
			var root = Root("LoadingScreen");
			var errors = Add<ErrorController>(root, "Errors");
			var loading = Add<LoadingScreenController>(root, "Loading");
			loading.errorController = errors;
			var app = Add<App>(root, "App");
			app.loadingScreenController = loading;
			app.errorController = errors;
			app.facebook = app.gameObject.AddComponent<FacebookController>();
			root.SetActive(true);
		}

		public static void BuildGame() {
			var root = Root("Game");
			var ui = Add<UiController>(root, "UI");
			ui._headUpDisplay = Add<HeadUpDisplayController>(ui.gameObject, "HeadUpDisplay");
			var overlay = ui._overlay = Add<OverlayController>(ui.gameObject, "Overlay");
			overlay.dialog = Add<Dialog>(overlay.gameObject, "Dialog");
			overlay.dialog.gameObject.SetActive(false);
			overlay.feedback = Add<FeedbackController>(overlay.gameObject, "Feedback");
			overlay.feedback.tutorialFeedbackPrefab = Prefab<TutorialFeedback>("TutorialFeedback");
			overlay.feedback.showContainer.SetActive(true);
			var fullscreen = overlay.fullscreenWindow = Add<FullscreenWindowController>(overlay.gameObject, "FullscreenWindow");
			var nameOrLogin = Add<NameOrLogin>(fullscreen.gameObject, "NameOrLogin").gameObject;
			nameOrLogin.tag = "nameOrLogin";
			nameOrLogin.SetActive(false);
			fullscreen.gameObject.SetActive(false);
			ui._content = Add<ContentController>(ui.gameObject, "Content");
			ui._content.window = Add<Window>(ui._content.gameObject, "Window");
			ui._content.window.content.SetActive(true);
			var game = Add<GameController>(root, "GameController");
			game.views = new AView[0];
			game.chatOverlay = Add<ChatOverlay>(root, "ChatOverlay");
			game.chatOverlay.messageScroller = Scroller<ChatMessageScroller, ChatWindowMessage>(game.chatOverlay.gameObject);
			root.SetActive(true);
		}

		/// <summary>A scroll view whose content is the scroller, with rows copied from one of TRow.</summary>
		public static TScroller Scroller<TScroller, TRow>(GameObject parent) where TScroller : Component where TRow : Component {
			var scroller = Add<TScroller>(Add<ScrollRect>(parent, "Scroll View").gameObject, "Content");
			scroller.GetComponent<InfiniteScroll>().itemBase = Add<TRow>(scroller.gameObject, "Row").GetComponent<RectTransform>();
			return scroller;
		}

		static GameObject _prefabs;
		/// <summary>Made again for a scene built after the engine's reset (tests) destroyed it.</summary>
		static GameObject prefabs => _prefabs ? _prefabs : _prefabs = Root("Prefabs");

		static GameObject Root(string name) {
			var go = new GameObject(name);
			go.SetActive(false);
			return go;
		}

		/// <summary>A child object with the component; its unset object fields get objects of their own.</summary>
		public static T Add<T>(GameObject parent, string name) where T : Component {
			return (T)Add(typeof(T), parent, name, 0);
		}

		static Component Add(Type type, GameObject parent, string name, int depth) {
			var go = new GameObject(name);
			go.transform.SetParent(parent.transform, false);
			var component = go.AddComponent(type);
			// As Unity's UI menu makes them: a button drawn by its own image, a slider with a fill image.
			if (component is Selectable selectable)
				selectable.targetGraphic = go.AddComponent<Image>();
			if (component is Slider slider)
				slider.fillRect = Add(typeof(Image), go, "Fill", 3).GetComponent<RectTransform>();
			foreach (var added in go.GetComponents<Component>())
				FillFields(added, depth);
			return component;
		}

		/// <summary>A prefab as Unity keeps it: outside the scene, inactive, instantiated by the program.</summary>
		static T Prefab<T>(string name) where T : Component {
			var prefab = Add<T>(prefabs, name);
			UnityEngine.Object.DontDestroyOnLoad(prefabs);
			return prefab;
		}

		/// <summary>
		/// The links a scene holds: each unset GameObject or component field gets a child object with
		/// that component, down to a few levels; plain objects and the program's own components start
		/// hidden, as the scene keeps its panels, windows and views until the program shows them. Prefabs, arrays and
		/// abstract types stay unset.
		/// </summary>
		static void FillFields(Component component, int depth) {
			if (depth >= 3)
				return;
			foreach (var field in component.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public)) {
				var type = field.FieldType;
				if (field.GetValue(component) != null || field.Name.EndsWith("Prefab") || type.IsAbstract
					|| !(type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type)))
					continue;
				var child = Add(type == typeof(GameObject) ? typeof(Transform) : type, component.gameObject, field.Name, depth + 1);
				if (type == typeof(GameObject) || type.Assembly == typeof(App).Assembly)
					child.gameObject.SetActive(false);
				field.SetValue(component, type == typeof(GameObject) ? child.gameObject : (object)child);
			}
		}
	}
}
