// Stand-in for Unity's UI module (UnityEngine.UI): an Image holds a sprite and a colour, and a
// Button holds its click listeners. Drawing and touch input are the engine's.
using System;
using System.Collections.Generic;

namespace UnityEngine.UI
{
    public class Image : Component
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class Button : Component
    {
        public bool interactable = true;
        public ButtonClickedEvent onClick { get; } = new ButtonClickedEvent();

        public class ButtonClickedEvent
        {
            List<Action> listeners = new List<Action>();
            public void AddListener(Action call) { listeners.Add(call); }
            public void RemoveAllListeners() { listeners.Clear(); }
            public void Invoke() { foreach (Action call in listeners.ToArray()) call(); }
        }
    }
}
