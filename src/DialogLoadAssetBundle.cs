/*
 * Shows a progress dialog for an asset bundle download. Show instantiates the prefab under a
 * parent, pops its inner panel in with a scale tween and stores the manager in a static field.
 * After a half-second delay, Update mirrors the manager's DownloadProgress on the text and slider.
 * The cancel button stops the download, closes the dialog and clears Globe.assetBundleLoading a
 * little later.
 */
using UnityEngine;
using UnityEngine.UI;

public class DialogLoadAssetBundle : MonoBehaviour
{
    public Transform dialog;
    public Text progressText;
    public Slider slider;
    internal static DialogLoadAssetBundle instance;
    static AssetBundleManager currAssetBundleManager;
    static bool canListenProgress;

    internal static void Show(Transform parent, AssetBundleManager assetBundleManager)
    {
        var dialogTransform = (Instantiate(Resources.Load("Prefabs/DialogLoadAssetBundle", typeof(GameObject))) as GameObject).transform;
        dialogTransform.SetParent(parent);
        dialogTransform.localPosition = Vector3.zero;
        dialogTransform.localScale = Vector3.one;
        // A zero sizeDelta makes the rect exactly the area spanned by its anchors.
        dialogTransform.GetComponent<RectTransform>().sizeDelta = Vector2.zero;
        var d = dialogTransform.GetComponent<DialogLoadAssetBundle>();
        d.dialog.localScale = Vector3.zero;
        d.dialog.Scale(Vector3.one, 0.2f, BTween.EaseType.BackEaseOut);
        // Awake has already run inside Instantiate, so the manager is assigned afterwards; Update
        // skips frames until it is set.
        currAssetBundleManager = assetBundleManager;
    }

    void Awake()
    {
        instance = this;
        slider.value = 0;
        Invoke("SetStartListenProgress", 0.5f);
    }

    void SetStartListenProgress()
    {
        canListenProgress = true;
    }

    void Update()
    {
        if (canListenProgress)
        {
            if(currAssetBundleManager!=null)
            {
                // Progress 0.456 becomes 45.6, which rounds to 46 and is shown as "46".
                progressText.text = Mathf.RoundToInt(currAssetBundleManager.DownloadProgress * 100) + string.Empty;
                slider.value = currAssetBundleManager.DownloadProgress;
            }
        }
    }

    internal void Close()
    {
        CancelInvoke("SetStartListenProgress");
        currAssetBundleManager = null;
        Destroy(gameObject);
    }

    public void OnBtnCancelCli()
    {
        if (currAssetBundleManager!=null)
        {
            currAssetBundleManager.Cancel();
        }
        // The coroutine runs on BTool because Close destroys this object straight after, and that
        // would stop any coroutine started here.
        BTool.Instance.StartCoroutine(SetIsAssetBundleLoading(0.2f,false));
        Close();
    }

    System.Collections.IEnumerator SetIsAssetBundleLoading(float delay,bool b)
    {
        yield return new WaitForSeconds(delay);
        Globe.assetBundleLoading = b;
    }
}
