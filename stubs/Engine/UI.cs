// Stand-in for the game engine's UI components (UnityEngine.UI.Graphic, Text, Image, RawImage, Slider, ContentSizeFitter); nothing is drawn.
using UnityEngine;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public abstract class Graphic : Behaviour
    {
        Material mMaterial;

        public Color color = Color.white;

        public Material material
        {
            get { return mMaterial ??= new Material(); }
            set { mMaterial = value; }
        }
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class Image : Graphic
    {
    }

    public class RawImage : Graphic
    {
        public Texture texture;
    }

    public class Slider : Behaviour
    {
        float mValue;

        // Kept within the default range 0..1.
        public float value
        {
            get { return mValue; }
            set { mValue = Mathf.Clamp01(value); }
        }
    }

    public class ContentSizeFitter : Behaviour
    {
    }
}
