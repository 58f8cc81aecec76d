using UnityEngine;

/// <summary>
/// maxInt is the last assembly step and becomes stateIntMax. Start adds the "pointOfInterestBase"
/// object at the model's origin.
/// </summary>
public class SpellingModelControl : MonoBehaviour {
    public int maxInt;
	// Use this for initialization
	void Start () {
        Object obj = Globe.jimuAssetBundleManager.GetFromAssetBundle("pointOfInterestBase", typeof(GameObject));
        GameObject axes = Instantiate(obj) as GameObject;
        axes.transform.parent = this.gameObject.transform;
        axes.transform.localPosition = Vector3.zero;
        axes.transform.localScale = Vector3.one;


	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
