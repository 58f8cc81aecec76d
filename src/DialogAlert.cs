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
        var dialog = (Instantiate(Resources.Load("Prefabs/DialogAlert", typeof(GameObject))) as GameObject).GetComponent<DialogAlert>();
        dialog.transform.SetParent(parent);
        dialog.transform.localPosition = Vector3.zero;
        dialog.transform.localScale = Vector3.one;
        dialog.message.text = message;
        dialog.onClose = onClose;
    }

    public void OnBtnOkCli()
    {
        if (onClose != null)
            onClose();
        Destroy(gameObject);
    }
}
