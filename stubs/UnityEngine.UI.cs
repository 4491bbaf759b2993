// Stand-in for the engine's UI components (UnityEngine.UI): a text's string and an image's rect.
namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text = "";
    }

    public class Image : Component
    {
        public RectTransform rectTransform { get; } = new RectTransform();
    }
}
