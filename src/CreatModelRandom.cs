/*
 * On click it builds a random model name, asks ShowLastDisappear on "myCamera" to create that
 * model, stores the name, flags a sound and hides "LabelHint".
 */
using UnityEngine;

public class CreatModelRandom : MonoBehaviour {
	public string FilePath;
	private GameObject cameraParent;
	void Start () {
	}
    void OnClick()
    {
		string end;
		// The integer Range excludes 37, so i is 1 to 36; 5 gives "1905" and 23 gives "1923".
		int i=Random.Range(1,37);
		if(i<10)
		{
			end="190"+i;
		}else
		{
			end="19"+i;
		}
		CreatNodelSound.playSound=true;
		cameraParent = GameObject.Find("myCamera");
		cameraParent.GetComponent<ShowLastDisappear>().CreatModel(FilePath,end);
		Globe.spellingModelName=end;
		GameObject labelHint=GameObject.Find ("LabelHint");
		if(labelHint!=null){
			labelHint.SetActive(false);
		}
    }
}
