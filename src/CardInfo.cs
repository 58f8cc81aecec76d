/*
 * Card data: its car, three HP point choices and a texture name.
 */
using UnityEngine;

public class CardInfo : MonoBehaviour
{
	public CarInfo carInfo;
	public int[] points = new int[3];
	public string cardTextureName;
}
