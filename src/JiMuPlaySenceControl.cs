/*
 * Drives a two-screen block scene: a camera screen where a model is picked, either by scanning a
 * target or with the random button, and a spelling screen that plays that model's assembly
 * animation one step at a time. Globe.spellingModelName holds the chosen name. ButtonRandomClick
 * and TrackableState set it, and SpriteRestClick clears it. It must be non-null before a shake in
 * Update or SpellingButtonClick can switch screens. ShowSpellingUI instantiates the model, reads
 * its step count and caches its Animator, which backSpellingClick and nextSpellingClick drive
 * through the "stateInt" parameter. BackButtonClick returns to the camera screen through
 * ShowCameraUI, or loads MainMenu when the camera screen is already showing.
 */
using UnityEngine;

public class JiMuPlaySenceControl : MonoBehaviour {

    /// <summary>
    /// Size of pickedModels and the exclusive upper bound of the random pick; after the +1 in
    /// ButtonRandomClick, models are numbered 1 to JiMuCount.
    /// </summary>
    private const int JiMuCount = 36;

	public enum JiMuSenceState {
		CameraUI,
		SpellingUI,
	}
	public JiMuSenceState jimuSenceState = JiMuSenceState.CameraUI;
    /// <summary>
    /// Integer form of jimuSenceState, where 0 is CameraUI and 1 is SpellingUI; every state change
    /// sets both, and BackButtonClick reads the enum rather than this.
    /// </summary>
    private int jimuSenceStateInt;

    public GameObject BackButton;
    public GameObject SpellingButton;
    public GameObject SpriteRest;
    public GameObject backSpelling;
    public GameObject ButtonRandom;
    public UISprite SpriteSpellingDisable;
    public UISprite SpriteRestDisable;
    public GameObject nextSpelling;
    public Transform SpriteSpellingOffset;
    public Transform PanelSprithPhoto;
    public GameObject backNextPanle;

    public GameObject CameraSpelling;
    public GameObject SpellingModel;

	private Animator animator;
	/// <summary>
	/// Current assembly step, from 0 to stateIntMax; ShowCameraUI resets it to 0 and stateIntMax
	/// comes from the spawned model's SpellingModelControl.maxInt.
	/// </summary>
	private int stateInt;
    private int stateIntMax;

	public Transform spellingObject;
    public Transform myCamera;

    public GameObject LabelHint;

    public GameObject backGrey;
    public GameObject nextGrey;

    public AudioClip nextClip;
    public AudioClip backClip;

    public AudioSource mySource;

    /// <summary>
    /// Shake detection: d_y is the change in accelerometer y between this frame and the previous
    /// one.
    /// </summary>
    private float old_y;
    private float new_y;
    private float d_y;

	void Start () {
        UIEventListener.Get(BackButton).onClick = BackButtonClick;
		UIEventListener.Get(SpellingButton).onClick = SpellingButtonClick;
        UIEventListener.Get(SpriteRest).onClick = SpriteRestClick;
		UIEventListener.Get(backSpelling).onClick = backSpellingClick;
		UIEventListener.Get(nextSpelling).onClick = nextSpellingClick;
        UIEventListener.Get(ButtonRandom).onClick = ButtonRandomClick;
        // Scanning starts on and no model is picked, so the spelling screen cannot open until a
        // pick happens.
        Globe.scanJiMu = true;
        Globe.spellingModelName = null;
	}

    /// <summary>
    /// Parking spot far above the view; panels are moved here to hide them and back to Vector3.zero
    /// to show them, instead of being deactivated.
    /// </summary>
    private Vector3 hideVec = new Vector3(0, 10000, 0);
    
    /// <summary>
    /// Flags are indexed 0..35, one per model. CheckPickedModels clears them all once every one is
    /// set, so a new round of random picks begins.
    /// </summary>
    private bool[] pickedModels = new bool[JiMuCount];//指示36个，哪些拼过，哪些没拼过
    private int j = -1;

    void OnDestroy()
    {
        Globe.jimuAssetBundleManager.UnloadAllAssetBundle(); 
    }

    //UI界面出现
    public void EnableSpellingButton()
    {
        // Swaps both sprites to their active look, and SpriteRestClick swaps them back. Besides
        // ButtonRandomClick, TrackableState reaches this through SendMessage on the UI Root.
        SpriteSpellingDisable.spriteName = "spelling";
        SpriteRestDisable.spriteName = "btn_reset 1";
    }

