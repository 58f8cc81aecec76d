/*
 * Shows the car for a scanned image target. The static field holds the one shown car across all
 * instances, so each CreateCar replaces it, and DestroyCar removes both the car and this object.
 */
using UnityEngine;

/// <summary>
/// 扫描车辆后的车辆展示
/// </summary>
public class ScanCarRemind : MonoBehaviour {
    static GameObject car;

    /// <summary>
    /// 生成出车辆
    /// </summary>
    /// <param name="imageTarget"></param>
    internal void CreateCar(GameObject imageTarget)
    {
        if (car)
        {
            Destroy(car);
        }
        if (imageTarget)
        {
            // The prefab name comes from the CardInfo on the target, and the car is placed at the
            // world origin turned 180 degrees.
            CarInfo info = imageTarget.GetComponent<CardInfo>().carInfo;
            Object obj = Globe.cheshenAssetBundleManager.GetFromAssetBundle(info.CarPrefabName, typeof(GameObject));
            car = Instantiate(obj) as GameObject;
            car.transform.position = Vector3.zero;
            car.transform.eulerAngles = new Vector3(0, 180, 0);
            car.transform.localScale = Vector3.one;
        }
    }

    /// <summary>
    /// 删除车辆
    /// </summary>
    internal void DestroyCar()
    {
        if (car)
        {
            Destroy(car);
            car = null;
        }
        Destroy(gameObject);
    }
}
