/*
 * Handles a robot's fight. Start disables the component, so Update only runs after Robot.StartFire
 * enables it. The left robot's StartFight hands both robots' Shoot methods to the shared fight
 * timer. Each shot spawns a side-specific bullet aimed at the opposing robot, and hits call
 * BeHurt, which lowers that side's car button HP and can lead to Die and Explosion. Update eases a
 * pitch angle back to zero, giving a small tilt after shooting and a larger one after a hit.
 */
using UnityEngine;

/// <summary>
/// 机器人战斗
/// </summary>
public class RobotFight : MonoBehaviour {

    public Transform firePoint;

    Object bulletLPrefab;
    Object bulletRPrefab;
    Object exploPrefab;
    internal bool hasDie;

    Transform trans;
    float angleX;
    Robot robot;


    void Awake()
    {
        trans = transform;
        robot = GetComponent<Robot>();

        bulletLPrefab = Globe.cheshenAssetBundleManager.GetFromAssetBundle("BulletLeft", typeof(GameObject));
        bulletRPrefab = Globe.cheshenAssetBundleManager.GetFromAssetBundle("BulletRight", typeof(GameObject));
        exploPrefab = Globe.cheshenAssetBundleManager.GetFromAssetBundle("robotExplosion", typeof(GameObject));
    }

    void Start()
    {
        enabled = false;
    }

    void Update()
    {
        // angleX moves 5 percent of the way to zero each frame, so -10 becomes -9.5, then -9.025,
        // while the yaw stays at 90 or -90 by side.
        angleX += (0 - angleX) * 0.05f;
        trans.eulerAngles = new Vector3(angleX, robot.isLeft ? 90 : -90, 0);
    }

    /// <summary>
    /// 开始进行战斗
    /// </summary>
    internal void StartFight()
    {
        if (robot.isLeft)
        {
            CheshenMain.instance.fightTimer.StartTimer(CheshenMain.instance.robotL.robotFight.Shoot, CheshenMain.instance.robotR.robotFight.Shoot);
        }
    }

    /// <summary>
    /// 射击
    /// </summary>
    void Shoot()
    {
        if (!robot)
        {
            return;
        }
        GameObject b = null;
        Robot target = null;
        if (robot.isLeft)
        {
            b = Instantiate(bulletLPrefab, firePoint.position, firePoint.rotation) as GameObject;
            target = CheshenMain.instance.robotR;
        }
        else
        {
            b = Instantiate(bulletRPrefab, firePoint.position, firePoint.rotation) as GameObject;
            target = CheshenMain.instance.robotL;
        }
        b.GetComponent<Bullet>().SetInfo(gameObject, target);

        // Only deepens the tilt: a robot already past -2, say at -7 after a hit, keeps its larger
        // angle.
        if (angleX > -2)
        {
            angleX = -2;
        }
    }

    /// <summary>
    /// 受伤
    /// </summary>
    internal void BeHurt()
    {
        int damage = 5;
        angleX = -10;
        if (robot.isLeft)
        {
            // Each hit costs 5 HP, and Die is called only when the value read back afterwards is
            // exactly 0.
            CheshenMain.instance.carButtonL.HP -= damage;
            if (CheshenMain.instance.carButtonL.HP == 0)
            {
                Die();
            }
        }
        else
        {
            CheshenMain.instance.carButtonR.HP -= damage;
            if(CheshenMain.instance.carButtonR.HP == 0)
            {
                Die();
            }
        }
    }

    void Die()
    {
        // hasDie makes Die act once per robot; SetCarInfo clears it.
        if (!hasDie)
        {
            hasDie = true;

            // Equal hpMax allows a draw. If the other robot already died, this one explodes at
            // once. Otherwise its explosion waits one timer interval plus 0.1 seconds, and during
            // that time it stays active and its shoot event stays registered.
            if (CheshenMain.instance.carButtonL.hpMax == CheshenMain.instance.carButtonR.hpMax)
            {
                if (robot.isLeft)
                {
                    if (CheshenMain.instance.robotR.robotFight.hasDie)
                    {
                        Explosion();
                        return;
                    }
                }
                else
                {
                    if (CheshenMain.instance.robotL.robotFight.hasDie)
                    {
                        Explosion();
                        return;
                    }
                }

                Invoke("Explosion", CheshenMain.instance.fightTimer.interval + 0.1f);
            }
            else
            {
                Explosion();
            }
        }
    }

    void Explosion()
    {
        enabled = false;
        Instantiate(exploPrefab, transform.position + new Vector3(0, 1, 0), Quaternion.identity);
        gameObject.SetActive(false);

        // Each explosion calls GameOver, so in a draw it is called once per robot.
        CheshenMain.instance.GameOver(2);

        // Clearing this side's shoot event stops the timer from firing a robot that has been
        // deactivated.
        if (robot.isLeft)
        {
            CheshenMain.instance.fightTimer.LeftShootEvent = null;
        }
        else
        {
            CheshenMain.instance.fightTimer.RightShootEvent = null;
        }

        SoundPlayer.Play(Globe.cheshenAssetBundleManager.GetFromAssetBundle("explo", typeof(AudioClip)) as AudioClip);
    }
}
