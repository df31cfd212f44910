/*
 * Plain data types for message posts, for threads with their participants, and for recipients
 * addressed by an ID paired with a type string.
 */
using System;
using drataVio.models.chat;
using drataVio.models.profiles;

namespace drataVio.models.messaging
{
    public sealed class Post
    {
        public int messageID;
        public DateTime dt;
        public string message;
        public IProfile writer;
        public IProfile userWriter;
    }

    public sealed class Thread
    {
        public int threadID;
        public DateTime dt;
        public int messageID;
        public string message;
        public string status;
        public IProfile writer;
        public IProfile[] participants;
    }

    public class Recipient
    {
        public int id;
        public string type;

        /// <summary>
        /// Stores the ID and the type exactly as given; neither is checked.
        /// </summary>
        public Recipient(int id, string type)
        {
            this.id = id;
            this.type = type;
        }
    }
}
