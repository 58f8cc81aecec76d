// Stand-in for ShareSDK, the sharing service (a native plug-in with its servers), which is not rebuilt here:
// it prints what would be shared and answers the result handler.
using System;
using System.Collections;

namespace cn.sharesdk.unity3d
{
    public enum PlatformType { WeChatMoments = 23 }

    public enum ResponseState { Begin, Success, Fail, Cancel }

    public delegate void ShareResultEvent(ResponseState state, PlatformType type, Hashtable shareInfo, Hashtable error, bool end);

    public static class ShareSDK
    {
        public static void setCallbackObjectName(string objectName) { Console.WriteLine("ShareSDK callback object: " + objectName); }

        public static void open(string appKey) { Console.WriteLine("ShareSDK open: " + appKey); }

        public static void setPlatformConfig(PlatformType type, Hashtable configInfo) { Console.WriteLine("ShareSDK config: " + type); }

        public static void shareContent(PlatformType type, Hashtable content, ShareResultEvent resultHandler)
        {
            Console.WriteLine("ShareSDK share to " + type + ": " + content["title"] + " | " + content["content"] + " | " + content["url"] + " | image " + (content["image"] ?? "none"));
            resultHandler(ResponseState.Success, type, content, null, true);
        }
    }
}
