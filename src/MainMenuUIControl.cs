/*
 * Runs a two-card menu carousel with a front card and a back card, and a one-finger swipe switches
 * between the two games. The index Globe.theShowCard (0 or 1) is saved to PlayerPrefs and sets the
 * icons, title, links and Globe.loadName, which Loading later loads. A swipe tweens the cards for
 * 0.3 s, spawns a new card from Resources and destroys the leaving one. Update holds the Touching
 * state for the same 0.3 s and then rotates the card references so that CardButtonOne is again the
 * front card.
 */
using UnityEngine;

public class MainMenuUIControl : MonoBehaviour {
	public  GameObject CardButtonOne;
	public  GameObject CardButtonTwo;
	/// <summary>
	/// This is the card spawned during a swipe, and it is reset to null once a restore method moves
	/// it into a named slot.
	/// </summary>
	private GameObject CardButtonCreat;
	public  Transform  PanelUIShow;
	
	private GameObject TheCreatMod;
	//滑动的距离
	private float touchDistance;
	//是否开始滑动
	private bool startTouch;
	
	public  float xSpeed;
	
	//规定保证扭动期间无其他操作
	public enum UIState{
		CanTouch,
		Touching
	}
	public UIState uiState;
	
	public Texture JiMu;
	public Texture ChenShen;
	
	//控制UI滚动延迟的参数
	private float myTime;
	//是否向右滚动
	private bool LeftOrRight;

	//滑动的声音
	public AudioSource soundUI;

	//标题
	public UILabel uilabelTitle;

	public GameObject ButtonShop;
	public GameObject ButtonInfo;
	UISprite ButtonShopIcon;
	UISprite ButtonInfoIcon;

	#region//UI两圆镇位置
	/// <summary>
	/// These are the local positions under PanelUIShow for the front slot, the back slot and a slot
	/// far off-screen to the left.
	/// </summary>
	private Vector3  cardOnePoint=new Vector3(-90f,0,0);
	private Vector3  cardTwoPoint=new Vector3(100f,-130,0);
	private Vector3  cardOutPoint=new Vector3(-2000,0f,0);
	#endregion

	void Awake(){
		UIEventListener.Get(ButtonShop).onClick=ButtonShopClick;
		UIEventListener.Get(ButtonInfo).onClick=ButtonInfoClick;

		ButtonShopIcon=ButtonShop.GetComponentInChildren<UISprite>();
		ButtonInfoIcon=ButtonInfo.GetComponentInChildren<UISprite>();

		// The stored index defaults to 0, and a stored value other than 0 or 1 matches neither
		// switch.
		Globe.theShowCard=PlayerPrefs.GetInt("theShowCard",0);
		SetButtonIconAndTitle(Globe.theShowCard);
		switch (Globe.theShowCard){
		case 0:
			CardButtonOne.GetComponent<UITexture>().mainTexture=ChenShen;
			CardButtonTwo.GetComponent<UITexture>().mainTexture=JiMu;
			// Only the front card gets the Loading level name, and the back card gets an empty
			// one.
			CardButtonOne.GetComponent<ClickLoadLevel>().levelName="Loading";
			Globe.loadName="Cheshen";
			CardButtonTwo.GetComponent<ClickLoadLevel>().levelName=string.Empty;
			break;
		case 1:
			CardButtonOne.GetComponent<UITexture>().mainTexture=JiMu;
			CardButtonTwo.GetComponent<UITexture>().mainTexture=ChenShen;
			CardButtonOne.GetComponent<ClickLoadLevel>().levelName="Loading";
			Globe.loadName="JiMuPlay";
			CardButtonTwo.GetComponent<ClickLoadLevel>().levelName=string.Empty;
			break;
		}
		
		// The screen stays on while the menu is open.
		Screen.sleepTimeout=SleepTimeout.NeverSleep;
	}

	void ButtonShopClick(GameObject g){
		// While Globe.assetBundleLoading is set, clicks and swipes are both ignored.
		if (!Globe.assetBundleLoading){
			switch (Globe.theShowCard){
			case 0:
				Application.OpenURL("https://shop.store.example/");
				break;
			case 1:
				Application.OpenURL("https://shop.store.example/");
				break;
			}
		}
	}

