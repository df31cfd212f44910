using System;
using System.Collections.Generic;
using drataVio.core.serverEvent;
using drataVio.models.types;

namespace drataVio.models.chat
{
	/// <summary>
	/// Singleton holding one capped history per chat channel; Init must run once before any static
	/// accessor, otherwise GetChannel throws.
	/// </summary>
	internal sealed class Chat
	{
		#region Event-Arguments

		public delegate void OnChatMessageBroadcast(Message msg);

		#endregion

		#region Singleton

		private static Chat _instance;

		// private constructor, not to be instantiated form outside
		private Chat()
		{
			// The subscription is never removed, so the single instance lives for the rest of the
			// process.
			ChatMessageEvent.On += OnChatMessage;
		}

		#endregion

		#region EventHandling

		// available event subscription channels
		private readonly Dictionary<string, ChatHistory> channels = new Dictionary<string, ChatHistory> {
            { "global", new ChatHistory() },
            { "group", new ChatHistory() }
        };

		#endregion

		#region Events

		// this event should be watched to update chat modal dialogs'
		// live chat and such
		public static event OnChatMessageBroadcast OnBroadcast;

		#endregion

		public static void Init()
		{
			if (_instance != null)
				throw new InvalidOperationException("chat instance already exists");

			// A second Init throws rather than replacing the instance, which keeps a second
			// handler from storing every message twice.
			_instance = new Chat();
		}

		private void OnChatMessage(ChatMessageEvent e)
		{
			// Store before broadcasting so listeners reading the channel history already see the
			// new message; an unknown chatType throws here and skips the broadcast.
			AddMessage(e.message.chatType, e.message);
			Broadcast(e.message);
		}

		private void Broadcast(Message msg)
		{
			if (OnBroadcast != null)
			{
				OnBroadcast(msg);
			}
		}

		private void AddMessage(string type, Message msg)
		{
			GetChannel(type).AddMessage(msg);
		}

		/// <summary>
		/// Returns msgNum latest messages. If msgNum = -1 it returns all messages in
		/// the queue.
		/// </summary>
		/// <returns>List of messages</returns>
		/// <param name="msgNum">Number of messages to return. (-1 for all messages)</param>
		public static IEnumerable<Message> GetChannelMessages(string type, int msgNum = -1)
		{
			// Only -1 means all; any other value, including zero, goes to GetLastMessages.
			return msgNum == -1
			           ? GetChannel(type).GetAllMessages()
			           : GetChannel(type).GetLastMessages(msgNum);
		}

		public static int GetMaxMessageID(string type)
		{
			// Unlike the other accessors this returns 0 before Init instead of throwing.
			if (_instance == null)
				return 0;

			return GetChannel(type).GetMaxMessageID();
		}

		private static ChatHistory GetChannel(string type)
		{
			if (_instance == null)
				throw new InvalidOperationException("instance is null");

			ChatHistory h;
			if (!_instance.channels.TryGetValue(type, out h))
				throw new ArgumentException("chat channel " + type + " doesn't exist");

			return h;
		}
	}
}
