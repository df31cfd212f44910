/*
 * One scene state: its view, camera and camera state, a snapshot method, enter and leave hooks
 * that receive the other state, and an Updated link.
 */
using System;
using battle;

namespace scene {
	public interface IViewState {
		IView GetView();
		ACameraController GetViewCamera();
		CameraState GetCameraState();
		IViewState MakeSnapshot();
		void OnEnter(IViewState origin);
		void OnLeave(IViewState target);
		void SetEnterAction(Action enter);
		IViewState Updated { get; set; }
	}
}
