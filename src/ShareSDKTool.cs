/*
 * A static helper around ShareSDK. Init sets the callback object, two app keys and the WeChat
 * Moments config once, guarded by hasInit. Share sends a fixed text and link to WeChat Moments
 * through TryShareMessage, which builds the parameter table and hands the result callback to
 * ShareSDK.
 */
using UnityEngine;
using System;
using System.Collections;
using cn.sharesdk.unity3d;
using System.IO;

public class ShareSDKTool {
	//用来确保不会多次运行初始化
	private static bool hasInit;

	//截图的保存路径
	private static string photoPath;

	/// <summary>
	/// The private constructor means the class is used only through its static members.
	/// </summary>
	private ShareSDKTool(){}
	//静态方法，外部可以直接调用这个方法，执行一些初始化工作。
	//该方法需要在 start()方法之前就执行，可以由一个自动生成的预设来执行这些初始化工作
	public static void Init(){
		//第一次运行，进行初始化工作
		if (!hasInit){
			//设置shareSDK的 GameObject 
			ShareSDK.setCallbackObjectName("Camera");
			ShareSDK.open("SHARESDK_APP_KEY_1");
			//两个平台的APPKey
			ShareSDK.open("SHARESDK_APP_KEY_2"); 
			
			//初始化微信信息
			Hashtable wechatConfig = new Hashtable();
			wechatConfig.Add("app_id", "WECHAT_APP_ID");
			//设置微信分享平台
			ShareSDK.setPlatformConfig(PlatformType.WeChatMoments, wechatConfig);
			hasInit=true;
		}
	}
	
	//这个类中最核心的分享方法
	public static void Share(){
		//对于微信来讲，无论点击微信好友还是微信朋友，分享的信息一致
		string message = "灵动乐园！";
		message += "\n http://www.app-download.example/download/ar.html";

		TryShareMessage(PlatformType.WeChatMoments, message, ShareResultHandler);
		Debug.Log("####################@@@@@@@@@@@@@@@@");
	}
	
	private static void TryShareMessage(PlatformType type, string text, ShareResultEvent ShareResultHandler) {
		// The screenshot is looked up under persistentDataPath, and if the file is missing the
		// share holds only the content, title, link and type.
		string photoPath = Application.persistentDataPath+"/SceenshotImage.jpg";
		//创建分享的数据容器
		Hashtable shareParams = new Hashtable();
		//设置分享的 内容
		shareParams["content"] = text;
		//设置分享的 图片
		if (File.Exists(photoPath)){
			shareParams["image"] = photoPath;
		}
		//设置分享的 标题
		shareParams["title"] = "灵动乐园";
		//设置分享的 超链接
		shareParams["url"] = "http://www.app-download.example/download/ar.html";
		//设置分享的 类型
		shareParams["type"] = Convert.ToString(1);
		
		//发送分享消息
		ShareSDK.shareContent(type, shareParams, ShareResultHandler);
	}
	
	private static void ShareResultHandler (ResponseState state, PlatformType type,Hashtable shareInfo, Hashtable error, bool end){
	}
}
