/*
 * Takes a screenshot without the UI: a click hides the UI camera and disables three colliders, and
 * ScreenShot.StartTakePhoto receives two callbacks that bring them back.
 */
using UnityEngine;

// 拍照界面的按钮
public class photo : MonoBehaviour {
    // 拍照的相机
    public GameObject uiCamera;
    // 不拍照的控件

    public BoxCollider boxco1;

    public BoxCollider boxco2;

    public BoxCollider boxco3;
  
    // 点击拍照按钮的功能
    void OnClick() 
    {
        //首先将界面的相机关闭
        uiCamera.SetActive(false);

        boxco1.enabled = false;
        boxco2.enabled = false;
        boxco3.enabled = false;
        // SetCameraButton restores both the camera and the colliders, while SetCameraDepth
        // restores only the camera.
        ScreenShot.StartTakePhoto(false, SetCameraDepth, SetCameraButton);
    }
 
    // 将界面相机启动
    void SetCameraDepth()
    {
		
        uiCamera.SetActive(true);

    }

    void SetCameraButton()
    {
        uiCamera.SetActive(true);

        boxco1.enabled = true;
        boxco2.enabled = true;
        boxco3.enabled = true;
  
    }
}
