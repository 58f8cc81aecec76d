/*
 * Orbits the attached camera around the point (0, 0.2, 0). One-finger drags change the yaw x and
 * the pitch y, and two-finger pinches change the orbit distance within about 1 to 2. Update only
 * gathers input, while LateUpdate clamps the pitch and writes the transform each frame. The
 * spelling screen calls RestCameraPosition by message to reset the view.
 */
using UnityEngine;

public class RotateAndScaleCamera : MonoBehaviour {
    
    private Transform worldPoint;
    public float routateSpeed;
    private float distance = 1;

    private float xSpeed = 100.0f;
    private float ySpeed = 50.0f;

    private float yMinLimit = -20f;
    private float yMaxLimit = 80f;

    private float x = 55f;
    private float y = 40f;

    private Vector2 oldPosition1;
    private Vector2 oldPosition2;

    public void RestCameraPosition()
    {
        // Starting pose for the spelling view; LateUpdate applies it on the next frame.
        distance = 1.5f;
        x = 135f;
        y = 30f;
    }

    void Start()
    {
    }

	void Update () {

        if (Input.touchCount == 1)
        {
            if (Input.GetTouch(0).phase == TouchPhase.Moved)
            {
                x += Input.GetAxis("Mouse X") * xSpeed * 0.02f;
                y -= Input.GetAxis("Mouse Y") * ySpeed * 0.02f;
            }
        }

        if (Input.touchCount > 1)
        {
            if (Input.GetTouch(0).phase == TouchPhase.Moved || Input.GetTouch(1).phase == TouchPhase.Moved)
            {
                Vector2 tempPosition1 = Input.GetTouch(0).position;
                Vector2 tempPosition2 = Input.GetTouch(1).position;
                // Spreading the fingers moves the camera closer. Each moving frame changes the
                // distance by 0.02 and stops once a limit is passed, so the distance can end just
                // past it, for example 1.01 going to 0.99.
                if (isEnlarge(oldPosition1, oldPosition2, tempPosition1, tempPosition2))
                {
                    if (distance > 1)
                    {
                        distance -= 0.02f;
                    }
                }
                else
                {
                    if(distance < 2 )
                    {
                        distance += 0.02f;
                    }
                }
                oldPosition1 = tempPosition1;
                oldPosition2 = tempPosition2;
            }
        }
    }

    bool isEnlarge(Vector2 oP1, Vector2 oP2, Vector2 nP1, Vector2 nP2)
    {
        float length1 = Mathf.Sqrt((oP1.x - oP2.x) * (oP1.x - oP2.x) + (oP1.y - oP2.y) * (oP1.y - oP2.y));
        float length2 = Mathf.Sqrt((nP1.x - nP2.x) * (nP1.x - nP2.x) + (nP1.y - nP2.y) * (nP1.y - nP2.y));
        if (length1 < length2)
        {
            return true;
        }
        return false;
    }

    void LateUpdate()
    {
        y = LimitAngle(y, yMinLimit, yMaxLimit);

        Quaternion rotation = Quaternion.Euler(y, x, 0);
        // For example, with y 30, x 135 and distance 1.5, the camera sits 1.5 units behind (0,
        // 0.2, 0) along its own view direction, so it keeps facing that point.
        Vector3 position = rotation * new Vector3(0.0f, 0.0f, -distance) + new Vector3(0.0f, 0.2f, 0.0f);
        
        transform.rotation = rotation;
        transform.position = position;
    }

    /// <summary>
    /// Wraps a value beyond ±360 once, then clamps it to the pitch limits -20 to 80.
    /// </summary>
    static float LimitAngle(float angle, float min, float max)
    {
        if (angle < -360F)
            angle += 360F;
        if (angle > 360F)
            angle -= 360F;
        return Mathf.Clamp(angle, min, max);
    }
}
