using UnityEngine;
using UnityEngine.UI;
using drataVio.models;
using drataVio.models.chat;
using drataVio.models.profiles;

namespace prefabs
{
	/// <summary>
	/// One chat line: writer, time and text. Only other players' global messages can be reported.
	/// </summary>
	public class ChatWindowMessage : MonoBehaviour
	{
		public Text writerName;
		public Text time;
		public Text message;
		public GameObject reportButton;

		private Message _message;

		public void SetData(Message message)
		{
			_message = message;
			var writer = message.writer as IUserProfile;
			writerName.text = message.writer.name;
			// Today's messages show the time only, older ones the date as well.
			var dt = message.dt.ToLocalTime();
			time.text = dt.ToString(dt.Date == System.DateTime.Today ? "HH:mm" : "dd.MM. HH:mm");
			this.message.text = message.message;
			reportButton.SetActive(message.chatType == "global" && (writer == null || !writer.IsMyUser()));
		}

		public void OnWriterClicked()
		{
			var writer = _message.writer as IUserProfile;
			if (writer != null)
				writer.DisplayProfile();
		}

		public void OnReportClicked()
		{
			scene.GameController.instance.chatOverlay.ReportMessage(_message);
			reportButton.SetActive(false);
		}
	}
}
