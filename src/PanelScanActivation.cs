/*
 * Close button handler that hides the activation UI for the CheShen locked content.
 */
using UnityEngine;
using PritaDex;

public class PanelScanActivation : MonoBehaviour {

    public void OnBtnCloseCli()
    {
        ActivationController.HideActivationUIForLockedContent(LockedContent.CheShen);
    }
}
