// Stand-in for the ootii message dispatcher (com.ootii.Messages): listeners by message type; a
// message with no delay reaches them at once, one with a delay on the first frame that many
// seconds later (UnityEngine.FrameDriver calls Update each frame).
using System.Collections.Generic;
using UnityEngine;

namespace com.ootii.Messages
{
    public interface IMessage
    {
        object Data { get; }
    }

    public delegate void MessageHandler(IMessage rMessage);

    public static class MessageDispatcher
    {
        class Message : IMessage
        {
            public string Type;
            public object Data { get; set; }
            public double Time;
        }

        static Dictionary<string, List<MessageHandler>> listeners = new Dictionary<string, List<MessageHandler>>();
        static List<Message> queued = new List<Message>();

        /// <summary>
        /// rImmediate is ignored here, so the handler listens at once; ootii adds a listener given
        /// false only at its next update.
        /// </summary>
        public static void AddListener(string rMessageType, MessageHandler rHandler, bool rImmediate)
        {
            if (!listeners.ContainsKey(rMessageType)) listeners[rMessageType] = new List<MessageHandler>();
            listeners[rMessageType].Add(rHandler);
        }

        public static void RemoveListener(string rMessageType, MessageHandler rHandler, bool rImmediate)
        {
            if (listeners.ContainsKey(rMessageType)) listeners[rMessageType].Remove(rHandler);
        }

        public static void SendMessage(object rSender, string rType, object rData, float rDelay = 0)
        {
            Message message = new Message { Type = rType, Data = rData, Time = FrameDriver.time + rDelay };
            if (rDelay > 0) queued.Add(message);
            else Deliver(message);
        }

        static void Deliver(Message message)
        {
            if (!listeners.ContainsKey(message.Type)) return;
            foreach (MessageHandler handler in listeners[message.Type].ToArray()) handler(message);
        }

        internal static void Update()
        {
            foreach (Message message in queued.ToArray())
            {
                if (message.Time > FrameDriver.time + 1e-6) continue;
                queued.Remove(message);
                Deliver(message);
            }
        }

        internal static void Clear()
        {
            listeners.Clear();
            queued.Clear();
        }
    }
}
