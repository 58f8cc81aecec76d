/*
 * Drives a robot model. While neither fighting nor being dragged it spins steadily about its y
 * axis, and touch events from TouchRayEvent let the user turn it by horizontal drags. For a fight,
 * FadeIn waits and grows the robot from 0.3 to full scale. StartToRotate then turns it sideways,
 * and StartFire enables its RobotFight, with only the left robot starting the shared fight timer.
 * SetCarInfo sets the side, which fixes the spin direction.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 机器人控制器
/// </summary>
public class Robot : MonoBehaviour {

    internal CarInfo carInfo;
    internal CardInfo cardInfo;
    internal bool isLeft;
    internal bool isFighting;
    internal RobotFight robotFight;

    Transform trans;
    float rotateSpeed = 10;
    float delta;        // 拖动量
    bool isDraging;     // 是否在拖动
    Vector3 downPos;    // 按下点
    MeshRenderer[] renderers;

    void Awake()
    {
        trans = transform;
        robotFight = GetComponent<RobotFight>();
    }

    void OnEnable()
    {
        if (TouchRayEvent.instance)
        {
            TouchRayEvent.instance.AddListen(gameObject, false, false, false);
        }
    }

    void Start()
    {
        if (TouchRayEvent.instance)
        {
            TouchRayEvent.instance.AddListen(gameObject, false, false, false);
        }
    }

    void OnDisable()
    {
        if (TouchRayEvent.instance)
        {
            TouchRayEvent.instance.RemoveListen(gameObject);
        }
    }

    /// <summary>
    /// 设置车辆信息
    /// </summary>
    /// <param name="car"></param>
    /// <param name="isLeft"></param>
    internal void SetCarInfo(Car car,bool isLeft)
    {
        carInfo = car.carInfo;
        cardInfo = car.cardInfo;
        this.isLeft = isLeft;
        // The sign follows the side: in Update the left robot spins at -10 degrees per second and
        // the right at +10, so the two turn in opposite directions.
        rotateSpeed = isLeft ? Mathf.Abs(rotateSpeed) : -Mathf.Abs(rotateSpeed);
        robotFight.hasDie = false;
    }

    void Update()
    {
        if(!isDraging && !isFighting)
        {
            trans.Rotate(0, -rotateSpeed * Time.deltaTime, 0);
        }
    }

    void OnTouchDown(Vector3[] pos)
    {
        if (isFighting)
        {
            return;
        }

        downPos = pos[0];
        // Drags start only above the lowest 30 percent of the screen height, so a touch at y = 200
        // on a 1080-pixel-high screen (limit 324) is ignored.
        if (downPos.y > Screen.height * 0.3f)
        {
            isDraging = true;
        }
    }

    void OnTouchMove(Vector3[] pos)
    {
        if (isFighting)
        {
            return;
        }

        if (isDraging)
        {
            // Each move turns the robot one degree per horizontal pixel since the last event, and
            // the reference point advances so steps are not counted twice.
            delta = pos[0].x - downPos.x;
            downPos.x = pos[0].x;
            Vector3 angle = trans.localEulerAngles;
            angle.y -= delta;
            trans.localEulerAngles = angle;
        }
    }

    void OnTouchUp(Vector3[] pos)
    {
        if (isFighting)
        {
            return;
        }

        if (isDraging)
        {
            isDraging = false;
        }
    }

    /// <summary>
    /// 由静止开始转动
    /// </summary>
    void StartToRotate()
    {
        Vector3 face;
        if (isLeft)
        {
            face = new Vector3(0, 90, 0);
        }
        else
        {
            face = new Vector3(0, -90, 0);
        }

        // After a 0.5 second turn the left robot faces +90 degrees and the right -90, the same yaw
        // RobotFight.Update then holds.
        BTool.Rotate(transform, face, 0.5f, true, StartFire);
    }

    void StartFire()
    {
        robotFight.enabled = true;

        if (isLeft)
        {
            robotFight.StartFight();
        }
    }

    /// <summary>
    /// 渐入
    /// </summary>
    /// <param name="delay"></param>
    internal void FadeIn(float delay)
    {
        StartCoroutine(FadeInIEnumerator(delay));
    }

    IEnumerator FadeInIEnumerator(float delay)
    {
        yield return new WaitForSeconds(delay);
        transform.localScale = new Vector3(0.3f, 0.3f, 0.3f);
        BTool.Scale(transform, Vector3.one, 2f, BTween.EaseType.ExpoEaseOut, StartToRotate);
    }
}