    void Update()
    {
		new_y = Input.acceleration.y;
		d_y = new_y - old_y;
		old_y = new_y;
		
		// A jump of more than 2 in y between consecutive frames counts as a shake, and it only
		// advances from the camera screen once a model is picked. For example, y going from -1.0
		// to 1.5 gives d_y 2.5 and opens the spelling screen.
		if (d_y > 2 
		    && jimuSenceStateInt == (int)JiMuSenceState.CameraUI
		    && Globe.spellingModelName != null)
		{
			//震动
			Handheld.Vibrate();   

			// With only two states, incrementing from CameraUI (0) lands on SpellingUI (1).
			jimuSenceStateInt++;
			jimuSenceState = (JiMuSenceState)jimuSenceStateInt;
			ShowSpellingUI();
		}

    }

    private void CheckPickedModels()
    {
        for (int i = 0; i <= 35; i++) {
            if (pickedModels[i] == false) {
                return;
            }
        }
        for (int i = 0; i <= 35; i++)
        {
            pickedModels[i] = false;
        }
    }

    void ButtonRandomClick(GameObject g)
    {
        // Range with int bounds excludes the maximum, so j is 0..35. The loop ends because the
        // previous pick's CheckPickedModels leaves at least one flag unset.
        j = UnityEngine.Random.Range(0, JiMuCount);
        while(pickedModels[j])
        {
            j = UnityEngine.Random.Range(0, JiMuCount);
        }

        // The flag is set before CheckPickedModels runs, so picking the last unpicked model
        // triggers the reset in the same call.
        pickedModels[j] = true;
        CheckPickedModels();

        // Shifts the 0-based flag index to a 1-based number, giving "19" plus two digits: index 4
        // gives j 5 and "1905", and index 11 gives j 12 and "1912".
        j++;
        string modelName;
        if(j<10)
        {
            modelName = "190" + j.ToString();//编号为1到9时 补零  
        }
        else
        {
            modelName = "19" + j.ToString();
        }

        CreatNodelSound.playSound = true;
 		// CreatModel replaces whatever model is shown on the world point. Storing the name lets
 		// the spelling screen load the same asset.
 		myCamera.GetComponent<ShowLastDisappear>().CreatModel("null", modelName);
 		Globe.spellingModelName = modelName;

        // GameObject.Find only returns active objects, so this finds the hint only while it is
        // showing; SpriteRestClick and ShowCameraUI re-show it through the LabelHint field.
        GameObject label = GameObject.Find("LabelHint");
        if(label!=null)
        {
            label.SetActive(false);
        }

        EnableSpellingButton();
    }

	void backSpellingClick(GameObject g)
	{
        // A step is taken only when the base layer's current state is named after the current
        // step, as "n" or "bn". After a click changes stateInt, further clicks are ignored until
        // the animator has entered the state for the new value.
        if (stateInt > 0) {

			// judge animationState & Then Do;
			if (animator.GetCurrentAnimatorStateInfo(0).IsName ("Base Layer." + stateInt)
                || animator.GetCurrentAnimatorStateInfo (0).IsName ("Base Layer.b" + stateInt)) {
                mySource.clip = backClip;
                mySource.Play();
                stateInt--;
				animator.SetInteger ("stateInt", stateInt);
                // At step 0 the back button is covered in grey, and any other backward step means
                // next is possible again, so the next button's grey cover comes off.
                if (stateInt == 0)
                {
                    backGrey.SetActive(true);
                }
                else if (nextGrey.activeSelf)
                {
                    nextGrey.SetActive(false);
                }
			}
		}
	}

	void nextSpellingClick(GameObject g)
	{
        if (stateInt < stateIntMax)
        {
			// judge animationState & Then Do;
			if (animator.GetCurrentAnimatorStateInfo(0).IsName ("Base Layer." + stateInt)
                || animator.GetCurrentAnimatorStateInfo (0).IsName ("Base Layer.b" + stateInt)) {
                mySource.clip = nextClip;
                mySource.Play();
				stateInt++;
				animator.SetInteger ("stateInt", stateInt);

                // For example, with stateIntMax 3, going from 2 to 3 greys next, and going from 0
                // to 1 removes the back grey.
                if (stateInt == stateIntMax)
                {
                    nextGrey.SetActive(true);
                }
                else if (backGrey.activeSelf)
                {
                    backGrey.SetActive(false);
                }
			}
		}
	}

