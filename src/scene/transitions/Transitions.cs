/*
 * Four view transitions that differ in whether the screen fades and whether the camera pans.
 * Static helpers pass a shared transition instance to GameController for pushing, replacing or
 * going back. Every transition calls origin.OnLeave before target.OnEnter, and the returned
 * promise settles when the fade or pan finishes.
 */
using System;
using drataVio.tutorial;
using scene.ui;

namespace scene.transitions {
	public sealed class FadeAndPanTransition : ATransition {

		protected override RSG.IPromise DoRun(IViewState origin, IViewState target) {
			var originCam = origin.GetViewCamera();
			var targetCam = target.GetViewCamera();

			// If the target view is already active, the pan starts at once alongside the fade-out
			// and fade-in chain. Otherwise the pan waits until after the fade-out and runs
			// together with the fade-in.
			bool inPlace = target.GetView().IsActive();

			if (inPlace) { // pan in place
				// Resolves only when both the pan and the fade-out-then-fade-in chain have
				// completed.
				return RSG.Promise.All(
					targetCam.PanTo(target.GetCameraState()),
					originCam.FadeOut().Then(() => {
						// The state switch happens while the screen is dark, between the fade-out
						// and the fade-in.
						origin.OnLeave(target);
						target.OnEnter(origin);
						
						return targetCam.FadeIn();
					})
				);
			}

			return originCam.FadeOut().Then(() => {
				origin.OnLeave(target);
				target.OnEnter(origin);

				return RSG.Promise.All(
					targetCam.FadeIn(),
					targetCam.PanTo(target.GetCameraState())
				);
			});
		}
	}

	public sealed class FadeTransition : ATransition {

		protected override RSG.IPromise DoRun(IViewState origin, IViewState target) {
			var originCam = origin.GetViewCamera();
			var targetCam = target.GetViewCamera();

			return originCam.FadeOut().Then(() => {
				origin.OnLeave(target);
				target.OnEnter(origin);

				// Snaps the camera to the target state while the screen is hidden, so the fade-in
				// reveals the final position.
				target.GetViewCamera().SetState(target.GetCameraState());
				
				return targetCam.FadeIn();
			});
		}
	}

	public sealed class InstantTransition : ATransition {

		/// <summary>
		/// Switches states and camera synchronously and returns an already resolved promise.
		/// </summary>
		protected override RSG.IPromise DoRun(IViewState origin, IViewState target) {
			origin.OnLeave(target);
			target.OnEnter(origin);

			target.GetViewCamera().SetState(target.GetCameraState());

			return RSG.Promise.Resolved();
		}
	}

	public sealed class PanTransition : ATransition {

		/// <summary>
		/// No fade here: the states switch first and the camera then pans visibly to the target.
		/// </summary>
		protected override RSG.IPromise DoRun(IViewState origin, IViewState target) {
			origin.OnLeave(target);
			target.OnEnter(origin);
			
			return target.GetViewCamera().PanTo(target.GetCameraState());
		}
	}

	public static class Transitions {
		
		/// <summary>
		/// The transitions hold no per-run state, so one shared instance of each serves every call.
		/// </summary>
		public static readonly ITransition FADE_AND_PAN = new FadeAndPanTransition();
		public static readonly ITransition FADE = new FadeTransition();
		public static readonly ITransition INSTANT = new InstantTransition();
		public static readonly ITransition PAN = new PanTransition();

		
		/// <summary>
		/// To helpers call NextView and Replace helpers call ReplaceView; customRestoreAction is
		/// passed through unchanged.
		/// </summary>
		public static void FadeAndPanTo (IViewState target, Action customRestoreAction = null) {
			GameController.instance.NextView(FADE_AND_PAN, target, customRestoreAction);
		}
		
		public static void FadeAndPanReplace (IViewState target, Action customRestoreAction = null) {
			GameController.instance.ReplaceView(FADE_AND_PAN, target, customRestoreAction);
		}

		public static void FadeTo (IViewState target, Action customRestoreAction = null) {
			GameController.instance.NextView(FADE, target, customRestoreAction);
		}

		public static void FadeReplace (IViewState target, Action customRestoreAction = null) {
			GameController.instance.ReplaceView(FADE, target, customRestoreAction);
		}

		public static void InstantTo (IViewState target, Action customRestoreAction = null) {
			GameController.instance.NextView(INSTANT, target, customRestoreAction);
		}

		public static void InstantReplace (IViewState target, Action customRestoreAction = null) {
			GameController.instance.ReplaceView(INSTANT, target, customRestoreAction);
		}

		public static void PanTo (IViewState target, Action customRestoreAction = null) {
			GameController.instance.NextView(PAN, target, customRestoreAction);
		}
		
		public static void PanReplace (IViewState target, Action customRestoreAction = null) {
			GameController.instance.ReplaceView(PAN, target, customRestoreAction);
		}

		public static void Back (ITransition transition) {
			GameController.instance.ViewBack(transition);
		}

		public static void BackInstant () {
			GameController.instance.ViewBackInstant();
		}
	}
}
