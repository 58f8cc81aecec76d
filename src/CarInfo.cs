/*
 * Names a car and builds its prefab names from the object's name, e.g. an object "X" gives "X_Car"
 * and "X_Robot".
 */
using UnityEngine;

public class CarInfo : MonoBehaviour
{
	public enum CarName
	{
		威甲车神, 暗夜僵尸, 裂空飞鹰, 涅盘凤凰, 冷月血魔, 玄武神龟, 飞翼天马, 刺灵狂蜂, 疾风迅龙, 泰坦巨人, 幻影幽灵, 闪电车神
	}

	public CarName carName;

	public string CarPrefabName
	{
		get
		{
			return gameObject.name + "_Car";
		}
	}

	public string RobotPrefabName
	{
		get
		{
			return gameObject.name + "_Robot";
		}
	}
}
