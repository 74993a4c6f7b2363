// A plain stand-in for the Unity engine's UI: a text and an image, drawn nowhere.
namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text;
    }

    public class Image : Component
    {
        public Color color;
    }
}
