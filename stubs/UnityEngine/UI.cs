// A stand-in for the Unity engine's UI and scene management: plain components holding what the
// scripts write into them.
namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text;
        public Color color = Color.white;
    }

    public class Image : Component
    {
        public Sprite sprite;
        public Color color = Color.white;
        public float fillAmount = 1;
    }

    public class GridLayoutGroup : Component
    {
    }
}

namespace UnityEngine.SceneManagement
{
    /// <summary>The scripts name this namespace; none of them loads a scene.</summary>
    public static class SceneManager
    {
    }
}
