/*
 * Builds a dialog from a Resources prefab, places it under a parent, fills in its text and keeps a
 * close callback; subclasses call Open with their own prefab path and component type.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A message with an OK button under the given parent. OK calls onClose, then closes the dialog.
/// </summary>
public class DialogAlert : MonoBehaviour
{
    public Text message;
    Action onClose;

    public static void Show(Transform parent, string message, Action onClose = null)
    {
        Open<DialogAlert>("Prefabs/DialogAlert", parent, message, onClose);
    }

    /// <summary>
    /// Local position and scale are reset after SetParent, so the dialog sits at the parent's
    /// origin at unit size. The component is returned so callers can set further fields.
    /// </summary>
    protected static T Open<T>(string path, Transform parent, string message, Action onClose) where T : DialogAlert
    {
        var dialog = (Instantiate(Resources.Load(path, typeof(GameObject))) as GameObject).GetComponent<T>();
        dialog.transform.SetParent(parent);
        dialog.transform.localPosition = Vector3.zero;
        dialog.transform.localScale = Vector3.one;
        dialog.message.text = message;
        dialog.onClose = onClose;
        return dialog;
    }

    public void OnBtnCloseCli()
    {
        // With no onClose, OK only closes.
        if (onClose != null)
            onClose();
        Destroy(gameObject);
    }
}
