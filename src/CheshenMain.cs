using PritaDex;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Vuforia;

public class CheshenMain : MonoBehaviour
{
    Vector3 cameraPos = new Vector3(0f, 4f, -4f);
    Vector3 cameraAngle = new Vector3(38f, 0f, 0f);
    public Transform arCamera;
    public Text labelRemind;
    public Text nameForLogoRobotIn;
    public GameObject btnReset;
    public GameObject btnHelp;
    public GameObject btnStartFight;
    public PanelGameOver panelGameOver;
    public PanelShowRobot panelShowRobot;
    public EnemyCard enemyCard;
    public CarButton carButtonL;
    public CarButton carButtonR;
    public CardInfo[] enemyRandomCards = new CardInfo[16];
    public TrackableBehaviour[] logoTrackableBehaviours;
    ScanCarRemind scanCarRemind;
    Object carChangeEffectLeft;
    Object carChangeEffectRight;
    Object carGetedEffect;
    internal static CheshenMain instance;
    TrackableBehaviour[] objTrackableBehaviours;
    TrackableBehaviour[] imgTrackableBehaviours;
    internal CarInfo[] carInfos;
    CardInfo[] cardInfos;
    CardInfo scanGetedCardInfo;
    internal Car carL;
    internal Car carR;
    internal Robot robotL;
    internal Robot robotR;
    internal FightTimer fightTimer;
    float flashTimer;
    internal bool hasGameOver;
    internal bool isScanMode;

    void OnDestroy()
    {
        EventManager.RemoveEventListener(CustomEventType.OnTrackingFound, OnTrackingFound);
        EventManager.RemoveEventListener(CustomEventType.OnTrackingLost, OnTrackingLost);
        Globe.cheshenAssetBundleManager.UnloadAllAssetBundle();
    }

    void Awake()
    {
        if (!Globe.cheshenAssetBundleManager.hasDownloaded)
        {
            Application.LoadLevel("MainMenu");
            return;
        }
        instance = this;
        fightTimer = GetComponent<FightTimer>();
        EventManager.AddEventListener(CustomEventType.OnTrackingFound, OnTrackingFound);
        EventManager.AddEventListener(CustomEventType.OnTrackingLost, OnTrackingLost);
        carInfos = FindObjectsOfType<CarInfo>();
        cardInfos = FindObjectsOfType<CardInfo>();
        int objTarLength = carInfos.Length;
        objTrackableBehaviours = new TrackableBehaviour[objTarLength];
        for (int i = 0; i < objTarLength; i++)
            objTrackableBehaviours[i] = carInfos[i].GetComponent<ObjectTargetBehaviour>();
        int imgTarLength = cardInfos.Length;
        imgTrackableBehaviours = new TrackableBehaviour[imgTarLength];
        for (int i = 0; i < imgTarLength; i++)
            imgTrackableBehaviours[i] = cardInfos[i].GetComponent<ImageTargetBehaviour>();
        cameraPos.x = enemyCard.transform.position.x * 0.5f;
    }

    void Start()
    {
        if (!Globe.cheshenAssetBundleManager.hasDownloaded) return;
        carChangeEffectLeft = Globe.cheshenAssetBundleManager.GetFromAssetBundle("CarChangeEffectL", typeof(GameObject));
        carChangeEffectRight = Globe.cheshenAssetBundleManager.GetFromAssetBundle("CarChangeEffectR", typeof(GameObject));
        carGetedEffect = Globe.cheshenAssetBundleManager.GetFromAssetBundle("CarGetedEffect", typeof(GameObject));
        Init(true, true, true, true);
        var audioSource = GetComponent<AudioSource>();
        if (!audioSource) audioSource = gameObject.AddComponent<AudioSource>();
        audioSource.loop = true;
        audioSource.clip = Globe.cheshenAssetBundleManager.GetFromAssetBundle("Bg", typeof(AudioClip)) as AudioClip;
        audioSource.Play();
    }

