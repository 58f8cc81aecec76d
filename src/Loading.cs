/*
 * Loads the scene named in Globe.loadName asynchronously and redraws its progress on a label and a
 * fill sprite every frame.
 */
using UnityEngine;
using System.Collections;

public class Loading : MonoBehaviour {
	//用來卡動畫的圖片
	public Texture jimu;
	public UITexture uiTex;
	private AsyncOperation async;
	private int progress;
	public UILabel uiLabel;
	public UISprite uiSprite;

	void Start(){
		if (Globe.loadName=="JiMuPlay"){
			uiTex.mainTexture=jimu;
		}
		StartCoroutine(loadScene());
	}

	IEnumerator loadScene(){
		async=Application.LoadLevelAsync(Globe.loadName);
		yield return async;	
	}

	void Update(){
		
		if (async!=null){
			// Progress runs from 0 to 1 and becomes a whole percent; for example, 0.456 gives 45.
			progress =(int)(async.progress*100);
			uiSprite.fillAmount=async.progress;
		}
		uiLabel.text="Loading "+progress+"%";
	}


}
