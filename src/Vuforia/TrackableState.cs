/*
 * Links one Vuforia target's found and lost events to the shared model display. On found, while
 * scanning is on, it asks the ShowLastDisappear on the object named myCamera to create either its
 * configured model or, when TheCreatModel is "suiji", a random one numbered 1 to 36. It then
 * stores the name in Globe.spellingModelName and hides the hint. On lost, it resets its own
 * transform and reports the loss. Awake subscribes to the events, so a
 * DefaultTrackableEventHandler must be on the same object.
 */
using UnityEngine;

namespace Vuforia{
	public class TrackableState : MonoBehaviour {
		public string FilePath;
		public string TheCreatModel;
		private GameObject cloneObject;
        private GameObject cameraParent;

        void Awake()
        {
            gameObject.GetComponent<DefaultTrackableEventHandler>().TrackingFound += IdentifyObject;
            gameObject.GetComponent<DefaultTrackableEventHandler>().TrackingLost += DisIdentifyObject;
        }

        void IdentifyObject()
        {
            if(Globe.scanJiMu)
            {
             	
             	if(TheCreatModel == "suiji")
             	{
             		//生成1-36的随机数
             		string pName;
             		// Range's int maximum is exclusive, so j runs from 1 to 36, and this pick does
             		// not consult the random button's picked flags; for example, 7 gives "1907".
             		int j =  UnityEngine.Random.Range(1, 37);
             		if (j < 10)
             		{
             			pName = "190" + j.ToString();       //编号为1到9时 补零  
             		}
             		else
             		{
             			pName = "19" + j.ToString();
             		}

                    CreatNodelSound.playSound = true;
             		// cameraParent is only set here, so DisIdentifyObject reports a loss only
             		// after this target has created a model at least once.
             		cameraParent = GameObject.Find ("myCamera");
             		cameraParent.GetComponent<ShowLastDisappear>().CreatModel(FilePath, pName);//需要创建的模型名字
             		Globe.spellingModelName = pName;
             		
             		GameObject label = GameObject.Find("LabelHint");
             		if(label!=null)
             		{
             			label.SetActive(false);
             		}     		
             		
             	}else 
             	{

                    CreatNodelSound.playSound = true;
             		cameraParent = GameObject.Find ("myCamera");
             		cameraParent.GetComponent<ShowLastDisappear>().CreatModel(FilePath, TheCreatModel);//需要创建的模型名字
             		Globe.spellingModelName = TheCreatModel;
             		
             		GameObject label = GameObject.Find("LabelHint");
             		if(label!=null)
             		{
             			label.SetActive(false);
             		}
             	}
            }

            // This runs even when scanning is off, so the spelling sprites are re-enabled on every
            // detection.
            GameObject uiRoot = GameObject.Find("UI Root");
            if(uiRoot!=null)
            {
                uiRoot.SendMessage("EnableSpellingButton",SendMessageOptions.DontRequireReceiver);
            }
        }
        void DisIdentifyObject()
        {
            // Resets this object's local transform when tracking is lost.
            gameObject.transform.localEulerAngles = Vector3.zero;
            gameObject.transform.localPosition = Vector3.zero;
            gameObject.transform.localScale = Vector3.one;
            if(cameraParent!=null)
            {
                cameraParent.GetComponent<ShowLastDisappear>().anyOneTargetDisIdentify(TheCreatModel);
            }
        }
	}
}
