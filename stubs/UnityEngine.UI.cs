// Stand-in for Unity's UnityEngine.UI, which can't be had here: only the members that the scripts
// in src/ call, and those the host sets. It is not Unity.
using System;
using System.Collections.Generic;

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text = string.Empty;
        public Color color;
    }

    public class InputField : Behaviour
    {
        public string text = string.Empty;
    }

    public class Dropdown : Behaviour
    {
        public class OptionData
        {
            public string text;
        }

        public List<OptionData> options = new List<OptionData>();
        public int value;

        public void ClearOptions() => options.Clear();
    }

    public class Button : Behaviour
    {
        public class ButtonClickedEvent
        {
            private readonly List<Action> listeners = new List<Action>();

            public void AddListener(Action call) => listeners.Add(call);

            public void Invoke() => listeners.ForEach(l => l());
        }

        public ButtonClickedEvent onClick = new ButtonClickedEvent();

        /// <summary>A copy gets an onClick of its own: listeners added in code are not copied.</summary>
        internal override Component Clone(GameObject owner)
        {
            var copy = (Button)base.Clone(owner);
            copy.onClick = new ButtonClickedEvent();
            return copy;
        }
    }
}
