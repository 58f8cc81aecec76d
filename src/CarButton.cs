/*
 * A car selection slot for one side. CreateCar puts a car under the car camera, scales the slot
 * in, shows the ground quad and then a name label. An idle car spins slowly, dragging sideways
 * rotates it, and a short tap with no life bar opens the robot preview. After ShowLifeBar the car
 * eases toward its battle angle and HP drives the slider, and CloneCarToTerrain copies the car
 * into the battle scene.
 */
using UnityEngine;
using UnityEngine.UI;

public class CarButton : MonoBehaviour
{
	public Transform carCamera;
	public Text nameText;
	public Transform rayLight;

	Vector3 carPos = new Vector3(0, 0, 2);
	Vector3 carAngle = new Vector3(-15, 0, 0);
	Vector3 carScale = Vector3.one;

	internal Car car;
	public BSlider slider;
	Vector3 downPos;
	Vector3 downPosRemember;
	float delta;
	bool isLeft;
	bool isDraging = false;
	bool isFightState = false;
	float rotateSpeed;

	internal int hpMax;
	int hp;
	/// <summary>
	/// Clamps to zero and shows HP on the slider as a fraction, e.g. hp 30 with hpMax 120 gives
	/// 0.25. With hpMax 0 the slider is left unchanged.
	/// </summary>
	internal int HP
	{
		get
		{
			return hp;
		}
		set
		{
			hp = value;
			if (hp < 0)
			{
				hp = 0;
			}
			if (hpMax > 0)
			{
				slider.SetValue((float)hp / hpMax);
			}
		}
	}

	void OnEnable()
	{
		// Guards against the listener singleton not existing yet on the first enable; Start
		// registers the listener as well.
		if (TouchRayEvent.instance)
		{
			TouchRayEvent.instance.AddListen(gameObject, false, false, false);
		}
	}

	void Start()
	{
		nameText.enabled = false;
		TouchRayEvent.instance.AddListen(gameObject, false, false, false);
	}

	void OnDisable()
	{
		TouchRayEvent.instance.RemoveListen(gameObject);
	}

	/// <summary>
	/// Hides the life bar and the slot; the car is destroyed only when canDelCarButton is true.
	/// </summary>
	internal void Init(bool canDelCarButton)
	{
		if (canDelCarButton)
			DestroyCar(ref car);
		isFightState = false;
		slider.gameObject.SetActive(false);
		transform.localScale = Vector3.zero;
		gameObject.SetActive(false);
	}

	void Update()
	{
		if (!car)
			return;
		if (!isDraging)
		{
			// Reads the angle back from the first model, so carModels must hold at least one
			// entry.
			float angle = car.carModels[0].localEulerAngles.y;
			if (isFightState)
			{
				// Each frame moves 5% of the remaining gap toward 90 for the left car or 270 for
				// the right car, which gives an ease-out. From 180 on the right, for example, the
				// first step gives 184.5.
				if (isLeft)
					angle += (90 - angle) * 0.05f;
				else
					angle += (270 - angle) * 0.05f;
			}
			else
			{
				// Left cars turn at 10 degrees per second and right cars at the same speed the
				// other way.
				angle -= rotateSpeed * Time.deltaTime;
			}
			car.SetAngle(angle);
		}
	}

	internal void ShowLifeBar(CardInfo cardInfo)
	{
		car.SetCardInfo(cardInfo);
		isFightState = true;
		slider.transform.localScale = Vector3.zero;
		slider.gameObject.SetActive(true);
		BTool.Scale(slider.transform, Vector3.one, 2, BTween.EaseType.ElasticEaseOut);
		// Picks one of the card's first three point values at random and uses it as both max and
		// current HP.
		HP = hpMax = car.cardInfo.points[Random.Range(0, 3)];
		slider.SetValue(1.0f);
	}

	internal void CreateCar(CarInfo carInfo, bool isLeft)
	{
		gameObject.SetActive(true);
		transform.localScale = Vector3.zero;
		rotateSpeed = isLeft ? 10 : -10;
		nameText.enabled = false;
		this.isLeft = isLeft;

		DestroyCar(ref car);

		var carPrefab = Globe.cheshenAssetBundleManager.GetFromAssetBundle(carInfo.CarPrefabName, typeof(GameObject));
		car = (Instantiate(carPrefab) as GameObject).GetComponent<Car>();
		car.SetLayer(11);

		car.transform.SetParent(carCamera);
		car.transform.localPosition = carPos;
		car.transform.localEulerAngles = carAngle;
		car.transform.localScale = carScale;

		car.SetCarInfo(carInfo, isLeft);
		car.SetAngle(180);

		if (isLeft)
			ScaleAnim();
		else
			Invoke("ScaleAnim", 0.1f + 0.4f);
	}

