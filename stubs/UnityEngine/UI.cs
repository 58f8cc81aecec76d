// Stand-in for Unity's uGUI (UnityEngine.UI), UnityEvent and SceneManager: widgets keep their state and draw nothing.
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = Color.white;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class Slider : Behaviour
    {
        public float value;
    }

    public class InputField : Behaviour
    {
        public string text = "";
    }

    /// <summary>A click sends the persistent method (set in a prefab) to its target, then calls the listeners.</summary>
    public class Button : Behaviour
    {
        public UnityEvent onClick = new UnityEvent();
        internal GameObject target;
        internal string method;

        /// <summary>Host side: a click on the button.</summary>
        public void Click()
        {
            if (target) target.SendMessage(method);
            onClick.Invoke();
        }
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        readonly List<UnityAction> calls = new List<UnityAction>();

        public void AddListener(UnityAction call) { calls.Add(call); }

        public void Invoke()
        {
            foreach (var call in calls.ToArray()) call();
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadScene(string sceneName) { Application.LoadLevel(sceneName); }
    }
}
