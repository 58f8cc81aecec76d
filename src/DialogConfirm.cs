using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A question with Yes and No buttons under the given parent. Each calls its callback, then closes
/// the dialog.
/// </summary>
public class DialogConfirm : MonoBehaviour
{
    public Text message;
    Action onYes;
    Action onNo;

    public static void Show(Transform parent, string message, Action onYes, Action onNo)
    {
        var dialog = (Instantiate(Resources.Load("Prefabs/DialogConfirm", typeof(GameObject))) as GameObject).GetComponent<DialogConfirm>();
        dialog.transform.SetParent(parent);
        dialog.transform.localPosition = Vector3.zero;
        dialog.transform.localScale = Vector3.one;
        dialog.message.text = message;
        dialog.onYes = onYes;
        dialog.onNo = onNo;
    }

    public void OnBtnYesCli()
    {
        onYes();
        Destroy(gameObject);
    }

    public void OnBtnNoCli()
    {
        onNo();
        Destroy(gameObject);
    }
}
