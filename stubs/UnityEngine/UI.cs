// Stand-in for UnityEngine.UI: the components the panels use, each telling the player's screen
// what a person would see of it.
using System;
using System.Collections.Generic;

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text = "";

        /// <summary>
        /// Gives null for empty text and the quoted text otherwise, unlike Unity's ToString, which
        /// names the object and its type.
        /// </summary>
        public override string ToString() => text == "" ? null : "\"" + text + "\"";
    }

    public class Image : Behaviour
    {
        public Sprite sprite;
        public Material material;

        public override string ToString() =>
            sprite == null && material == null ? null : "(image " + sprite?.name + " " + material?.name + ")";
    }

    public class RawImage : Behaviour
    {
        public Texture texture;

        public override string ToString() => texture?.ToString();
    }

    public class Slider : Behaviour
    {
        public float value;

        public override string ToString() => "(slider " + value.ToString("0.00") + ")";
    }

    public class Button : Behaviour
    {
        public ButtonClickedEvent onClick = new ButtonClickedEvent();

        public override string ToString() => "[button]";

        public class ButtonClickedEvent
        {
            readonly List<Action> listeners = new List<Action>();

            public void AddListener(Action call) => listeners.Add(call);
            public void RemoveAllListeners() => listeners.Clear();

            public void Invoke()
            {
                foreach (Action call in listeners.ToArray())
                {
                    call();
                }
            }
        }
    }
}