    /// <summary>
    /// Resets the pick: greys the buttons and removes the shown model through
    /// ShowLastDisappear.DeleteModel, which also restarts the object tracker. Clearing the name
    /// stops both a shake and the spelling button from opening the spelling screen.
    /// </summary>
    void SpriteRestClick(GameObject g)
    {
        SpriteSpellingDisable.spriteName = "spellingEnable";
        SpriteRestDisable.spriteName = "btn_resetDisable";

        myCamera.SendMessage("DeleteModel",SendMessageOptions.DontRequireReceiver);
        Globe.spellingModelName = null;

        LabelHint.SetActive(true);
    }

    void BackButtonClick(GameObject g)
    {

        //添加内容检测
        if (PritaDex.ActivationController.ActivationUIVisible == true) {
        	PritaDex.ActivationController.HideActivationUIForLockedContent(PritaDex.LockedContent.JiMu);
        } else {

        // Back moves one state down: from SpellingUI to CameraUI, and from CameraUI (0 - 1 = -1)
        // out to the main menu.
        jimuSenceStateInt = (int)jimuSenceState;
        jimuSenceStateInt--;
        if(jimuSenceStateInt<0)
        {
            Application.LoadLevel("MainMenu");
            return;
        }
        jimuSenceState = (JiMuSenceState)jimuSenceStateInt;
        ShowCameraUI();

        }//结束

    }

    void SpellingButtonClick(GameObject g)
    {
    	// Without activation for this content, the pick is reset and the activation UI is shown
    	// instead of the spelling screen.
    	bool actived = PritaDex.ActivationStore.Instance.isActivatedForContent(PritaDex.LockedContent.JiMu);
    	if (actived)
    	{
	        if(Globe.spellingModelName!=null)
	        {
	            jimuSenceStateInt = (int)JiMuSenceState.SpellingUI;
	            jimuSenceState = (JiMuSenceState)jimuSenceStateInt;
	            ShowSpellingUI();
	        }
    	}
    	else
    	{
    		SpriteRestClick(g);
    		PritaDex.ActivationController.ShowActivationUIForLockedContent(PritaDex.LockedContent.JiMu);
    	}

    }

	/// <summary>
	/// Undoes ShowSpellingUI: re-shows the scanned model, turns scanning back on, swaps the panel
	/// positions and destroys the spelling model instance. With stateInt back at 0, back starts
	/// greyed and next enabled the next time the spelling screen opens.
	/// </summary>
	private void ShowCameraUI()
	{
        //拼插摄像头弹出
        myCamera.SendMessage("RestShow", SendMessageOptions.DontRequireReceiver);
        Globe.scanJiMu = true;
        LabelHint.SetActive(true);

        SpriteSpellingOffset.localPosition = Vector3.zero;
        PanelSprithPhoto.localPosition = Vector3.zero;
        ButtonRandom.transform.localPosition = Vector3.zero;
        backNextPanle.transform.localPosition = hideVec;
		CameraSpelling.SetActive(false);
        Destroy(SpellingModel);
		stateInt = 0; 
        nextGrey.SetActive(false);
        backGrey.SetActive(true);
	}
	
	/// <summary>
	/// Both callers check that Globe.spellingModelName is set before calling this. Scanning is
	/// switched off so detected targets stop creating models, RestSence hides the scanned model,
	/// and a new copy of the same asset is placed under spellingObject.
	/// </summary>
	private void ShowSpellingUI()
	{

        //拼插摄像头隐藏
        Globe.scanJiMu = false;
        LabelHint.SetActive(false);
        SpriteSpellingOffset.localPosition = hideVec;
        PanelSprithPhoto.localPosition = hideVec;
        ButtonRandom.transform.localPosition = hideVec;
        backNextPanle.transform.localPosition = Vector3.zero;
		CameraSpelling.SetActive(true);
        CameraSpelling.SendMessage("RestCameraPosition", SendMessageOptions.DontRequireReceiver);
        myCamera.SendMessage("RestSence", SendMessageOptions.DontRequireReceiver);

        Object obj = Globe.jimuAssetBundleManager.GetFromAssetBundle(Globe.spellingModelName, typeof(GameObject));
        SpellingModel = Instantiate(obj) as GameObject;
        SpellingModel.transform.parent = spellingObject;
        SpellingModel.transform.localPosition = Vector3.zero;
        // The prefab must carry SpellingModelControl and a child Animator, and maxInt sets how
        // many steps next can advance.
        stateIntMax = SpellingModel.GetComponent<SpellingModelControl>().maxInt;

		animator = SpellingModel.GetComponentInChildren <Animator>();

		animator.SetBool("spelling", true);
	}
}
