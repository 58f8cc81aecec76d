using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using LitJson;
using UnityEngine;

/// <summary>
/// One product's asset bundles from the content server (RestHttp.serverURL()). The manifest, the json
/// name under that address, gives a version and the bundle files. Bundles are kept on the device under
/// persistentDataPath, and the manifest beside them once all of them are, so a later visit loads from
/// there.
/// </summary>
public class AssetBundleManager
{
    public enum JsonResuleType
    {
        Failed,
        Less,
        Same,
        Large
    }

    public enum ResuleType
    {
        Failed,
        Normal
    }

    readonly string jsonName;
    readonly List<AssetBundle> assetBundles = new List<AssetBundle>();
    JsonData serverJson;
    int loadId;

    public AssetBundleManager(string jsonName)
    {
        this.jsonName = jsonName;
    }

    public float DownloadProgress { get; private set; }

    public bool hasDownloaded { get; private set; }

    /// <summary>
    /// 1 once this manifest's bundles are kept on the device, else 0.
    /// </summary>
    public int haveCache
    {
        get { return File.Exists(CachePath(jsonName)) ? 1 : 0; }
    }

    static string CachePath(string fileName)
    {
        return Path.Combine(Application.persistentDataPath, "AssetBundles", fileName);
    }

    JsonData CachedJson
    {
        get { return haveCache == 0 ? null : JsonMapper.ToObject(File.ReadAllText(CachePath(jsonName))); }
    }

    /// <summary>
    /// Compares the version kept on the device with the server's: Less when it is older or there is
    /// none, Same, or Large when it is newer; Failed when the server can't be read.
    /// </summary>
    public void StartLoadJson(Action<JsonResuleType> onResult)
    {
        BTool.Instance.StartCoroutine(LoadJson(onResult));
    }

    IEnumerator LoadJson(Action<JsonResuleType> onResult)
    {
        var www = new WWW(RestHttp.serverURL() + jsonName);
        yield return www;
        serverJson = null;
        if (www.error != null)
        {
            onResult(JsonResuleType.Failed);
            yield break;
        }
        serverJson = JsonMapper.ToObject(www.text);
        var cached = CachedJson;
        int local = cached == null ? -1 : (int)cached["version"];
        int server = (int)serverJson["version"];
        onResult(local < server ? JsonResuleType.Less : local == server ? JsonResuleType.Same : JsonResuleType.Large);
    }

    /// <summary>
    /// Loads every bundle: the kept copy when it is of the server's version, or when the server could
    /// not be read; otherwise a download, which is kept. DownloadProgress goes from 0 to 1 over the
    /// bundles. Ends with Normal, or Failed on a download error; Cancel stops it.
    /// </summary>
    public void StartLoadAssetBundle(Action<ResuleType> onResult)
    {
        BTool.Instance.StartCoroutine(LoadAssetBundle(++loadId, onResult));
    }

    IEnumerator LoadAssetBundle(int id, Action<ResuleType> onResult)
    {
        UnloadAllAssetBundle();
        DownloadProgress = 0;
        var cached = CachedJson;
        var manifest = serverJson ?? cached;
        bool cacheIsCurrent = cached != null && (serverJson == null || (int)cached["version"] == (int)serverJson["version"]);
        var files = manifest["bundles"];
        for (int i = 0; i < files.Count; i++)
        {
            string file = (string)files[i];
            string path = CachePath(file);
            byte[] bytes;
            if (cacheIsCurrent && File.Exists(path))
            {
                bytes = File.ReadAllBytes(path);
            }
            else
            {
                var www = new WWW(RestHttp.serverURL() + file);
                yield return www;
                if (id != loadId)
                    yield break;
                if (www.error != null)
                {
                    onResult(ResuleType.Failed);
                    yield break;
                }
                bytes = www.bytes;
                Directory.CreateDirectory(Path.GetDirectoryName(path));
                File.WriteAllBytes(path, bytes);
            }
            assetBundles.Add(AssetBundle.LoadFromMemory(bytes));
            DownloadProgress = (i + 1f) / files.Count;
        }
        File.WriteAllText(CachePath(jsonName), manifest.ToJson());
        hasDownloaded = true;
        onResult(ResuleType.Normal);
    }

    public void Cancel()
    {
        loadId++;
    }

    public UnityEngine.Object GetFromAssetBundle(string assetName, Type type)
    {
        foreach (var assetBundle in assetBundles)
        {
            var asset = assetBundle.LoadAsset(assetName, type);
            if (asset != null)
                return asset;
        }
        return null;
    }

    public void UnloadAllAssetBundle()
    {
        foreach (var assetBundle in assetBundles)
            assetBundle.Unload(false);
        assetBundles.Clear();
        hasDownloaded = false;
    }
}
