/*
 * Wraps a car model, storing its car data, card data and side, and drives it with tweens.
 * MoveToCard slides the car to z = 0 and then hands control to the main scene's side-specific
 * robot change. FadeOut shrinks it to zero and then runs a completion callback, and SetAngle sets
 * one Y angle shared by all models and the ground quad.
 */
using UnityEngine;

public class Car : MonoBehaviour
{
	public Transform[] carModels = new Transform[1];
	public Transform quad;
	MeshRenderer[] renderers;
	internal CarInfo carInfo;
	internal CardInfo cardInfo;
	internal bool isLeft;
	Transform trans;

	void Awake()
	{
		trans = transform;
	}

	void Start()
	{
		// The quad sits just below the car and stays hidden until something else shows it.
		quad.transform.localPosition = new Vector3(0, -0.01f, 0);
		quad.gameObject.SetActive(false);
	}

	/// <summary>
	/// Covers only this object, its children and its grandchildren; deeper descendants keep their
	/// layer.
	/// </summary>
	internal void SetLayer(int layer)
	{
		gameObject.layer = layer;
		foreach (Transform t in transform)
		{
			t.gameObject.layer = layer;
			foreach (Transform t1 in t)
			{
				t1.gameObject.layer = layer;
			}
		}
	}

	internal void SetCarInfo(CarInfo carInfo, bool isLeft)
	{
		this.carInfo = carInfo;
		this.isLeft = isLeft;
	}

	internal void SetCardInfo(CardInfo cardInfo)
	{
		this.cardInfo = cardInfo;
	}

	internal void MoveToCard()
	{
		float t = 1.0f;
		Vector3 p = trans.position;
		// Only z changes, so the car keeps its x and y while it slides for 1 second.
		p.z = 0;
		if (isLeft)
		{
			BTool.Move(transform, p, t, true, BTween.EaseType.ExpoEaseOut, CheshenMain.instance.LeftCarChangeToRobot);
		}
		else
			BTool.Move(transform, p, t, true, BTween.EaseType.ExpoEaseOut, CheshenMain.instance.RightCarChangeToRobot);
	}

	internal delegate void OnFadeOutFinish();
	OnFadeOutFinish OnFadeOutFinishEvent;
	/// <summary>
	/// Stores the callback for ScaleEnd; a second call before the first finishes replaces it.
	/// </summary>
	internal void FadeOut(OnFadeOutFinish OnFadeOutFinishEvent)
	{
		this.OnFadeOutFinishEvent = OnFadeOutFinishEvent;
		BTool.Scale(transform, Vector3.zero, 1, BTween.EaseType.ExpoEaseIn, ScaleEnd);
	}

	void ScaleEnd()
	{
		if (OnFadeOutFinishEvent != null)
			OnFadeOutFinishEvent();
	}

	/// <summary>
	/// Overwrites only the local Y angle and keeps the X and Z tilt.
	/// </summary>
	internal void SetAngle(float angleY)
	{
		for (int i = 0; i < carModels.Length; i++)
		{
			Vector3 angles = carModels[i].localEulerAngles;
			angles.y = angleY;
			carModels[i].localEulerAngles = angles;
		}
		Vector3 quadAngles = quad.localEulerAngles;
		quadAngles.y = angleY;
		quad.localEulerAngles = quadAngles;
	}
}
