/*
 * Fires the left and right shoot callbacks in turn, one every interval seconds. The component
 * starts disabled and only runs Update after StartTimer.
 */
using UnityEngine;

public class FightTimer : MonoBehaviour
{

    internal float interval = 0.8f;
    float timer;
    internal ShootDelegate LeftShootEvent;
    internal ShootDelegate RightShootEvent;
    bool turnLeft;

    void Awake()
    {
        enabled = false;
    }

    internal void StartTimer(ShootDelegate LeftShootEvent, ShootDelegate RightShootEvent)
    {
        // Each start begins with the left side.
        turnLeft = true;
        this.LeftShootEvent = LeftShootEvent;
        this.RightShootEvent = RightShootEvent;
        enabled = true;
    }


    void Update()
    {
        if (LeftShootEvent != null && RightShootEvent != null)
        {
            // On the first start the timer is 0, so the first left shot fires on the first frame.
            timer -= Time.deltaTime;
            if (timer < 0)
            {
                timer = interval;
                if (turnLeft)
                {
                    LeftShootEvent();
                }
                else
                {
                    RightShootEvent();
                }
                turnLeft = !turnLeft;
            }
        }
    }

    internal delegate void ShootDelegate();

}
