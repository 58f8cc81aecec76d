/*
 * Lets the user inspect a model: one-finger drags from TouchRayEvent turn it about its y axis, and
 * on devices a two-finger pinch moves it along local z within 1 to 20.
 */
using UnityEngine;
/// <summary>
/// 单机模式，车辆展示控制器
/// </summary>
public class RobotShowController : MonoBehaviour {

    Vector3 downPos;
    Vector3 delta;
    float previousDis;
    Transform trans;

    void Awake()
    {
        trans = transform;
    }

    void OnEnable()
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

    void Update()
    {
        if (!Application.isEditor && Input.touchCount == 2)
        {
            if (Input.GetTouch(1).phase == TouchPhase.Began)
            {
                // The first frame of the second touch only records the finger distance, so later
                // frames measure change from that starting value.
                previousDis = BMath.GetDistanceXY(Input.GetTouch(0).position, Input.GetTouch(1).position);
            }
            else
            {
                float currentDis = BMath.GetDistanceXY(Input.GetTouch(0).position, Input.GetTouch(1).position);
                // Spreading the fingers 100 pixels gives moveDis 0.3 and lowers z by 0.3; pinching
                // in raises it.
                float moveDis = (currentDis - previousDis) * 0.003f;
                previousDis = currentDis;

                trans.localPosition -= new Vector3(0, 0, moveDis);
                Vector3 pos = trans.localPosition;
                if (pos.z > 20)
                {
                    pos.z = 20;
                    trans.localPosition = pos;
                }
                if (pos.z < 1)
                {
                    pos.z = 1;
                    trans.localPosition = pos;
                }
            }
        }
    }

    void OnTouchDown(Vector3[] pos)
    {
        downPos = pos[0];
    }

    void OnTouchMove(Vector3[] pos)
    {
        // One degree of yaw per horizontal pixel; downPos advances each event so only the latest
        // step is applied.
        delta = pos[0] - downPos;
        downPos = pos[0];

        Vector3 angle = trans.localEulerAngles;
        angle.y -= delta.x;
        trans.localEulerAngles = angle;
    }

    void OnTouchUp(Vector3[] pos)
    {
    }
}
