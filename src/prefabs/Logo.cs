/*
 * Shows the logo for any kind of profile by visiting it. Each Visit method finds or creates the
 * matching child logo and scales it to fill this transform. GetImage deactivates every other
 * child, so only one kind of logo shows. Users and groups get their image data and, when
 * profileLink was true, a button that plays a sound and opens the profile. NPC and admin logos get
 * no data and a disabled button. SetData must store profileLink before calling Accept, because the
 * visits read it.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using drataVio.core;
using drataVio.models.profiles;
using scene;
using scene.audio;
using scene.ui;

namespace prefabs {
	public class Logo : MonoBehaviour, IProfileView {
		public AvatarLogo avatarLogoPrefab;
		public SimpleLogo simpleLogoPrefab;
		public NpcLogo npcLogoPrefab;
		public AdminLogo adminLogoPrefab;
		public Button button;
		public bool isUser;
		public bool isGroup;
		public bool isNpc;
		public bool isAdmin;

		private bool _profileLink = true;

		public void SetData(IProfile profile, bool profileLink = true) {
			_profileLink = profileLink;
			profile.Accept(this);
		}

		public void Visit(IUserProfile profile) {
			var image = GetImage<AvatarLogo>();
			if (image == null) {
				image = gameObject.AddInstance(avatarLogoPrefab);
				ScaleToParent(transform, image.transform);
			}
			image.SetData(profile.image);
			// ResetButton clears earlier listeners and turns the button off, so the button stays
			// inert when profileLink is false.
			ResetButton();
			if (_profileLink) {
				button.onClick.AddListener(() => {
					Sound.WINDOW_OPEN.Play();
					UserHelpers.DisplayProfile(profile);
				});

				button.interactable = true;
				button.transition = Selectable.Transition.ColorTint;
				button.targetGraphic = image.frame;
			}
			isUser = true;
		}

		public void Visit(IGroupProfile profile) {
			var image = GetImage<SimpleLogo>();
			if (image == null) {
				image = gameObject.AddInstance(simpleLogoPrefab);
				ScaleToParent(transform, image.transform);
			}
			image.SetData(profile.image);
			ResetButton();
			if (_profileLink) {
				button.onClick.AddListener(() => {
					Sound.WINDOW_OPEN.Play();
					GroupHelpers.DisplayProfile(profile);
				});
				button.interactable = true;
				button.transition = Selectable.Transition.ColorTint;
				button.targetGraphic = image.backgroundImage;
			}
			isGroup = true;
		}

		public void Visit(INpcProfile profile) {
			var image = GetImage<NpcLogo>();
			if (image == null) {
				image = gameObject.AddInstance(npcLogoPrefab);
				ScaleToParent(transform, image.transform);
			}
			ResetButton();
			isNpc = true;
		}

		public void Visit(IAdminProfile profile) {
			var image = GetImage<AdminLogo>();
			if (image == null) {
				image = gameObject.AddInstance(adminLogoPrefab);
				ScaleToParent(transform, image.transform);
			}
			ResetButton();
			isAdmin = true;
		}

		/// <summary>
		/// An existing first child is scaled to this transform at startup; children added later are
		/// scaled in Visit instead.
		/// </summary>
		private void Awake() {
			if (!button) {
				throw new System.InvalidOperationException("no button for Logo = " + gameObject.GetPath());
			}
			if (transform.childCount >= 1) {
				ScaleToParent(transform, transform.GetChild(0));
			}
			var colors = button.colors;
			colors.highlightedColor = UiController.HIGHLIGHTED_COLOR;
			colors.pressedColor = UiController.PRESSED_COLOR;
			button.colors = colors;
		}

		/// <summary>
		/// Returns the single child holding T, or null if there is none, and throws if two children
		/// hold it. Each child's active state is set during the scan: active if it holds T,
		/// inactive otherwise. Example: with children Avatar and Simple and T = SimpleLogo, only
		/// Simple stays active.
		/// </summary>
		private T GetImage<T>() where T : MonoBehaviour {
			T result = null;
			for (int i = 0, n = transform.childCount; i < n; ++i) {
				var child = transform.GetChild(i);
				var imageHolder = child.GetComponent<T>();
				if (imageHolder) {
					if (result) {
						throw new System.InvalidOperationException("more than one "
								+ typeof(T)
								+ " found (image = " + result.GetPath()
								+ ", comp = " + imageHolder.GetPath());
					}
					result = imageHolder;
				}
				child.SetActive(imageHolder);
			}
			return result;
		}

		private void ResetButton() {
			button.onClick.RemoveAllListeners();
			button.interactable = false;
			button.transition = Selectable.Transition.None;
		}

		/// <summary>
		/// Scales the child so its rect matches the parent's size. Example: a 100x50 parent and a
		/// 200x200 child give a scale of (0.5, 0.25, 1). Both transforms must be RectTransforms,
		/// and the ratio uses rect sizes, not the current scale.
		/// </summary>
		public static void ScaleToParent(Transform parentTx, Transform childTx) {
			var parentTransform = parentTx as RectTransform;
			var childTransform = childTx as RectTransform;
			childTransform.localScale = new Vector3(
					parentTransform.rect.width / childTransform.rect.width,
					parentTransform.rect.height / childTransform.rect.height,
					1f);
		}
	}
}
