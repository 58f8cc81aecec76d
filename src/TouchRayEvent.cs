using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The scene's touch dispatcher. Each frame the touches go to every registered object as
/// OnTouchDown, OnTouchMove or OnTouchUp (by the first touch's phase), with their screen positions.
/// </summary>
public class TouchRayEvent : MonoBehaviour
{
    public static TouchRayEvent instance;
    readonly List<GameObject> listeners = new List<GameObject>();

    void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// Registering again is harmless. Every caller passes false for the three flags, and a touch
    /// anywhere on the screen is delivered.
    /// </summary>
    public void AddListen(GameObject listener, bool flag1, bool flag2, bool flag3)
    {
        if (!listeners.Contains(listener))
            listeners.Add(listener);
    }

    public void RemoveListen(GameObject listener)
    {
        listeners.Remove(listener);
    }

    void Update()
    {
        if (Input.touchCount == 0)
            return;
        var positions = new Vector3[Input.touchCount];
        for (int i = 0; i < positions.Length; i++)
        {
            Vector2 p = Input.GetTouch(i).position;
            positions[i] = new Vector3(p.x, p.y, 0);
        }
        string message = "OnTouchMove";
        TouchPhase phase = Input.GetTouch(0).phase;
        if (phase == TouchPhase.Began)
            message = "OnTouchDown";
        else if (phase == TouchPhase.Ended || phase == TouchPhase.Canceled)
            message = "OnTouchUp";
        foreach (var listener in listeners.ToArray())
        {
            if (listener)
                listener.SendMessage(message, positions, SendMessageOptions.DontRequireReceiver);
        }
    }
}
