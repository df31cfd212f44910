using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using drataVio.core;
using drataVio.core.actions;
using drataVio.models;
using drataVio.models.chat;
using drataVio.models.types;
using scene.ui;

namespace prefabs
{
	/// <summary>
	/// Chat on top of the game view, with the global and the group channel. The global channel
	/// shows only while the CHAT_GLOBAL setting is on. Opening and closing moves the building menu
	/// out of the way.
	/// </summary>
	public class ChatOverlay : MonoBehaviour
	{
		public GameObject chatWindow;
		public ChatMessageScroller messageScroller;
		public InputField input;
		public GameObject globalTab;
		public GameObject groupTab;

		private string _channel = "global";

		void OnEnable()
		{
			Chat.OnBroadcast += OnMessage;
			Settings.CHAT_GLOBAL.Changed += OnChatGlobalChanged;
			OnChatGlobalChanged(Settings.CHAT_GLOBAL.IsEnabled());
			AdjustBuildingMenu();
		}

		void OnDisable()
		{
			Chat.OnBroadcast -= OnMessage;
			Settings.CHAT_GLOBAL.Changed -= OnChatGlobalChanged;
			// A hidden overlay leaves no room to keep free.
			UiController.headUpDisplay.buildingMenu.AdjustPositionToClosedChat();
		}

		public bool IsOpen()
		{
			return chatWindow.activeSelf;
		}

		public void ToggleChat()
		{
			chatWindow.SetActive(!IsOpen());
			AdjustBuildingMenu();
			if (IsOpen())
				Refresh();
		}

		private void AdjustBuildingMenu()
		{
			if (IsOpen())
				UiController.headUpDisplay.buildingMenu.AdjustPositionToOpenChat();
			else
				UiController.headUpDisplay.buildingMenu.AdjustPositionToClosedChat();
		}

		/// <summary>
		/// Without global chat only the group channel is left.
		/// </summary>
		private void OnChatGlobalChanged(bool isEnabled)
		{
			globalTab.SetActive(isEnabled);
			ShowChannel(isEnabled ? _channel : "group");
		}

		public void ShowChannel(string channel)
		{
			_channel = channel;
			groupTab.SetActive(Models.user.hasGroup);
			if (IsOpen())
				Refresh();
		}

		private void OnMessage(Message msg)
		{
			if (msg.chatType == _channel && IsOpen())
				Refresh();
		}

		private void Refresh()
		{
			messageScroller.SetData(Chat.GetChannelMessages(_channel).ToList());
			messageScroller.Refresh();
		}

		/// <summary>
		/// Empty or whitespace input sends nothing; the input is cleared once the server took it.
		/// </summary>
		public void Send()
		{
			var text = input.text.Trim();
			if (text.Length == 0)
				return;
			new SendChatMessage(_channel, text).Run(r => input.text = string.Empty);
		}

		public void ReportMessage(Message msg)
		{
			if (msg.chatType == "global")
				new ReportGlobalChatMessage(msg.messageID).Run();
		}
	}
}
