/*
 * Keeps a chat channel's newest messages in a first-in, first-out queue capped at fixed size,
 * dropping the oldest once full.
 */
using System.Collections.Generic;
using System.Linq;
using drataVio.core;
using drataVio.models.types;
using UnityEngine;

namespace drataVio.models.chat
{
	internal class ChatHistory
	{
		public const int MAX_ENTRIES = 50;
		private readonly Queue<Message> messages = new Queue<Message>(MAX_ENTRIES);

		public void AddMessage(Message msg)
		{
			messages.Enqueue(msg);

			if (messages.Count > MAX_ENTRIES)
				messages.Dequeue();
		}

		public IEnumerable<Message> GetAllMessages()
		{
			return messages;
		}

		public IEnumerable<Message> GetLastMessages(int num)
		{
			return messages.TakeLast(num);
		}

		public int GetMaxMessageID()
		{
			// `DefaultIfEmpty` makes an empty history report 0 instead of throwing.
			return messages.Select(m => m.messageID).DefaultIfEmpty().Max();
		}
	}
}
