/*
 * Owns the one model shown over scanned targets and orbits the attached AR camera around it.
 * CreatModel, called when tracking is found or by the random button, destroys the previous model
 * and instantiates the named asset under the worldPoint object found in Start. cachaName lists the
 * names that created a model, and anyOneTargetDisIdentify removes one when tracking is lost and
 * updates modelNameInt from what remains. RestSence and RestShow hide and re-show the model while
 * the spelling screen is open, and DeleteModel removes it and restarts the Vuforia object tracker.
 * Touch orbit handling matches RotateAndScaleCamera, with a closer zoom limit of 0.5.
 */
using UnityEngine;
using System.Collections.Generic;
using Vuforia;

public class ShowLastDisappear : MonoBehaviour {

    private Transform worldPoint;
    public float routateSpeed;
    private float distance = 1;

    private float xSpeed = 100.0f;
    private float ySpeed = 50.0f;

    private float yMinLimit = -20f;
    private float yMaxLimit = 80f;

    private float x = 235f;
    private float y = 40f;

    private Vector2 oldPosition1;
    private Vector2 oldPosition2;

    /// <summary>
    /// Every CreatModelRepeat adds a name here, duplicates included, and List.Remove drops one
    /// occurrence per tracking loss.
    /// </summary>
    private List<string> cachaName = new List<string>();
    /// <summary>
    /// -1 means no current name; otherwise it holds the number of the latest name, or of the first
    /// remaining one.
    /// </summary>
    private int  modelNameInt = -1;
    private GameObject lastModel;

    private bool anyOneTargetIdentify = false;
    
    public void CreatModel(string FilePath,string TheCreatModel)
    {
        if(modelNameInt == -1)
        {
            CreatModelRepeat(FilePath, TheCreatModel);
        }
        else
        {
        	CheckQiJiBian(int.Parse(TheCreatModel), modelNameInt);
        	
            CreatModelRepeat(FilePath, TheCreatModel);          		
        }
    }

    private void CreatModelRepeat(string FilePath, string TheCreatModel)
    {
        // Names must be numeric, like "1905", or int.Parse throws a FormatException.
        modelNameInt = int.Parse(TheCreatModel);
        cachaName.Add(TheCreatModel);
        if(lastModel != null)
        {
            Destroy(lastModel);
        }
        // Each new model resets the orbit to its default pose.
        distance = 1;
        x = 235f;
        y = 40f;
		Object obj = Globe.jimuAssetBundleManager.GetFromAssetBundle(TheCreatModel, typeof(GameObject));

        // Because the result is cast with as, an asset that isn't a GameObject leaves lastModel
        // null and the placement below is skipped.
        lastModel = Instantiate(obj) as GameObject;
		
        if (lastModel != null)
        {
            // Resetting the local position, rotation and scale after parenting puts the model
            // right on worldPoint at the prefab's own size.
            lastModel.transform.parent = worldPoint;
            lastModel.transform.localPosition = Vector3.zero;
            lastModel.transform.localEulerAngles = Vector3.zero;
            lastModel.transform.localScale = Vector3.one;
        }     
    }
    
    /// <summary>
    /// Joins the two numbers' digits and parses the result; for example, 1905 and 1912 give
    /// 19051912.
    /// </summary>
    private int CheckQiJiBian(int i,int j)
    {
        string pos = i.ToString() + j.ToString();
        return int.Parse(pos);
    }

	public void DeleteModel()
	{
        if (lastModel != null)
        {
            Destroy(lastModel);
        }
        distance = 1;
        x = 235f;
        y = 40f;	

        // Restarting tracking after the model is removed lets a target that is still in view be
        // detected again.
        ObjectTracker tracker = TrackerManager.Instance.GetTracker<ObjectTracker>();
        tracker.Stop();
        tracker.Start();
	}

