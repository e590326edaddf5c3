// Stand-in for Unity's UnityEngine.UI (not Unity's code): Graphic, Text, Image, Button, InputField keep their values; nothing is drawn.
using System;

namespace UnityEngine.UI
{
    /// <summary>A UI element with a colour.</summary>
    [RequireComponent(typeof(RectTransform))]
    public class Graphic : Behaviour
    {
        public virtual Color color { get; set; } = Color.white;
    }

    /// <summary>A UI label.</summary>
    public class Text : Graphic
    {
        public virtual string text { get; set; } = "";
    }

    /// <summary>A UI picture; fillAmount (0 to 1) is how much of it shows.</summary>
    public class Image : Graphic
    {
        float mFillAmount = 1f;

        public Sprite sprite { get; set; }

        public float fillAmount
        {
            get => mFillAmount;
            set => mFillAmount = Mathf.Clamp01(value);
        }

        public void SetNativeSize()
        {
        }
    }

    /// <summary>A UI control.</summary>
    [RequireComponent(typeof(RectTransform))]
    public class Selectable : Behaviour
    {
    }

    /// <summary>A UI button (clicks come from the host calling the game's public methods).</summary>
    public class Button : Selectable
    {
    }

    /// <summary>A UI text box.</summary>
    public class InputField : Selectable
    {
        string mText = "";

        public string text
        {
            get => mText;
            set => mText = value ?? "";
        }
    }
}