	void ScaleAnim()
	{
		BTool.Scale(transform, Vector3.one, 1, BTween.EaseType.ExpoEaseOut, ScaleEnd);
	}

	void ScaleEnd()
	{
		car.quad.gameObject.SetActive(true);
		// Snaps the quad to zero scale first so it grows from nothing to 2.
		BTool.Scale(car.quad, Vector3.zero);
		BTool.Scale(car.quad, new Vector3(2, 2, 2), 0.3f, QuadInEnd);
	}

	void QuadInEnd()
	{
		nameText.enabled = true;
		string s = string.Empty;
		if (isLeft)
			s = "我方车：";
		else
			s = "敌方车(随机)：";

		nameText.text = "<color=#00ffff>" + s + "</color><color=#00ff00>" + car.carInfo.carName.ToString() + "</color>";
	}

	internal void CloneCarToTerrain()
	{
		// The left car is placed at z = -2.7 and the right car at z = 2.7; the right car also
		// takes the enemy card's x.
		float tx = 2.7f;
		if (isLeft)
		{
			CheshenMain.instance.carL = (Instantiate(car.gameObject) as GameObject).GetComponent<Car>();
			CheshenMain.instance.carL.transform.position = new Vector3(0, 0, -tx);
			CheshenMain.instance.carL.transform.eulerAngles = new Vector3(0, 0, 0);
			CheshenMain.instance.carL.transform.localScale = Vector3.one;
			CheshenMain.instance.carL.SetCarInfo(car.carInfo, true);
			CheshenMain.instance.carL.SetCardInfo(car.cardInfo);
			CheshenMain.instance.carL.SetAngle(0);
			CheshenMain.instance.carL.SetLayer(9);
		}
		else
		{
			CheshenMain.instance.enemyCard.gameObject.SetActive(true);
			CheshenMain.instance.enemyCard.SetTexture(car.cardInfo);
			CheshenMain.instance.carR = (Instantiate(car.gameObject) as GameObject).GetComponent<Car>();
			CheshenMain.instance.carR.transform.position = new Vector3(CheshenMain.instance.enemyCard.transform.position.x, 0, tx);
			CheshenMain.instance.carR.transform.eulerAngles = new Vector3(0, 180, 0);
			CheshenMain.instance.carR.transform.localScale = Vector3.one;
			CheshenMain.instance.carR.SetCarInfo(car.carInfo, false);
			CheshenMain.instance.carR.SetCardInfo(car.cardInfo);
			CheshenMain.instance.carR.SetAngle(0);
			CheshenMain.instance.carR.SetLayer(9);
		}

		CheshenMain.instance.btnStartFight.SetActive(true);
		BTool.Alpha(CheshenMain.instance.btnStartFight.transform, 1);
	}

	public void OnTouchDownFromEventTrigger()
	{
		if (!car)
			return;
		// Dragging is enabled only before the life bar appears.
		if (!slider.gameObject.activeInHierarchy)
			isDraging = true;
		downPos = downPosRemember = Input.mousePosition;
	}

	void OnTouchDown(Vector3[] pos)
	{
	}

	void OnTouchMove(Vector3[] pos)
	{
		if (!car)
			return;
		if (isDraging)
		{
			// Rotates by the pointer's x change since the last move, so moving 5 pixels right
			// turns the car by -5 degrees.
			delta = pos[0].x - downPos.x;
			downPos.x = pos[0].x;

			float angle = car.carModels[0].localEulerAngles.y;
			angle -= delta;
			car.SetAngle(angle);
		}
	}

	void OnTouchUp(Vector3[] pos)
	{
		if (!car)
			return;
		if (isDraging)
		{
			isDraging = false;
			if (slider.gameObject.activeInHierarchy)
				return;
			// Counts as a tap when the pointer moved less than 2% of the screen width overall,
			// e.g. under 21.6 pixels on a screen 1080 wide. Any robot already showing through the
			// card is closed before the preview opens.
			if (Mathf.Abs(downPosRemember.x - pos[0].x) < Screen.width * 0.02f)
			{
				if (CarShowThroughCard.isShowingRobot)
					CarShowThroughCard.Close(false);
				CheshenMain.instance.panelShowRobot.ShowRobotOnScreenCenter(car, isLeft);
			}
		}
	}

	/// <summary>
	/// Takes the field by ref so it is set to null after destruction and later checks see no car.
	/// </summary>
	void DestroyCar(ref Car car)
	{
		if (car)
		{
			Destroy(car.gameObject);
			car = null;
		}
	}
}