    public void anyOneTargetDisIdentify(string TheCreatModel)
    {
        // Only the first occurrence is removed. When names remain, modelNameInt falls back to the
        // oldest one, and the current model is re-placed on worldPoint rather than replaced by
        // that name's model.
        cachaName.Remove(TheCreatModel);
        if(cachaName.Count > 0)
        {
            modelNameInt = int.Parse(cachaName[0]);
            if (lastModel != null)
            {
                lastModel.transform.parent = worldPoint;
                lastModel.transform.localPosition = Vector3.zero;
                lastModel.transform.localEulerAngles = Vector3.zero;
                lastModel.transform.localScale = Vector3.one;
            }
        }
        else
        {
            // Setting -1 makes the next CreatModel take its first branch.
            modelNameInt = -1;
        }
    }
    public void RestSence()
    {
        // The model is hidden rather than destroyed so RestShow can restore the same instance; the
        // true argument also reaches inactive children.
        if (lastModel != null)
        {
            Renderer[] tempLast = lastModel.GetComponentsInChildren<Renderer>(true);
            Collider[] tempCollider = lastModel.GetComponentsInChildren<Collider>(true);

            foreach (Renderer r in tempLast)
            {
                r.enabled = false;
            }

            foreach (Collider c in tempCollider)
            {
                c.enabled = false;
            }
        }

        distance = 1;
        x = 235f;
        y = 40f;
    }

    public void RestShow()
    {
        if (lastModel != null)
        {
            Renderer[] tempLast = lastModel.GetComponentsInChildren<Renderer>(true);
            Collider[] tempCollider = lastModel.GetComponentsInChildren<Collider>(true);

            foreach (Renderer r in tempLast)
            {
                r.enabled = true;
            }

            foreach (Collider c in tempCollider)
            {
                c.enabled = true;
            }
        }
    }

    void Start()
    {

        //添加对焦代码
        CameraDevice.Instance.SetFocusMode(CameraDevice.FocusMode.FOCUS_MODE_CONTINUOUSAUTO);

        // An object named worldPoint must exist when Start runs, because CreatModelRepeat parents
        // every model to it.
        worldPoint = GameObject.Find("worldPoint").transform;
    }

	void Update () {

        if(Input.touchCount == 1)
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
                if (isEnlarge(oldPosition1,oldPosition2,tempPosition1,tempPosition2))
                {
                    // The zoom limits here are 0.5 to 2, closer than the spelling camera's 1 to 2.
                    if (distance > 0.5f)
                    {
                        distance -= 0.02f;
                    }
                }
                else
                {
                    if (distance < 2)
                    {
                        distance += 0.02f;
                    }
                }
                oldPosition1 = tempPosition1;
                oldPosition2 = tempPosition2;
            }
        }
    }

    bool isEnlarge(Vector2 oP1,Vector2 oP2,Vector2 nP1,Vector2 nP2)
    {
        float length1 = Mathf.Sqrt((oP1.x - oP2.x) * (oP1.x - oP2.x) + (oP1.y - oP2.y) * (oP1.y - oP2.y));
        float length2 = Mathf.Sqrt((nP1.x - nP2.x) * (nP1.x - nP2.x) + (nP1.y - nP2.y) * (nP1.y - nP2.y));
        if(length1 < length2)
        {
            return true;
        }
        return false;    
    }

    void LateUpdate()
    {
        // The default pose of x 235, y 40 and distance 1 is restored by CreatModelRepeat,
        // DeleteModel and RestSence.
        y = LimitAngle(y, yMinLimit, yMaxLimit);

        Quaternion rotation = Quaternion.Euler(y, x, 0);
        Vector3 position = rotation * new Vector3(0.0f, 0.0f, -distance) + new Vector3(0.0f, 0.2f, 0.0f);

        transform.rotation = rotation;
        transform.position = position;
    }

    static float LimitAngle(float angle, float min, float max)
    {
        if (angle < -360F)
            angle += 360F;
        if (angle > 360F)
            angle -= 360F;
        return Mathf.Clamp(angle, min, max);
    }
}
