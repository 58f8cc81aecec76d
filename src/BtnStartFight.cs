/*
 * Subscribes to TouchRayEvent while enabled and, from one second after each enable, treats a touch
 * released far from where it went down as a swipe that calls MoveToCardAndFight(false).
 */
using UnityEngine;

public class BtnStartFight : MonoBehaviour
{
    /// <summary>
    /// Static, so every instance shares one gate, and enabling any instance closes it again.
    /// </summary>
    static bool canDragListen;
    Vector3 downPos = Vector3.zero;

    /// <summary>
    /// 注册事件
    /// </summary>
    private void OnEnable()
    {
        if (TouchRayEvent.instance)
        {
            TouchRayEvent.instance.AddListen(this.gameObject, false, false, false);
        }

        canDragListen = false;
        this.Invoke("SetCanDragListen", 1f);
    }

    private void SetCanDragListen()
    {
        canDragListen = true;
    }

    /// <summary>
    /// 移除事件
    /// </summary>
    private void OnDisable()
    {
        if (TouchRayEvent.instance)
        {
            TouchRayEvent.instance.RemoveListen(this.gameObject);
        }
    }

    /// <summary>
    /// 触摸按下（来自TouchRayEvent）
    /// </summary>
    private void OnTouchDown(Vector3[] poses)
    {
        downPos = poses[0];
    }

    private void OnTouchMove(Vector3[] poses)
    {

    }

    /// <summary>
    /// 触摸弹起（来自TouchRayEvent）
    /// </summary>
    private void OnTouchUp(Vector3[] poses)
    {
        if (canDragListen)
        {
            // The threshold is a fifth of the screen height, e.g. 216 when Screen.height is 1080.
            if ((downPos - poses[0]).magnitude > Screen.height * 0.2f)
            {
                CheshenMain.instance.MoveToCardAndFight(false);
                // Closing the gate lets one swipe fire only once until the next enable reopens it.
                canDragListen = false;
            }
        }
    }
}
