using System;
using UnityEngine;

/// <summary>
/// A question with Yes and No buttons under the given parent. Yes calls onYes and No calls onNo;
/// either closes the dialog.
/// </summary>
public class DialogConfirm : DialogAlert
{
    Action onYes;

    public static void Show(Transform parent, string message, Action onYes, Action onNo)
    {
        Open<DialogConfirm>("Prefabs/DialogConfirm", parent, message, onNo).onYes = onYes;
    }

    public void OnBtnYesCli()
    {
        onYes();
        Destroy(gameObject);
    }
}
