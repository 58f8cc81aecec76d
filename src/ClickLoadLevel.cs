/*
 * Runs when the object is clicked: it checks the selected asset-bundle manager's resource data,
 * shows dialogs for missing network, failures or updates, loads the asset bundles and then loads
 * the level in levelName. Control goes from OnClick through StartLoadJson and LoadJsonResult, then
 * StartLoadAssetBundle and LoadAssetBundleResult, and ends in the LoadLevel coroutine.
 * Globe.assetBundleLoading works as a shared busy flag that blocks new clicks while a dialog or
 * download is pending.
 */
using UnityEngine;
using System.Collections;
public class ClickLoadLevel : MonoBehaviour {
	public string levelName;
	public AudioSource audio;
	private AssetBundleManager currAssetBundleManager;
	void OnClick(){
		if(string.IsNullOrEmpty(levelName))
			return;
		// The sound plays even when the busy check on the next line then ignores the click.
		if(audio!=null)audio.Play();
		if(Globe.assetBundleLoading)return;
		// Any loadName other than "JiMuPlay" selects the cheshen manager.
		if(Globe.loadName=="JiMuPlay"){currAssetBundleManager=Globe.jimuAssetBundleManager;}else{currAssetBundleManager=Globe.cheshenAssetBundleManager;}

			// With no cache and no network nothing can be loaded, so only an alert is shown; the
			// busy flag stays set until that alert closes.
			if(currAssetBundleManager.haveCache==0 && !BTool.IsNetWorkOK){			
				Globe.assetBundleLoading=true;
				DialogAlert.Show(DialogParent(),"需要加载资源，请检查网络连接!",()=>{OnDialogAlertClose();});
			}else{
				currAssetBundleManager.StartLoadJson(LoadJsonResult);
			}
	}

	void LoadJsonResult(AssetBundleManager.JsonResuleType jsonResuleType){
		Debug.Log(jsonResuleType);
		switch(jsonResuleType){
		case AssetBundleManager.JsonResuleType.Failed:
			// A failed check with cached data falls back to loading the bundles anyway.
			if(currAssetBundleManager.haveCache==0){
				Globe.assetBundleLoading=true;
				DialogAlert.Show(DialogParent(),"加载失败，请检查网络连接!",()=>{OnDialogAlertClose();});
			}else{
				currAssetBundleManager.StartLoadAssetBundle(LoadAssetBundleResult);
			}
			break;
		// Less asks the user first: yes starts the download with a progress dialog, and no just
		// clears the busy flag.
		case AssetBundleManager.JsonResuleType.Less:
				Globe.assetBundleLoading=true;
				DialogConfirm.Show(DialogParent(),"需要更新资源数据，是否更新?",
				                   ()=>{OnDialogConfirmYes();},
				                   ()=>{OnDialogAlertClose();}
				);
			break;
		case AssetBundleManager.JsonResuleType.Same:
			currAssetBundleManager.StartLoadAssetBundle(LoadAssetBundleResult);
			break;
		case AssetBundleManager.JsonResuleType.Large:
			currAssetBundleManager.StartLoadAssetBundle(LoadAssetBundleResult);
			break;
		}
	}

	void LoadAssetBundleResult(AssetBundleManager.ResuleType resuleType){
		// Closes any open progress dialog before showing the failure alert.
		if(resuleType==AssetBundleManager.ResuleType.Failed){
			if(DialogLoadAssetBundle.instance){
				DialogLoadAssetBundle.instance.Close();
			}
			Globe.assetBundleLoading=true;
			DialogAlert.Show(DialogParent(),"资源更新失败,请检查网络连接!",()=>{OnDialogAlertClose();});
		}else if(resuleType==AssetBundleManager.ResuleType.Normal){
			StartLoadLevel();
		}
	}

	void OnDialogConfirmYes(){
		Globe.assetBundleLoading=true;
		currAssetBundleManager.StartLoadAssetBundle(LoadAssetBundleResult);
		DialogLoadAssetBundle.Show(DialogParent(),currAssetBundleManager);
	}

	void OnDialogAlertClose(){
		// The busy flag stays set for 0.2 seconds after the dialog closes.
		Invoke("OnDialogAlertCloseDelay",0.2f);
	}

	void OnDialogAlertCloseDelay(){
		Globe.assetBundleLoading=false;
	}

	/// <summary>
	/// Dialogs are parented to the first Canvas found, or to a new 1920x1080 canvas if none exists.
	/// </summary>
	Transform DialogParent(){
		Canvas canvas=FindObjectOfType<Canvas>();
		if(!canvas){
			canvas=BTool.CreateCanvas(1920,1080);
		}
		return canvas.transform;
	}

	void StartLoadLevel(){
		StartCoroutine(LoadLevel());
	}

	IEnumerator LoadLevel(){
		// After a 0.5 second wait it clears the busy flag, marks the current target as checked,
		// and loads the level.
		yield return new WaitForSeconds(0.5f);
		Globe.assetBundleLoading=false;
		if(Globe.loadName=="JiMuPlay"){
			Globe.hasCheckLoadAssetsJimu=true;
		}else{
			Globe.hasCheckLoadAssetsCheshen=true;
		}
		Application.LoadLevel(levelName);		
	}
}
