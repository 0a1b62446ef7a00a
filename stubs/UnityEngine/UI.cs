// Stand-in for Unity's UI components and scene manager, as data only.
namespace UnityEngine.UI
{
    public class Slider : Component
    {
        /// <summary>
        /// Unity's Slider clamps value to its range; this stub doesn't.
        /// </summary>
        public float value;
    }

    public class Text : Component
    {
        public string text = "";
    }

    public class Image : Component
    {
        public Color color = Color.white;
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        public static Scene GetActiveScene()
        {
            return new Scene { name = Application.loadedLevelName };
        }
    }
}
