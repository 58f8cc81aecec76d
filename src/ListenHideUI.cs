using UnityEngine;

public class ListenHideUI : MonoBehaviour
{
    bool remember;

    void Awake()
    {
        EventManager.AddEventListener(CustomEventType.OnShowUI, Show);
        EventManager.AddEventListener(CustomEventType.OnHideUI, Hide);
    }

    void OnDestroy()
    {
        EventManager.RemoveEventListener(CustomEventType.OnShowUI, Show);
        EventManager.RemoveEventListener(CustomEventType.OnHideUI, Hide);
    }

    void Show()
    {
        // Stores the state before forcing the object on, so that Hide can put it back.
        remember = gameObject.activeSelf;
        gameObject.SetActive(true);
    }

    void Hide()
    {
        gameObject.SetActive(remember);
    }
}
