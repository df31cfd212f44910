/*
 * Keeps the game's sprite and texture arrays, assigned in the inspector, and in OnEnable turns
 * each into a Bundle keyed by the asset's name, parsed to an int for the int-keyed bundles. Awake
 * keeps the object across scene loads and stores it as the static instance that the translate
 * helpers take their fallbacks from. LoadResourceEvent lets callers wait for that work: handlers
 * added before it finishes are queued, called once and cleared, while handlers added afterwards
 * run at once.
 */
using scene;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace scene {

	/*
	 * Simple container class that only holds references to objects used at runtime.
	 * This makes it easier to inspect the game for its resources and to find missing or unused assets.
	 * It is loaded from the very start and will not be destroyed.
	 */
	public class ResourceHolder : MonoBehaviour {
		/// <summary>
		/// Set in Awake; the translate helpers read emptySprite and emptyTexture2D from it, which
		/// works because Unity runs Awake before OnEnable.
		/// </summary>
		private static ResourceHolder _instance;
		public delegate void LoadResourceDelegate(ResourceHolder resources);
		/// <summary>
		/// Handlers waiting for the first OnEnable; they are fired there and the field is set to
		/// null, so each one runs once.
		/// </summary>
		private static LoadResourceDelegate _loadResource;

		// event for registering to the instance, called after OnEnable
		public static event LoadResourceDelegate LoadResourceEvent {
			add {
				// Once _loaded is true the handler runs immediately and is never stored, so
				// removing it later changes nothing.
				if (_instance != null && _instance._loaded) {
					// call the event immediately if the instance is already loaded
					value(_instance);
				} else {
					_loadResource += value;
				}
			}
			remove {
				_loadResource -= value;
			}
		}

		/// <summary>
		/// Dictionary wrapper whose indexer never throws on a missing key: it logs an error and
		/// returns the fallback given at construction, which may be null.
		/// </summary>
		public class Bundle<K, V> : IEnumerable<KeyValuePair<K, V>> where V : class {
			private readonly Dictionary<K, V> _dict;
			private readonly V _fallback;

			public Bundle(V fallback = null) {
				_dict = new Dictionary<K, V>();
				_fallback = fallback;
			}

			public Bundle(int capacity, V fallback = null) {
				_dict = new Dictionary<K, V>(capacity);
				_fallback = fallback;
			}

			/// <summary>
			/// Keeps the given dictionary itself, so later changes made to it show through the
			/// bundle.
			/// </summary>
			public Bundle(Dictionary<K, V> dict, V fallback = null) {
				_dict = dict;
				_fallback = fallback;
			}

			IEnumerator IEnumerable.GetEnumerator() {
				return _dict.GetEnumerator();
			}

			/// <summary>
			/// Dictionary.Add throws on a duplicate key, so two assets with the same name in one
			/// array make OnEnable fail.
			/// </summary>
			public void Add(K k, V v) {
				_dict.Add(k, v);
			}

			public int Count {
				get {
					return _dict.Count;
				}
			}

			public V this[K k] {
				get {
					V result;
					// For a bundle built from sprites named 1 and 2, looking up 3 logs "couldn't
					// find key '3'" and returns the empty sprite.
					if (!_dict.TryGetValue(k, out result)) {
						Debug.LogError("couldn't find key '" + k + "'");
						return _fallback;
					}
					return result;
				}
			}

			public IEnumerator<KeyValuePair<K, V>> GetEnumerator() {
				return _dict.GetEnumerator();
			}
		}

		public Sprite[] achievements;
		public Bundle<int, Sprite> achievementsNamed;
		public Sprite[] quests;
		public Bundle<int, Sprite> questsNamed;
		public Sprite[] ranks;
		public Bundle<int, Sprite> ranksNamed;
		public Sprite[] challengeRanks;
		public Bundle<int, Sprite> challengeRanksNamed;
		public Sprite[] resources;
		public Bundle<string, Sprite> resourcesNamed;

		public Sprite[] mapImages;
		public Bundle<int, Sprite> mapImagesNamed;

		public Sprite[] buildings;
		public Bundle<string, Sprite> buildingsNamed;
		public Sprite[] buildingIcons;
		public Bundle<string, Sprite> buildingIconsNamed;

		public Sprite[] units;
		public Bundle<string, Sprite> unitsNamed;
		public Sprite[] unitIcons;
		public Bundle<string, Sprite> unitIconsNamed;
		public Sprite[] unitIconsGreen;
		public Bundle<string, Sprite> unitIconsGreenNamed;
		public Sprite[] unitIconsRed;
		public Bundle<string, Sprite> unitIconsRedNamed;

		public Sprite[] paymentBgCoins;
		public Bundle<string, Sprite> paymentBgCoinsNamed;
		public Sprite[] paymentCoins;
		public Bundle<string, Sprite> paymentCoinsNamed;
		public Sprite[] boosterIcons;
		public Bundle<string, Sprite> boosterIconsNamed;

		public Sprite[] logoGroupBackground;
		public Bundle<int, Sprite> logoGroupBackgroundNamed;
		public Sprite[] logoGroupForeground;
		public Bundle<int, Sprite> logoGroupForegroundNamed;
		public Sprite[] logoGroupMiddle;
		public Bundle<int, Sprite> logoGroupMiddleNamed;
		public Sprite[] logoGroupColor;
		public Bundle<int, Sprite> logoGroupColorNamed;
		public Sprite[] premiumIcons;
		public Bundle<string, Sprite> premiumIconsNamed;
		public Sprite[] durationIcons;
		public Bundle<string, Sprite> durationIconsNamed;
		public Sprite[] unitBonusImages;
		public Bundle<string, Sprite> unitBonusImagesNamed;
		public Sprite[] unitBonusIcons;
		public Bundle<string, Sprite> unitBonusIconsNamed;
		public Sprite[] unitSkins;
		public Bundle<string, Sprite> unitSkinsNamed;

		public Texture2D[] unitTextures;
		public Bundle<string, Texture2D> unitTexturesNamed;

		/// <summary>
		/// No bundle is built for groupMemberStatus in OnEnable; it stays an array indexed by
		/// position.
		/// </summary>
		public Sprite[] groupMemberStatus;

		public Sprite[] decorationImages;
		public Bundle<int, Sprite> decorationImagesNamed;

		public Sprite[] decorationWareImages;
		public Bundle<string, Sprite> decorationWareImagesNamed;

		public Sprite[] rewardImages;
		public Bundle<string, Sprite> rewardImagesNamed;

		public Sprite[] avatarBg;
		public Bundle<int, Sprite> avatarBgNamed;
		public Sprite[] avatarFrame;
		public Bundle<int, Sprite> avatarFrameNamed;
		public Sprite[] avatarItems;
		public Bundle<int, Sprite> avatarItemsNamed;
		public Sprite[] avatarHands;
		public Bundle<int, Sprite> avatarHandsNamed;

		public Texture2D[] patchBackground;
		public Bundle<int, Texture2D> patchBackgroundNamed;
		public Texture2D[] patchMiddle;
		public Bundle<int, Texture2D> patchMiddleNamed;
		public Texture2D[] patchForeground;
		public Bundle<int, Texture2D> patchForegroundNamed;

		/// <summary>
		/// Fallbacks handed to every bundle built in OnEnable and returned for unknown keys.
		/// </summary>
		public Sprite emptySprite;
		public Texture2D emptyTexture2D;

		private void Awake() {
			// Keeps this object alive across scene loads, so the bundles built here outlast the
			// loading scene.
			DontDestroyOnLoad(this);
			_instance = this;
		}

		/// <summary>
		/// Set at the end of OnEnable; until then LoadResourceEvent queues handlers instead of
		/// calling them.
		/// </summary>
		private bool _loaded;

		public delegate void SpriteHelperDelegate(Sprite sprite);

		/// <summary>
		/// Rebuilds every bundle each time the component is enabled, replacing whatever bundles the
		/// fields held before.
		/// </summary>
		private void OnEnable() {
			TranslateSprites(achievements, ref achievementsNamed);
			TranslateSprites(quests, ref questsNamed);
			TranslateSprites(ranks, ref ranksNamed);
			TranslateSprites(challengeRanks, ref challengeRanksNamed);
			TranslateSprites(resources, ref resourcesNamed);
			TranslateSprites(mapImages, ref mapImagesNamed);
			TranslateSprites(buildings, ref buildingsNamed);
			TranslateSprites(buildingIcons, ref buildingIconsNamed);
			TranslateSprites(units, ref unitsNamed);
			TranslateSprites(unitIcons, ref unitIconsNamed);
			TranslateSprites(unitIconsGreen, ref unitIconsGreenNamed);
			TranslateSprites(unitIconsRed, ref unitIconsRedNamed);
			TranslateSprites(paymentBgCoins, ref paymentBgCoinsNamed);
			TranslateSprites(paymentCoins, ref paymentCoinsNamed);
			TranslateSprites(boosterIcons, ref boosterIconsNamed);
			TranslateSprites(logoGroupBackground, ref logoGroupBackgroundNamed);
			TranslateSprites(logoGroupMiddle, ref logoGroupMiddleNamed);
			TranslateSprites(logoGroupForeground, ref logoGroupForegroundNamed);
			TranslateSprites(logoGroupColor, ref logoGroupColorNamed);
			TranslateSprites(premiumIcons, ref premiumIconsNamed);
			TranslateSprites(durationIcons, ref durationIconsNamed);
			TranslateSprites(unitBonusImages, ref unitBonusImagesNamed);
			TranslateSprites(unitBonusIcons, ref unitBonusIconsNamed);
			TranslateSprites(unitSkins, ref unitSkinsNamed);
			TranslateTextures(unitTextures, ref unitTexturesNamed);
			TranslateSprites(decorationImages, ref decorationImagesNamed);
			TranslateSprites(decorationWareImages, ref decorationWareImagesNamed);
			TranslateSprites(rewardImages, ref rewardImagesNamed);
			TranslateSprites(avatarBg, ref avatarBgNamed);
			TranslateSprites(avatarFrame, ref avatarFrameNamed);
			TranslateSprites(avatarItems, ref avatarItemsNamed);
			TranslateSprites(avatarHands, ref avatarHandsNamed);
			TranslateTextures(patchBackground, ref patchBackgroundNamed);
			TranslateTextures(patchMiddle, ref patchMiddleNamed);
			TranslateTextures(patchForeground, ref patchForegroundNamed);
			// Marked loaded only after every bundle is built, so no handler sees a partly filled
			// set.
			_loaded = true;
			if (_loadResource != null) {
				// Queued handlers receive the instance, then the queue is cleared so a later
				// OnEnable doesn't call them again.
				_loadResource(_instance);
				_loadResource = null;
			}
		}

		/// <summary>
		/// Replaces target with a fresh bundle sized to the array and keyed by each sprite's name;
		/// a null array or null entry throws.
		/// </summary>
		private static void TranslateSprites(Sprite[] origin, ref Bundle<string, Sprite> target) {
			target = new Bundle<string, Sprite>(origin.Length, _instance.emptySprite);
			foreach (var sprite in origin) {
				target.Add(sprite.name, sprite);
			}
		}

		/// <summary>
		/// int.Parse throws a FormatException for a name that isn't a whole number, so every asset
		/// in an int-keyed array must be named by a number; a sprite named 07 is stored under key
		/// 7.
		/// </summary>
		private static void TranslateSprites(Sprite[] origin, ref Bundle<int, Sprite> target) {
			target = new Bundle<int, Sprite>(origin.Length, _instance.emptySprite);
			foreach (var sprite in origin) {
				target.Add(int.Parse(sprite.name), sprite);
			}
		}

		private static void TranslateTextures(Texture2D[] origin, ref Bundle<int, Texture2D> target) {
			target = new Bundle<int, Texture2D>(origin.Length, _instance.emptyTexture2D);
			foreach (var texture in origin) {
				target.Add(int.Parse(texture.name), texture);
			}
		}

		/// <summary>
		/// Same as the string-keyed sprite version, but falling back to emptyTexture2D for unknown
		/// keys.
		/// </summary>
		private static void TranslateTextures(Texture2D[] origin, ref Bundle<string, Texture2D> target) {
			target = new Bundle<string, Texture2D>(origin.Length, _instance.emptyTexture2D);
			foreach (var texture in origin) {
				target.Add(texture.name, texture);
			}
		}


	}

}
