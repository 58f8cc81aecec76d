/*
 * Shows the end-of-match panel. In puts a display copy of each side's car under its own camera. It
 * then picks the win, lose or draw sprite and sound by comparing the two car buttons' hpMax. The
 * point images slide in first. When the right slide ends it calls ResultIn, which animates the
 * result and then calls BtnsIn to reveal the replay and share buttons. Out destroys the display
 * cars and hides what In showed, and replay also clears the main scene's cars before
 * reinitializing.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// GameOver面板
/// </summary>
public class PanelGameOver : MonoBehaviour {

    public Image textResult;
    public Image textPointL;
    public Image textPointR;
    public Transform vs;
    public Transform btnReplay;
    public Transform btnShare;

    public Sprite winSprite;
    public Sprite loseSprite;

    public Transform cameraL;
    public Transform cameraR;

    public Sprite win;
    public Sprite lose;
    public Sprite aDraw;

    public Sprite tex10;
    public Sprite tex20;
    public Sprite tex30;
    public Sprite tex40;
    public Sprite tex50;
    public Sprite tex60;

    Image image;
    /// <summary>
    /// Shared local position for both display cars; each side gets its own Euler angles below.
    /// </summary>
    Vector3 carPos = new Vector3(0, -0.15f, 1.5f);
    Vector3 carLAngle = new Vector3(10, 140, -10);
    Vector3 carRAngle = new Vector3(10, -140, 5);
    Vector3 pointTextLeftDefaultPos;
    Vector3 pointTextRightDefaultPos;
    GameObject carL;
    GameObject carR;

    void Awake()
    {
        image = GetComponent<Image>();
        // Captured here, before In ever moves the point images off-screen, so every slide-in ends
        // at the inspector layout position.
        pointTextLeftDefaultPos = textPointL.transform.localPosition;
        pointTextRightDefaultPos = textPointR.transform.localPosition;
    }

    void Start()
    {
        transform.localPosition = Vector3.zero;
        GetComponent<RectTransform>().sizeDelta = Vector2.zero;
    }

    internal void In()
    {
        image.enabled = true;
        CheshenMain.instance.carButtonL.gameObject.SetActive(false);
        CheshenMain.instance.carButtonR.gameObject.SetActive(false);
        // Copies left from an earlier In are destroyed first, so repeated calls never stack
        // display cars.
        DestroyCar(ref carL);
        DestroyCar(ref carR);
        carL = Instantiate(CheshenMain.instance.carButtonL.car.gameObject) as GameObject;
        carL.transform.SetParent(cameraL);
        carL.transform.localPosition = carPos;
        carL.transform.localEulerAngles = carLAngle;
        carL.transform.localScale = Vector3.one;
        carL.GetComponent<Car>().SetAngle(0);

        carR = Instantiate(CheshenMain.instance.carButtonR.car.gameObject) as GameObject;
        carR.transform.SetParent(cameraR);
        carR.transform.localPosition = carPos;
        carR.transform.localEulerAngles = carRAngle;
        carR.transform.localScale = Vector3.one;
        carR.GetComponent<Car>().SetAngle(0);

        // Higher hpMax wins for the left player: L 40 and R 30 gives the win sprite and clip.
        // Equal values show aDraw but reuse the lose clip.
        if (CheshenMain.instance.carButtonL.hpMax > CheshenMain.instance.carButtonR.hpMax)
        {
            textResult.sprite = win;
            SoundPlayer.Play(Globe.cheshenAssetBundleManager.GetFromAssetBundle("win", typeof(AudioClip)) as AudioClip);
        }
        else if (CheshenMain.instance.carButtonL.hpMax < CheshenMain.instance.carButtonR.hpMax)
        {
            textResult.sprite = lose;
            SoundPlayer.Play(Globe.cheshenAssetBundleManager.GetFromAssetBundle("lose", typeof(AudioClip)) as AudioClip);
        }
        else
        {
            textResult.sprite = aDraw;
            SoundPlayer.Play(Globe.cheshenAssetBundleManager.GetFromAssetBundle("lose", typeof(AudioClip)) as AudioClip);
        }


        SetText(ref textPointL, CheshenMain.instance.carButtonL.hpMax);
        SetText(ref textPointR, CheshenMain.instance.carButtonR.hpMax);

        float delay = 0.3f;
        vs.gameObject.SetActive(true);
        textPointL.gameObject.SetActive(true);
        // The point images start 1000 units off either side and ease back to their cached
        // positions over 0.3 seconds. Only the right move carries the ResultIn callback, so the
        // result appears once that slide ends.
        textPointL.transform.localPosition = new Vector3(-1000, 0, 0);
        BTool.Move(textPointL.transform, pointTextLeftDefaultPos, delay, false, BTween.EaseType.ExpoEaseIn);

        textPointR.gameObject.SetActive(true);
        textPointR.transform.localPosition = new Vector3(1000, 0, 0);
        BTool.Move(textPointR.transform, pointTextRightDefaultPos, delay, false, BTween.EaseType.ExpoEaseIn, ResultIn);
    }

    /// <summary>
    /// Second stage: the result image is set fully transparent and three times its size, then fades
    /// to opaque and shrinks to normal over 0.5 seconds. The scale tween's completion starts
    /// BtnsIn.
    /// </summary>
    private void ResultIn()
    {
        float delay = 0.5f;

        textResult.gameObject.SetActive(true);
        BTool.Alpha(textResult.transform, 0);
        BTool.Alpha(textResult.transform, 1, delay);

        BTool.Scale(textResult.transform, new Vector3(3, 3, 3));
        BTool.Scale(textResult.transform, Vector3.one, delay, BTween.EaseType.ExpoEaseIn, BtnsIn);
    }

    /// <summary>
    /// Last stage: both buttons are shown at zero alpha and fade in over one second while the
    /// result-in sound plays.
    /// </summary>
    void BtnsIn()
    {
        btnReplay.gameObject.SetActive(true);
        btnShare.gameObject.SetActive(true);

        BTool.Alpha(btnReplay, 0);
        BTool.Alpha(btnShare, 0);
        BTool.Alpha(btnReplay, 1, 1);
        BTool.Alpha(btnShare, 1, 1);

        SoundPlayer.Play(Globe.cheshenAssetBundleManager.GetFromAssetBundle("resultIn", typeof(AudioClip)) as AudioClip);
    }

    /// <summary>
    /// Maps a point value to its sprite; only 10, 20, 30, 40, 50 and 60 have one, and any other
    /// value, such as 35 or 0, sets the image's sprite to null.
    /// </summary>
    void SetText(ref Image image, int point)
    {
        Sprite sprite = null;
        switch (point)
        {
            case 10:
                sprite = tex10;
                break;
            case 20:
                sprite = tex20;
                break;
            case 30:
                sprite = tex30;
                break;
            case 40:
                sprite = tex40;
                break;
            case 50:
                sprite = tex50;
                break;
            case 60:
                sprite = tex60;
                break;
        }
        image.sprite = sprite;
    }

    /// <summary>
    /// Undoes In by destroying the display cars, hiding the background and every element In or its
    /// callbacks switched on; the car buttons In hid are not reactivated here.
    /// </summary>
    internal void Out()
    {
        DestroyCar(ref carL);
        DestroyCar(ref carR);
        image.enabled = false;
        textResult.gameObject.SetActive(false);
        textPointL.gameObject.SetActive(false);
        textPointR.gameObject.SetActive(false);
        vs.gameObject.SetActive(false);
        btnReplay.gameObject.SetActive(false);
        btnShare.gameObject.SetActive(false);
    }

    /// <summary>
    /// Hides this panel, destroys the main scene's two cars through their fields, then asks
    /// CheshenMain to initialize again with all four flags set.
    /// </summary>
    public void OnBtnReplayCli()
    {
        Out();
        CheshenMain.instance.DestroyCar(ref CheshenMain.instance.carL);
        CheshenMain.instance.DestroyCar(ref CheshenMain.instance.carR);
        CheshenMain.instance.Init(true, true, true, true);
    }

    public void OnBtnShareCli()
    {
        BTool.ScreenShot(ScreenShotFinish);
    }

    /// <summary>
    /// The captured sprite is not used; the callback only triggers sharing once the capture
    /// completes.
    /// </summary>
    void ScreenShotFinish(Sprite sprite)
    {
        ShareSDKTool.Share();
    }

    /// <summary>
    /// Takes the field by reference so it is also cleared to null, letting the next In or Out see
    /// there is nothing to destroy.
    /// </summary>
    void DestroyCar(ref GameObject obj)
    {
        if (obj)
        {
            Destroy(obj);
            obj = null;
        }
    }
}
