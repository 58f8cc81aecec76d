/*
 * Calls ShareSDKTool.Init only on the first Awake of any instance.
 */
using UnityEngine;

public class RunOnce : MonoBehaviour {

	//用来确保仅会进行一次sharesdk的初始化工作
	private static bool hasRun=false;
	void Awake(){
		//仅当不曾运行时运行
		if (!hasRun){
			//保证第一次当hasRun为false时运行自己的初始化函数
			ShareSDKTool.Init();
			hasRun=true;
		}
	}
}
