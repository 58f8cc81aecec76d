/*
 * A static sequence that shows a random car passing through a tracked card and turning into a
 * robot. Show spawns the car and moves it up, and on arrival an effect and a zero-scaled robot
 * appear. After a one-second hold the robot grows while the car fades out and is destroyed. The
 * robot is then parented to the camera and moved into view. canClose stays false until the car is
 * gone, so Close does nothing while the sequence is running.
 */
using UnityEngine;

public class CarShowThroughCard
{
	static CarInfo carInfo;
	static GameObject car;
	static GameObject robot;
	static Transform cameraTrans;

	static Vector3 startPos = new Vector3(0, -2.5f, -0.123f);
	static Vector3 targetPos = new Vector3(0, 0.6f, -0.123f);
	internal static bool canClose = true;
	internal static bool isShowingRobot;

	public static CarInfo Show()
	{
		isShowingRobot = true;
		canClose = false;

		if (!cameraTrans)
		{
			// The camera is looked up once and kept in a static field.
			cameraTrans = GameObject.FindObjectOfType<Vuforia.VuforiaBehaviour>().transform.FindChild("Camera");
		}

		// Clears any earlier show before starting a new one.
		DestroyObj(ref car);
		DestroyObj(ref robot);

		int len = CheshenMain.instance.carInfos.Length;
		carInfo = CheshenMain.instance.carInfos[Random.Range(0, len)];
		Object carPrefab = Globe.cheshenAssetBundleManager.GetFromAssetBundle(carInfo.CarPrefabName, typeof(GameObject));
		car = Object.Instantiate(carPrefab) as GameObject;
		car.transform.position = startPos;
		car.transform.eulerAngles = new Vector3(-90, 180, 0);
		car.transform.localScale = new Vector3(0.6f, 0.6f, 0.6f);

		CarMoveToTargetPos();

		SoundPlayer.Play(Globe.cheshenAssetBundleManager.GetFromAssetBundle("carThrough", typeof(AudioClip)) as AudioClip);
		SoundPlayer.Play(Globe.cheshenAssetBundleManager.GetFromAssetBundle("huanBianChuJi", typeof(AudioClip)) as AudioClip);

		return carInfo;
	}

	static void CarMoveToTargetPos()
	{
		if (car)
		{
			BTool.Move(car.transform, targetPos, 2, true, BTween.EaseType.ExpoEaseInOut, EffectInAndCreateRobot);
		}
	}

	static void EffectInAndCreateRobot()
	{
		Object effectPrefab = Globe.cheshenAssetBundleManager.GetFromAssetBundle("CarChangeEffectL", typeof(GameObject));
		GameObject go = Object.Instantiate(effectPrefab) as GameObject;
		go.transform.localPosition = new Vector3(0, 0.01f, 0);
		go.transform.localEulerAngles = new Vector3(90, 0, 0);
		go.transform.localScale = new Vector3(1, 1.5f, 1.2f);

		Object robotPrefab = Globe.cheshenAssetBundleManager.GetFromAssetBundle(carInfo.RobotPrefabName, typeof(GameObject));
		robot = Object.Instantiate(robotPrefab) as GameObject;
		robot.GetComponent<Robot>().enabled = false;
		robot.transform.position = new Vector3(-0.03f, 0.6f, -0.4f);
		robot.transform.eulerAngles = new Vector3(-90, -180, 0);
		robot.transform.localScale = Vector3.zero;

		// Scaling from zero to zero over 1 second only serves as a delay before StartChange.
		BTool.Scale(robot.transform, Vector3.zero, 1, StartChange);

		SoundPlayer.Play(Globe.cheshenAssetBundleManager.GetFromAssetBundle("ChangeToRobot", typeof(AudioClip)) as AudioClip);
	}

	static void StartChange()
	{
		if (robot)
			BTool.Scale(robot.transform, new Vector3(0.6f, 0.6f, 0.6f), 2, BTween.EaseType.ExpoEaseOut);

		if (car)
			BTool.Alpha(car.transform, 0f, 0.5f, DelCar);
	}

	static void DelCar()
	{
		DestroyObj(ref car);

		canClose = true;
		CheshenMain main = CheshenMain.instance;
		main.SetCanLogoTracking(false);

		if (robot)
		{
			robot.transform.SetParent(cameraTrans);

			float t = 1f;
			BTool.Rotate(robot.transform, new Vector3(0, 180, 0), t, false);
			BTool.Move(robot.transform, new Vector3(0, -0.8f, 4), t, false);
			BTool.Scale(robot.transform, Vector3.one, t);

			// Hands the robot to RobotShowController once it is attached to the camera.
			robot.AddComponent<RobotShowController>();
		}

		main.labelRemind.enabled = true;
		main.labelRemind.text = "点击返回按钮关闭";
		main.nameForLogoRobotIn.enabled = true;
		main.nameForLogoRobotIn.text = carInfo.carName.ToString();
	}

	static void DestroyObj(ref GameObject go)
	{
		if (go)
		{
			Object.Destroy(go);
			go = null;
		}
	}

	/// <summary>
	/// Removes only the car and allows closing; the robot, if there is one, stays.
	/// </summary>
	internal static void HideWhenLostTrackable()
	{
		DestroyObj(ref car);
		canClose = true;
	}

	/// <summary>
	/// Does nothing while canClose is false; when canInit is true it also reinitializes the main
	/// scene.
	/// </summary>
	internal static void Close(bool canInit)
	{
		if (canClose)
		{
			isShowingRobot = false;
			DestroyObj(ref car);
			DestroyObj(ref robot);
			if (canInit)
				CheshenMain.instance.Init(true, true, true, true);
		}
	}
}
