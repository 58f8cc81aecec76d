/*
 * Destroys its own GameObject myTime seconds after Start.
 */
using UnityEngine;

public class DeleteOneSelf : MonoBehaviour {
	public float myTime=0;
	void Start()
	{
		Destroy(gameObject,myTime);
	}
	void Update()
	{
		
	}
}