	void ButtonInfoClick(GameObject g){
		if (!Globe.assetBundleLoading){
			switch (Globe.theShowCard){
			case 0:
				Application.OpenURL("http://www.product-info.example/h5/mhcs/");
				break;
			case 1:
				Application.OpenURL("http://www.product-info.example/h5/qjly/");
				break;
			}
		}
	}

	void SetButtonIconAndTitle(int i){
		switch (i){
		case 0:
			ButtonShopIcon.spriteName="1";
			ButtonInfoIcon.spriteName="2";
			uilabelTitle.text="魔幻车神";
			break;
		case 1:
			ButtonShopIcon.spriteName="icon1";
			ButtonInfoIcon.spriteName="icon2";
			uilabelTitle.text="奇积乐园";
			break;
		}
	}

	// Update is called once per frame
	void Update () {
		if (!Globe.assetBundleLoading){
			switch (uiState){
				//当可以扭动时
			case UIState.CanTouch:
				//当有仅有一只手时
				if (Input.touchCount==1){
					//当开始滑动时
					if (Input.GetTouch(0).phase==TouchPhase.Began){
						startTouch=true;
						touchDistance=0;
					}
					//当移动时
					if (Input.GetTouch(0).phase==TouchPhase.Moved&&startTouch){
						// For example, with xSpeed 10 each Moved frame adds 0.2 times the axis
						// value, so five frames at axis 1 reach the threshold of 1.
						touchDistance+=Input.GetAxis("Mouse X") * xSpeed * 0.02f;
					}
					//当完成滑动时
					if (Input.GetTouch(0).phase==TouchPhase.Ended){
						//如果滑动超过1的距离，右滑
						if (touchDistance>=1f){
							// A distance of 1 or more goes to the next index, and because
							// LeftOrRight is false the later restore is RightRestoreCards.
							LeftOrRight=false;
							Globe.theShowCard++;
							Globe.theShowCard=ClimtShowCard(Globe.theShowCard);
							PlayerPrefs.SetInt("theShowCard",Globe.theShowCard);
							SetButtonIconAndTitle(Globe.theShowCard);
							// The state switches first so that more swipes are ignored until
							// Update finishes the restore.
							uiState=UIState.Touching;
							RightMoveUI();
							soundUI.Play();
						}
						//如果滑动超过1的距离，左滑
						else if (touchDistance<=-1f){
							// A distance of -1 or less goes to the previous index, wrapping
							// through ClimtShowCard.
							LeftOrRight=true;
							Globe.theShowCard--;
							Globe.theShowCard=ClimtShowCard(Globe.theShowCard);
							PlayerPrefs.SetInt("theShowCard",Globe.theShowCard);
							SetButtonIconAndTitle(Globe.theShowCard);
							uiState=UIState.Touching;
							LeftMoveUI();
							soundUI.Play();
						}
						// A release under the threshold ends the swipe and leaves the card
						// unchanged.
						startTouch=false;
						touchDistance=0;
					}
				}
				break;
				//当拨动卡片时，要保证不可操作UI状况
			case UIState.Touching:
				//0.3秒钟复位
				myTime+=Time.deltaTime;
				// The 0.3 s delay matches the tween durations and the delayed Destroy calls in the
				// move methods.
				if (myTime>=0.3f){
					myTime=0;
					uiState=UIState.CanTouch;
					//向左归位
					if (LeftOrRight){
						LeftRestoreCards();
					}
					//向右归位
					else{
						RightRestoreCards();
					}
				}
				break;
			}
		}
	}
	#region//左右动画函数
	void LeftMoveUI(){
		// The front card slides off-screen and is destroyed, while the back card moves to the
		// front and keeps living, so only its tween is removed.
		Destroy(CardButtonOne,0.3f);
		TweenPosition tp1=CardButtonOne.AddComponent<TweenPosition>();
		tp1.from=cardOnePoint;
		tp1.to=cardOutPoint;
		tp1.duration=0.3f;

		TweenPosition tp2=CardButtonTwo.AddComponent<TweenPosition>();
		tp2.from=cardTwoPoint;
		tp2.to=cardOnePoint;
		tp2.duration=0.3f;
		Destroy(tp2,0.3f);

		CardButtonCreat=Instantiate(Resources.Load("SenceUICard")) as GameObject;
		CardButtonCreat.transform.parent=PanelUIShow;
		CardButtonCreat.transform.localScale=Vector3.one;
		CardButtonCreat.transform.localPosition=cardTwoPoint;
		
		UITexture CardButtonCreatUI=CardButtonCreat.GetComponent<UITexture>();
		// At depth 1 the new back card draws under the moving cards, and it gets no level name.
		CardButtonCreatUI.depth=1;
		switch(Globe.theShowCard){
		case 0:
			CardButtonCreatUI.mainTexture=JiMu;
			CardButtonCreat.GetComponent<ClickLoadLevel>().levelName=string.Empty;
			// CardButtonTwo is becoming the front card, so it takes the Loading level name.
			CardButtonTwo.GetComponent<ClickLoadLevel>().levelName="Loading";
			Globe.loadName="Cheshen";
			break;
		case 1:
			CardButtonCreatUI.mainTexture=ChenShen;
			CardButtonCreat.GetComponent<ClickLoadLevel>().levelName=string.Empty;
			CardButtonTwo.GetComponent<ClickLoadLevel>().levelName="Loading";
			Globe.loadName="JiMuPlay";
			break;
		}
	}
	void RightMoveUI(){
		// The back card is destroyed, the front card slides back, and the new card slides in from
		// off-screen at depth 4, above both.
		Destroy(CardButtonTwo,0.3f);
		
		TweenPosition tp1=CardButtonOne.AddComponent<TweenPosition>();
		tp1.from=cardOnePoint;
		tp1.to=cardTwoPoint;
		tp1.duration=0.3f;
		Destroy(tp1,0.3f);
		
		CardButtonCreat=Instantiate(Resources.Load("SenceUICard")) as GameObject;
		CardButtonCreat.transform.parent=PanelUIShow;
		CardButtonCreat.transform.localScale=Vector3.one;
		CardButtonCreat.transform.localPosition=cardOutPoint;
		
		TweenPosition tp2=CardButtonCreat.AddComponent<TweenPosition>();
		tp2.from=cardOutPoint;
		tp2.to=cardOnePoint;
		tp2.duration=0.3f;
		Destroy(tp2,0.3f);
		
		UITexture CardButtonCreatUI=CardButtonCreat.GetComponent<UITexture>();
		CardButtonCreatUI.depth=4;

		switch(Globe.theShowCard){
		case 0:
			CardButtonCreatUI.mainTexture=ChenShen;
			// The incoming card becomes the front card, so it takes the level name and the old
			// front card loses it.
			CardButtonCreat.GetComponent<ClickLoadLevel>().levelName="Loading";
			CardButtonOne.GetComponent<ClickLoadLevel>().levelName=string.Empty;
			Globe.loadName="Cheshen";
			break;
		case 1:
			CardButtonCreatUI.mainTexture=JiMu;
			CardButtonCreat.GetComponent<ClickLoadLevel>().levelName="Loading";
			CardButtonOne.GetComponent<ClickLoadLevel>().levelName=string.Empty;
			Globe.loadName="JiMuPlay";
			break;
		}
	}
	#endregion
	
	#region//左右归位合并函数
	void LeftRestoreCards(){
		// After a left swipe, depths 3 and 2 make the new front card draw over the new back card
		// again.
		CardButtonOne=CardButtonTwo;
		CardButtonTwo=CardButtonCreat;
		CardButtonCreat=null;
		CardButtonOne.GetComponent<UITexture>().depth=3;
		CardButtonTwo.GetComponent<UITexture>().depth=2;
	}
	void RightRestoreCards(){
		// The temporary keeps the old front card, which becomes the back card once CardButtonOne
		// takes the spawned card.
		GameObject tempGO=CardButtonOne;
		CardButtonOne=CardButtonCreat;
		CardButtonTwo=tempGO;
		CardButtonCreat=null;
		CardButtonOne.GetComponent<UITexture>().depth=3;
		CardButtonTwo.GetComponent<UITexture>().depth=2;
	}
	#endregion

	#region//显示卡片值处理
	/// <summary>
	/// The index wraps over the two cards, so -1 becomes 1 and 2 becomes 0.
	/// </summary>
	private int ClimtShowCard(int i){
		if (i<0){
			i=1;
		}
		if (i>1){
			i=0;
		}
		
		return i;
	}
	#endregion
}
