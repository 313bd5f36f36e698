// Stand-in for the Unity engine: UI, TextMesh Pro, scene management and the Input System's value.
using UnityEngine;

namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        public Sprite sprite;
        public Color color = new Color(1, 1, 1, 1);
    }

    /// <summary>value stays between 0 and maxValue.</summary>
    public class Slider : Behaviour
    {
        float sliderValue;
        float sliderMaxValue = 1;
        public Transform fillRect;

        public float value
        {
            get => sliderValue;
            set => sliderValue = Mathf.Clamp(value, 0, sliderMaxValue);
        }

        public float maxValue
        {
            get => sliderMaxValue;
            set
            {
                sliderMaxValue = value;
                this.value = sliderValue;
            }
        }
    }
}

namespace TMPro
{
    public class TextMeshProUGUI : Behaviour
    {
        public string text = "";
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;
    }

    public static class SceneManager
    {
        /// <summary>Takes effect at the end of the frame.</summary>
        public static void LoadScene(string sceneName)
        {
            Engine.pendingScene = sceneName;
        }

        public static Scene GetActiveScene()
        {
            return new Scene { name = Engine.activeScene };
        }
    }
}

namespace UnityEngine.InputSystem
{
    public class InputValue
    {
        readonly object inputValue;

        public InputValue(object value)
        {
            inputValue = value;
        }

        /// <summary>
        /// Only a boxed true counts as pressed here; the Input System reads the value as a float
        /// and compares it with the button press point.
        /// </summary>
        public bool isPressed => inputValue is true;

        public T Get<T>()
        {
            return (T)inputValue;
        }
    }
}
