/*
 * Holds static state shared across scenes: loading and scan flags, the shown card index,
 * update-check flags, and two asset bundle managers created lazily, one per JSON configuration
 * name.
 */
using UnityEngine;
using UnityEngine.UI;
using LitJson;

public class Globe : MonoBehaviour
{
    public static string loadName;
    public static string spellingModelName;
    public static bool scanJiMu;
    public static bool assetBundleLoading;
    public static int theShowCard = 0; //当前显示的卡片
    public static bool hasCheckLoadAssetsJimu;  // 是否已经检测过更新机械部件
    public static bool hasCheckLoadAssetsCheshen; //是否已经检测过更新拼装车身

    private static AssetBundleManager jimuAssetBundle;
    private static AssetBundleManager cheshenAssetBundle;

    public static AssetBundleManager jimuAssetBundleManager
    {
        // Created on first access with the JiMu configuration and reused by every later access.
        get { return jimuAssetBundle ?? (jimuAssetBundle = new AssetBundleManager("JiMu.json")); }
    }

    public static AssetBundleManager cheshenAssetBundleManager
    {
        get { return cheshenAssetBundle ?? (cheshenAssetBundle = new AssetBundleManager("CheShen.json")); }
    }

}
