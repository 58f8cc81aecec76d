/*
 * Takes a screenshot and shows it in a photo popup. The static StartTakePhoto stores the caller's
 * callbacks, optionally hides the UI and captures the screen. TakePhotoFinish then restores the
 * UI, builds the popup from a Resources prefab and puts the sprite in it. The popup's Start plays
 * a white flash and a shrink-and-tilt of the border. Closing it calls the stored close callback
 * before destroying the popup.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 截屏
/// </summary>
public class ScreenShot : MonoBehaviour {

    public Image border;
    public Image photo;
    public Image whiteBaord;

    public AudioClip sound;

    /// <summary>
    /// Static, so only the latest StartTakePhoto's callbacks are kept; a second call before the
    /// first capture finishes replaces them.
    /// </summary>
    static OnScreenShotFinish CurrScreenShotFinishEvent;
    static OnScreenShotFinish CurrClosePhotoEvent;

    bool canRotate;
    float addAngle;

    internal static void StartTakePhoto(bool includeUI)
    {
        StartTakePhoto(includeUI, null, null);
    }

    internal static void StartTakePhoto(bool includeUI, OnScreenShotFinish OnScreenShotFinishEvent, OnScreenShotFinish CurrCloseEvent)
    {
        CurrScreenShotFinishEvent = OnScreenShotFinishEvent;
        CurrClosePhotoEvent = CurrCloseEvent;
        if (CheshenMain.instance)
        {
            // UI is hidden only when CheshenMain exists and the caller excludes UI;
            // TakePhotoFinish shows it again whenever CheshenMain exists.
            if (!includeUI)
            {
                EventManager.SendEvent(CustomEventType.OnHideUI);
            }
        }
        BTool.ScreenShot(TakePhotoFinish);
    }

    private static void TakePhotoFinish(Sprite sprite)
    {
        if (CurrScreenShotFinishEvent != null)
        {
            CurrScreenShotFinishEvent();
        }
        if (CheshenMain.instance)
        {
            EventManager.SendEvent(CustomEventType.OnShowUI);
        }
        GameObject obj = Instantiate(Resources.Load("Prefabs/ScreenShot", typeof(GameObject))) as GameObject;
        ScreenShot ss = obj.GetComponent<ScreenShot>();
        if (CheshenMain.instance)
        {
            ss.transform.SetParent(CheshenMain.instance.transform);
        }
        else
        {
            // Without CheshenMain the popup goes on the first Canvas found, or on a new 1920 by
            // 1080 canvas if there is none.
            Canvas canvas = FindObjectOfType<Canvas>();
            if (!canvas)
            {
                canvas = BTool.CreateCanvas(1920f, 1080);
            }
            ss.transform.SetParent(canvas.transform);
        }
        ss.transform.localPosition = Vector3.zero;
        ss.transform.localEulerAngles = Vector3.zero;
        ss.transform.localScale = Vector3.one;
        ss.GetComponent<RectTransform>().sizeDelta = Vector2.zero;
        ss.photo.sprite = sprite;
    }

	void Start () {
        photo.color = Color.white;
        whiteBaord.color = Color.white;
        border.transform.localEulerAngles = Vector3.zero;
        border.transform.localScale = Vector3.one;
        // Random.Range with integer bounds excludes 2, so the border tilts at 4 or -4 degrees per
        // second with equal odds until ScaleEnd.
        addAngle = Random.Range(0, 2) == 0 ? 4 : -4;
        BTool.Scale(border.transform, new Vector3(0.9f, 0.9f, 0.9f), 0.5f, ScaleEnd);
        BTool.Alpha(border.transform, 1);
        canRotate = true;

        whiteBaord.enabled = true;
        BTool.Alpha(whiteBaord.transform, 1);
        BTool.Alpha(whiteBaord.transform, 0, 0.5f);

        SoundPlayer.Play(sound);
	}

    void ScaleEnd()
    {
        canRotate = false;
        whiteBaord.enabled = false;
        whiteBaord.gameObject.SetActive(false);
    }

	void Update () {
        if (canRotate)
        {
            border.transform.localEulerAngles += new Vector3(0, 0, addAngle * Time.deltaTime);
        }
	}

    public void OnBtnShareCli()
    {
        ShareSDKTool.Share();
    }

    public void OnBtnCloseCli()
    {
        if (CurrClosePhotoEvent != null)
        {
            CurrClosePhotoEvent();
        }
        Destroy(gameObject);
    }

    internal delegate void OnScreenShotFinish();
}
