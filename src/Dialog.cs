/*
 * Shows a shared modal dialog with a title, a message and one or two buttons. Every static Show
 * overload ends in the six-argument one. That overload adds a handler to
 * UiController.InitializedEvent, and the handler fills the overlay's dialog through Prepare and
 * activates it. ConfirmBuy opens the coin shop when the user has too few coins, and otherwise asks
 * a yes or no question.
 */
using UnityEngine;
using UnityEngine.UI;
using drataVio.core;
using drataVio.core.actions;
using drataVio.models;
using drataVio.models.types;
using scene.ui;

public class Dialog : MonoBehaviour {
	public Text title;
	public Text message;
	public Button btn1;
	public Text btn1text;
	public Button btn2;
	public Text btn2text;
	public Animator bgAnimator;
	public Animator contentAnimator;

	public delegate void Callback(Dialog dialog);
	/// <summary>
	/// Used when a caller gives no callback. It only plays the slide-out animations and raises
	/// OnSlideOut.
	/// </summary>
	private static readonly Callback DEFAULT_CALLBACK = dialog => dialog.SlideOut();
	public static event Callback OnSlideOut;

	public static Dialog GetInstance() {
		return UiController.overlay.dialog;
	}

	public static void Show(string title, string message) {
		Show(title, message, Models.i18n.Get("ok"), DEFAULT_CALLBACK, null, null);
	}

	public static void Show(string title, string message, string caption) {
		Show(title, message, caption, DEFAULT_CALLBACK, null, null);
	}

	public static void Show(string title, string message, string caption, Dialog.Callback callback) {
		Show(title, message, caption, callback, null, null);
	}

	/// <summary>
	/// The second button gets DEFAULT_CALLBACK, so it only dismisses the dialog.
	/// </summary>
	public static void Show(string title, string message, string btn1caption, Callback btn1callback, string btn2caption) {
		Show(title, message, btn1caption, btn1callback, btn2caption, DEFAULT_CALLBACK);
	}

	public static void Show(string title, string message, string btn1caption, Callback btn1callback,
			string btn2caption, Callback btn2callback) {
		// The dialog is filled and shown inside this handler, when UiController raises the event,
		// not during this call.
		UiController.InitializedEvent += () => {
			GetInstance().Prepare(title, message, btn1caption, btn1callback, btn2caption, btn2callback).Show();
		};
	}

	public static void ConfirmBuy<T>(int coins, AbstractUpdate<T> onConfirm, string title = null,
		string message = null) where T : Result {
		// Only a price above the user's coin balance opens the coin shop. An equal price goes on
		// to the dialog. Example: 500 coins with 400 held shows the shop and returns.
		if (coins > Models.user.coin) {
			UiController.overlay.ShowCoinShop();
			return;
		}
		// A null title or message falls back to localized defaults. The price is formatted with N0
		// grouping, so 1500 becomes 1,500 in an English culture.
		Show(title ?? Models.i18n.Get("buy.confirm.title"),
				message ?? Models.i18n.Get("buy.confirm.text", "price", coins.ToString("N0")),
				Models.i18n.Get("yes"), dialog => {
					dialog.SlideOut();
					onConfirm.Run();
				},
				Models.i18n.Get("no"));
	}

	private void Show() {
		this.gameObject.SetActive(true);
	}

	private void Hide() {
		this.gameObject.SetActive(false);
	}
		
	/// <summary>
	/// Called by an animation event. The object stays active only while the current state is
	/// DialogFadeIn, so an event from any other state deactivates the dialog.
	/// </summary>
	public void MaybeHide(AnimationEvent e) {
		this.gameObject.SetActive(e.animatorStateInfo.IsName("DialogFadeIn"));
	}

	public void SlideIn() {
		bgAnimator.Play("DialogFadeIn");
		contentAnimator.Play("DialogSlideIn");
	}

	public void SlideOut() {
		bgAnimator.Play("DialogFadeOut");
		contentAnimator.Play("DialogSlideOut");
		if (OnSlideOut != null) {
			OnSlideOut(this);
		}
	}

	/// <summary>
	/// Resets both buttons each time the dialog is reused. Listeners are removed before new ones
	/// are added so earlier callbacks do not pile up, and interactable is restored after a previous
	/// click turned it off.
	/// </summary>
	private Dialog Prepare(string titleText, string messageText, string btn1caption, Callback btn1callback,
			string btn2caption, Callback btn2callback) {
		title.text = titleText;
		message.text = messageText;
		btn1.SetActive(true);
		btn1.interactable = true;
		btn1text.text = btn1caption;
		btn1.onClick.RemoveAllListeners();
		btn1.onClick.AddListener(() => {
			// Turning the button off first stops a second click from running the callback again.
			btn1.interactable = false;
			btn1callback(this);
		});
		// A null second callback hides the second button and drops its listeners, and its caption
		// is ignored.
		if (btn2callback == null) {
			btn2.SetActive(false);
			btn2.onClick.RemoveAllListeners();
		} else {
			btn2.SetActive(true);
			btn2.interactable = true;
			btn2text.text = btn2caption;
			btn2.onClick.RemoveAllListeners();
			btn2.onClick.AddListener(() => {
				btn2.interactable = false;
				btn2callback(this);
			});
		}
		return this;
	}
}