    internal void Init(bool canObjTracking, bool canCardTracking, bool canLogoTracking, bool canDelCarButton)
    {
        carButtonL.Init(canDelCarButton);
        carButtonR.Init(canDelCarButton);
        panelGameOver.Out();
        panelShowRobot.Out();
        enemyCard.gameObject.SetActive(false);
        btnHelp.SetActive(true);
        btnStartFight.SetActive(false);
        labelRemind.enabled = true;
        labelRemind.text = "扫描汽车头部,点击屏幕对焦";
        nameForLogoRobotIn.enabled = false;
        DestroyCar(ref carL);
        DestroyCar(ref carR);
        DestroyRobot(ref robotL);
        DestroyRobot(ref robotR);
        SetCanObjectTracking(canObjTracking);
        SetCanCardTracking(canCardTracking);
        SetCanLogoTracking(canLogoTracking);
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            BackToMainMenu();
        }
    }

    void OnTrackingFound(params object[] objs)
    {
        if (robotL || robotR || carL || carR)
            return;
        if (objs.Length > 0)
        {
            var go = objs[0] as GameObject;

            if (go.name.Equals("Logo"))
            {
                Init(false, false, true, true);
                CarShowThroughCard.Show();
                btnHelp.SetActive(false);
                return;
            }

            #region 汽车目标
            var carInfoTem = go.GetComponent<CarInfo>();
            if (carInfoTem)
            {
                isScanMode = true;
                ScanOneCar(carInfoTem);
                return;
            }
            #endregion

            #region 图片卡片
            scanGetedCardInfo = go.GetComponent<CardInfo>();
            if (scanGetedCardInfo)
            {
                scanGetedCardInfo.transform.localPosition = Vector3.zero;
                scanGetedCardInfo.transform.localEulerAngles = Vector3.zero;
                if (!carButtonL.car)
                {
                    if (!scanCarRemind)
                    {
                        var scanCarRemindGo = Instantiate(Globe.cheshenAssetBundleManager.GetFromAssetBundle("ScanCarRemind", typeof(GameObject)), new Vector3(0.16f, 0.77f, 0), Quaternion.Euler(-90, 90, 0)) as GameObject;
                        scanCarRemind = scanCarRemindGo.GetComponent<ScanCarRemind>();
                        scanCarRemind.transform.localScale = Vector3.one * 0.46f;
                    }
                    scanCarRemind.CreateCar(go);
                    return;
                }
                if (!robotL && !robotR && !carL && !carR)
                {
                    CreateCarsOnTerrain();
                }
                SoundPlayer.Play(Globe.cheshenAssetBundleManager.GetFromAssetBundle("LieZhenShenDouKa", typeof(AudioClip)) as AudioClip);
            }
            #endregion
        }
    }

    void ScanOneCar(CarInfo carInfo)
    {
        panelShowRobot.Out();
        CreateCarButtonLeft(carInfo);
        CreateCarButtonRight();
        labelRemind.text = "扫描一张卡片";
#if UNITY_IOS || UNITY_ANDROID
        Handheld.Vibrate();
#endif
        if (isScanMode) PlayEffect(carGetedEffect, new Vector3(0.02f, 0.22f, 0), new Vector3(90, 0, 0), Vector3.one);
        SoundPlayer.Play(Globe.cheshenAssetBundleManager.GetFromAssetBundle("MoHuanCheShenChuJi", typeof(AudioClip)) as AudioClip);
    }

    void OnTrackingLost(params object[] objs)
    {
        if (!arCamera) return;
        var go = objs[0] as GameObject;
        if (go.name.Equals("Logo"))
        {
            CarShowThroughCard.HideWhenLostTrackable();
            return;
        }
        if (go.GetComponent<ImageTargetBehaviour>() && scanCarRemind)
        {
            scanCarRemind.DestroyCar();
            scanCarRemind = null;
        }
        arCamera.localPosition = cameraPos;
        arCamera.localEulerAngles = cameraAngle;
    }

    void PlayEffect(Object prefab, Vector3 pos, Vector3 angle, Vector3 scale)
    {
        var clone = Instantiate(prefab) as GameObject;
        clone.transform.localPosition = pos;
        clone.transform.localEulerAngles = angle;
        clone.transform.localScale = scale;
    }

    #region CreateCarsOnTerrain
    bool CreateCarsOnTerrain()
    {
        if (ActivationStore.Instance.isActivatedForContent(PritaDex.LockedContent.CheShen))
        {
            StartCreateCarsOnTerrain();
            return true;
        }
        else
        {
            panelShowRobot.Out();
            if (TrackerManager.Instance.GetTracker<ObjectTracker>() != null)
            {
                ActivationController.ShowActivationUIForLockedContent(LockedContent.CheShen);
            }
            else
            {
                if (!Application.isEditor)
                    Debug.LogError("TrackerManager.Instance.GetTracker<ObjectTracker>()为空");
            }
        }
        return false;
    }

    void StartCreateCarsOnTerrain()
    {
        btnHelp.SetActive(false);
        carButtonL.ShowLifeBar(scanGetedCardInfo);
        carButtonR.ShowLifeBar(GetRandomEnemyCard());
        SetCanObjectTracking(false);
        SetCanLogoTracking(false);
        if (!carL)
        {
            CreateCarLeftOnTerrain();
            CreateCarRightOnTerrain();
            panelShowRobot.Out();
            labelRemind.enabled = false;
        }
    }
    #endregion

    #region CreateCarsOnButton

    void CreateCarButtonLeft(CarInfo carInfo)
    {
        if (carInfo)
        {
            carButtonL.CreateCar(carInfo, true);
        }
    }

    void CreateCarButtonRight()
    {
        var carInfo = carInfos[Random.Range(0, 4)];
        carButtonR.CreateCar(carInfo, false);
    }

    void CreateCarLeftOnTerrain()
    {
        if (!carL && carButtonL.car)
        {
            carButtonL.CloneCarToTerrain();
        }
    }

    void CreateCarRightOnTerrain()
    {
        if (!carR && carButtonR.car)
        {
            carButtonR.CloneCarToTerrain();
        }
    }
    #endregion


    internal void LeftCarChangeToRobot()
    {
        PlayEffect(carChangeEffectLeft, new Vector3(0, 0.1f, 0), new Vector3(90, 0, 0), new Vector3(1, 1.5f, 1.2f));
        var robotPrefab = Globe.cheshenAssetBundleManager.GetFromAssetBundle(carL.carInfo.RobotPrefabName, typeof(GameObject));
        robotL = (Instantiate(robotPrefab) as GameObject).GetComponent<Robot>();
        robotL.isFighting = true;
        robotL.transform.position = carL.transform.position;
        robotL.transform.eulerAngles = carL.transform.eulerAngles;
        robotL.transform.localScale = Vector3.zero;
        robotL.SetCarInfo(carL, true);
        robotL.FadeIn(1);
        carL.FadeOut(CarLFadeOutFinish);
        SoundPlayer.Play(Globe.cheshenAssetBundleManager.GetFromAssetBundle("ChangeToRobot", typeof(AudioClip)) as AudioClip);
    }

    //被FadeOutCarL回调
    void CarLFadeOutFinish()
    {
        DestroyCar(ref carL);
    }

    internal void RightCarChangeToRobot()
    {
        PlayEffect(carChangeEffectRight, new Vector3(3.66f, 0.1f, 0), new Vector3(90, 0, 0), new Vector3(1, 1.5f, 1.2f));
        var robotPrefab = Globe.cheshenAssetBundleManager.GetFromAssetBundle(carR.carInfo.RobotPrefabName, typeof(GameObject));
        robotR = (Instantiate(robotPrefab) as GameObject).GetComponent<Robot>();
        robotR.isFighting = true;
        robotR.transform.position = carR.transform.position;
        robotR.transform.eulerAngles = carR.transform.eulerAngles;
        robotR.transform.localScale = Vector3.zero;
        robotR.SetCarInfo(carR, false);
        robotR.FadeIn(1);
        carR.FadeOut(CarRFadeOutFinish);
        SoundPlayer.Play(Globe.cheshenAssetBundleManager.GetFromAssetBundle("ChangeToRobot", typeof(AudioClip)) as AudioClip);
    }

    //被FadeOutCarR回调
    void CarRFadeOutFinish()
    {
        DestroyCar(ref carR);
    }

    CardInfo GetRandomEnemyCard()
    {
        return enemyRandomCards[Random.Range(0, enemyRandomCards.Length)];
    }

    #region GameOver

    internal void GameOver(float delay)
    {
        if (!hasGameOver)
        {
            hasGameOver = true;
            StartCoroutine(GameOverIEnumerator(delay));
        }
    }

    System.Collections.IEnumerator GameOverIEnumerator(float delay)
    {
        yield return new WaitForSeconds(delay);
        Init(false, false, false, false);
        panelGameOver.In();
    }
    #endregion


    void SetCanObjectTracking(bool b)
    {
        for (int i = 0; i < objTrackableBehaviours.Length; i++)
            objTrackableBehaviours[i].enabled = b;
    }

    void SetCanCardTracking(bool b)
    {
        for (int i = 0; i < imgTrackableBehaviours.Length; i++)
            imgTrackableBehaviours[i].enabled = b;
    }

    internal void SetCanLogoTracking(bool b)
    {
        for (int i = 0; i < logoTrackableBehaviours.Length; i++)
            logoTrackableBehaviours[i].enabled = b;
    }

    internal void DestroyCar(ref Car car)
    {
        if (car)
        {
            Destroy(car.gameObject);
            car = null;
        }
    }

    void DestroyRobot(ref Robot robot)
    {
        if (robot)
        {
            Destroy(robot.gameObject);
            robot = null;
        }
    }

    #region 界面按钮
    public void TakePhoto()
    {
        ScreenShot.StartTakePhoto(false);
    }

    public void Help()
    {
        //关闭放大展览的车的对话框.
        if (CarShowThroughCard.isShowingRobot)
        {
            CarShowThroughCard.Close(false);
        }
        isScanMode = false;
        ScanOneCar(carInfos[Random.Range(0, carInfos.Length)]);
    }

    public void Reset()
    {
        SetCanObjectTracking(false);
        Init(true, true, true, true);
    }

    public void BackToMainMenu()
    {
        if (CarShowThroughCard.isShowingRobot)
        {
            CarShowThroughCard.Close(true);
            btnHelp.SetActive(true);
        }
        else
        {
            Application.LoadLevel("MainMenu");
        }
    }

    public void MoveToCardAndFight(bool fromBtn)
    {
        if (CarShowThroughCard.isShowingRobot)
        {
            CarShowThroughCard.Close(false);
        }
        hasGameOver = false;
        panelShowRobot.Out();
        carL.MoveToCard();
        carR.MoveToCard();
        if (fromBtn)
            BtnEffectIn();
        else
            btnStartFight.gameObject.SetActive(false);

        SoundPlayer.Play(Globe.cheshenAssetBundleManager.GetFromAssetBundle("qingCuiGaoPinJiZhong", typeof(AudioClip)) as AudioClip);
        SoundPlayer.Play(Globe.cheshenAssetBundleManager.GetFromAssetBundle("huanBianChuJi", typeof(AudioClip)) as AudioClip);
    }

    GameObject clone;
    void BtnEffectIn()
    {
        if (!clone)
        {
            clone = Instantiate(btnStartFight.gameObject) as GameObject;
            clone.transform.SetParent(btnStartFight.transform.parent);
            clone.transform.localPosition = btnStartFight.transform.localPosition;
            clone.transform.localEulerAngles = btnStartFight.transform.localEulerAngles;
            clone.transform.localScale = btnStartFight.transform.localScale;
        }
        float t = 1;
        clone.transform.localScale = Vector3.one;
        clone.transform.Scale(new Vector3(2, 2, 2), t);
        clone.transform.Alpha(1);
        clone.transform.Alpha(0, t, AlphaEnd);
        btnStartFight.transform.Alpha(0, t);
    }
    void AlphaEnd()
    {
        if (clone)
        {
            Destroy(clone);
            clone = null;
        }
        btnStartFight.gameObject.SetActive(false);
    }
    #endregion
}
