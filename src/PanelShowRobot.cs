/*
 * Shows one robot at a time in front of a dedicated camera for the car chosen on the left or
 * right. ShowRobotOnScreenCenter toggles. Calling it for a side whose robot is already shown hides
 * the panel. Otherwise it destroys the other side's robot, builds this side's robot from the car's
 * prefab and turns on only this side's ray light, tilted by an angle that depends on the screen
 * aspect ratio. Out destroys both robots and turns both ray lights off.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 展示面板
/// </summary>
public class PanelShowRobot : MonoBehaviour {
    public Transform robotCamera;
    public Text labelRobotName;


    Robot robotL;
    Robot robotR;
    Vector3 centerPos = new Vector3(0, -1.1f, 4);
    Vector3 centerAngle = new Vector3(0, 180, 0);

    BMath.KB kb;

    void Start()
    {
        kb = BMath.GetKB(1.33333334f, 45, 1.7777778f, 60);
        // If the asset bundle is already downloaded, the panel starts hidden.
        if (Globe.cheshenAssetBundleManager.hasDownloaded) Out();
    }

    private void In()
    {
        gameObject.SetActive(true);
    }

    internal void Out()
    {
        DestroyRobot(ref robotL);
        DestroyRobot(ref robotR);
        gameObject.SetActive(false);

        CheshenMain.instance.carButtonL.rayLight.gameObject.SetActive(false);
        CheshenMain.instance.carButtonR.rayLight.gameObject.SetActive(false);
    }

    internal void ShowRobotOnScreenCenter(Car car, bool isLeft)
    {
        // z is a linear function of width divided by height, using the k and b computed in Start;
        // the left light is rotated by -z and the right by +z.
        float z = kb.k * Screen.width / Screen.height + kb.b;

        if (isLeft)
        {
            if (robotL)
            {
                Out();
                CheshenMain.instance.carButtonL.rayLight.gameObject.SetActive(false);
            }
            else
            {
                In();
                DestroyRobot(ref robotR);
                Object prefab = Globe.cheshenAssetBundleManager.GetFromAssetBundle(car.carInfo.RobotPrefabName, typeof(GameObject));
                robotL = (Instantiate(prefab) as GameObject).GetComponent<Robot>();
                robotL.SetCarInfo(car, isLeft);
                // With isFighting false, the robot spins and can be dragged in this showcase.
                robotL.isFighting = false;
                robotL.transform.SetParent(robotCamera);
                robotL.transform.localPosition = centerPos;
                robotL.transform.localEulerAngles = centerAngle;
                robotL.transform.localScale = Vector3.one;

                labelRobotName.text = car.carInfo.carName.ToString();

                CheshenMain.instance.carButtonR.rayLight.gameObject.SetActive(false);
                CheshenMain.instance.carButtonL.rayLight.gameObject.SetActive(true);
                CheshenMain.instance.carButtonL.rayLight.localEulerAngles = new Vector3(0, 0, -z);
            }
        }
        else
        {
            if (robotR)
            {
                Out();
                CheshenMain.instance.carButtonR.rayLight.gameObject.SetActive(false);
            }
            else
            {
                In();
                DestroyRobot(ref robotL);
                // Only this branch checks the car; with a null car the panel is shown with no
                // robot, and the label and right light are left as they were.
                if (car)
                {
                    Object prefab = Globe.cheshenAssetBundleManager.GetFromAssetBundle(car.carInfo.RobotPrefabName, typeof(GameObject));
                    robotR = (Instantiate(prefab) as GameObject).GetComponent<Robot>();
                    robotR.SetCarInfo(car, isLeft);
                    robotR.isFighting = false;
                    robotR.transform.SetParent(robotCamera);
                    robotR.transform.localPosition = centerPos;
                    robotR.transform.localEulerAngles = centerAngle;
                    robotR.transform.localScale = Vector3.one;

                    labelRobotName.text = car.carInfo.carName.ToString();

                    CheshenMain.instance.carButtonL.rayLight.gameObject.SetActive(false);
                    CheshenMain.instance.carButtonR.rayLight.gameObject.SetActive(true);
                    CheshenMain.instance.carButtonR.rayLight.localEulerAngles = new Vector3(0, 0, z);
                }
            }
        }
    }

    /// <summary>
    /// Destroys the robot's whole GameObject and clears the field through the reference, which the
    /// toggle checks in ShowRobotOnScreenCenter rely on.
    /// </summary>
    void DestroyRobot(ref Robot robot)
    {
        if (robot)
        {
            Destroy(robot.gameObject);
            robot = null;
        }
    }
}
