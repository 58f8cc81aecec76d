/*
 * Drives the main menu through scripted commands (clicks, swipes, frame steps, scene loads) from
 * the GameTest base, then checks labels, scene names, the static Globe state and the captured log
 * output. The tests cover a product's bundle download and later cache hit, swiping between the two
 * products, the shop and info links, recovery from a failed connection, one-time ShareSDK setup,
 * the Loading scene's progress and the comparison of cached manifest versions. A network failure
 * is produced by pointing http_proxy at the port returned by FreePort.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using R = AssetBundleManager.JsonResuleType;

public class MainMenuTests : GameTest
{
    [Fact]
    public void OpeningTheFrontCardDownloadsOnceThenLoadsFromTheCache()
    {
        Run("click CardButtonOne");
        Assert.Equal("需要更新资源数据，是否更新?", TextOf("Message"));
        Run("click BtnYes");
        var manager = Globe.cheshenAssetBundleManager;
        // A value strictly between 0 and 1 right after BtnYes shows that the download has started
        // but has not yet finished.
        Assert.True(manager.DownloadProgress > 0 && manager.DownloadProgress < 1);
        Frames(16);
        Assert.Equal("100", TextOf("Progress"));
        Frames(20);
        Assert.Equal("Cheshen", Engine.sceneName);
        Assert.True(manager.hasDownloaded);

        // The second open asks for no confirmation, and the logged "Same" shows that the cached
        // manifest matched, so the scene loads straight from the cache.
        Run("click BtnBack", "frames 1", "click CardButtonOne", "frames 20");
        Assert.Contains("Same", Output);
        Assert.Equal("Cheshen", Engine.sceneName);
        AssertNoExceptions();
    }

    /// <summary>
    /// Returns the trimmed output lines that start with the prefix, in logged order, so a test can
    /// count log entries or compare them as a list.
    /// </summary>
    string[] Lines(string prefix)
    {
        return Output.Split('\n').Select(l => l.Trim()).Where(l => l.StartsWith(prefix)).ToArray();
    }

    /// <summary>
    /// Checks every product-dependent part of the menu together; only CardButtonOne routes through
    /// Loading, and CardButtonTwo's level name stays empty.
    /// </summary>
    static void AssertProduct(string title, string shopIcon, string infoIcon, string texture, string loadName)
    {
        var menu = Find<MainMenuUIControl>("MainMenu");
        Assert.Equal(title, menu.uilabelTitle.text);
        Assert.Equal(shopIcon, menu.ButtonShop.GetComponentInChildren<UISprite>().spriteName);
        Assert.Equal(infoIcon, menu.ButtonInfo.GetComponentInChildren<UISprite>().spriteName);
        Assert.Equal(texture, menu.CardButtonOne.GetComponent<UITexture>().mainTexture.name);
        Assert.Equal("Loading", menu.CardButtonOne.GetComponent<ClickLoadLevel>().levelName);
        Assert.Equal("", menu.CardButtonTwo.GetComponent<ClickLoadLevel>().levelName);
        Assert.Equal(loadName, Globe.loadName);
    }

    [Fact]
    public void SwipingChangesTheProductAndTheMenuKeepsIt()
    {
        AssertProduct("魔幻车神", "1", "2", "ChenShen", "Cheshen");
        // A 20-unit swipe must leave the product unchanged, while a 200-unit swipe switches it.
        Run("swipe 20", "frames 10");
        AssertProduct("魔幻车神", "1", "2", "ChenShen", "Cheshen");
        Run("swipe -200", "frames 10");
        AssertProduct("奇积乐园", "icon1", "icon2", "JiMu", "JiMuPlay");
        // After MainMenu is reloaded, the selection is still there, so it is kept outside the
        // scene.
        Run("scene MainMenu");
        AssertProduct("奇积乐园", "icon1", "icon2", "JiMu", "JiMuPlay");
        Run("swipe 200", "frames 10");
        AssertProduct("魔幻车神", "1", "2", "ChenShen", "Cheshen");
        Run("scene MainMenu");
        AssertProduct("魔幻车神", "1", "2", "ChenShen", "Cheshen");
        // Swiping 200 from the first product switches again, so either direction moves between the
        // two products.
        Run("swipe 200", "frames 10");
        AssertProduct("奇积乐园", "icon1", "icon2", "JiMu", "JiMuPlay");
        Run("swipe -200", "frames 10");
        AssertProduct("魔幻车神", "1", "2", "ChenShen", "Cheshen");
        AssertNoExceptions();
    }

    [Fact]
    public void ShopAndInfoOpenTheCurrentProductsPagesButNotWhileLoading()
    {
        Run("click ButtonShop", "click ButtonInfo", "swipe -200", "frames 10", "click ButtonShop", "click ButtonInfo");
        // Once CardButtonTwo has raised its confirmation (BtnYes shown), shop and info clicks are
        // ignored, so only the four earlier URLs are logged.
        Run("click CardButtonTwo", "click ButtonShop", "click ButtonInfo");
        Assert.True(IsShown("BtnYes"));
        Assert.Equal(new[]
        {
            "OpenURL: https://shop.store.example/", "OpenURL: http://www.product-info.example/h5/mhcs/",
            "OpenURL: https://shop.store.example/", "OpenURL: http://www.product-info.example/h5/qjly/",
        }, Lines("OpenURL"));
        AssertNoExceptions();
    }

    [Fact]
    public void WithTheServerDownAnAlertShowsAndCancellingADownloadFreesTheMenu()
    {
        // The original proxy is kept so that it can be restored before the second half of the
        // test.
        var proxy = Environment.GetEnvironmentVariable("http_proxy");
        Environment.SetEnvironmentVariable("http_proxy", "http://127.0.0.1:" + FreePort());
        Run("click CardButtonOne", "frames 2");
        Assert.Equal("加载失败，请检查网络连接!", TextOf("Message"));
        Assert.True(Globe.assetBundleLoading);
        // Dismissing the failure alert clears the loading flag within seven frames.
        Run("click BtnOk", "frames 7");
        Assert.False(Globe.assetBundleLoading);

        Environment.SetEnvironmentVariable("http_proxy", proxy);
        // Cancelling hides BtnCancel at once, but the loading flag only clears a few frames later;
        // the menu stays, nothing is marked downloaded, and swiping still works.
        Run("click CardButtonOne", "click BtnYes", "click BtnCancel");
        Assert.False(IsShown("BtnCancel"));
        Assert.True(Globe.assetBundleLoading);
        Frames(7);
        Assert.False(Globe.assetBundleLoading);
        Frames(40);
        Assert.Equal("MainMenu", Engine.sceneName);
        Assert.False(Globe.cheshenAssetBundleManager.hasDownloaded);
        Run("swipe 200", "frames 10");
        Assert.Equal("JiMuPlay", Globe.loadName);
        AssertNoExceptions();
    }

    [Fact]
    public void ShareSdkIsSetUpOnceHoweverOftenTheMenuLoads()
    {
        // Resetting both statics makes the first load set up ShareSDK again, so three loads must
        // add exactly one open line.
        SetStatic(typeof(RunOnce), "hasRun", false);
        SetStatic(typeof(ShareSDKTool), "hasInit", false);
        int before = Lines("ShareSDK open: SHARESDK_APP_KEY_1").Length;
        Run("scene MainMenu", "scene MainMenu", "scene MainMenu");
        Assert.Equal(before + 1, Lines("ShareSDK open: SHARESDK_APP_KEY_1").Length);
        AssertNoExceptions();
    }

    [Fact]
    public void LoadingShowsItsProgressThenOpensTheChosenProduct()
    {
        Run("swipe -200", "frames 10", "click CardButtonTwo", "click BtnYes");
        var seen = new List<string>();
        string splash = null;
        // Steps at most 60 frames until JiMuPlay opens, sampling the label and splash only while
        // the scene is Loading.
        for (int i = 0; i < 60 && Engine.sceneName != "JiMuPlay"; i++)
        {
            Frames(1);
            if (Engine.sceneName != "Loading") continue;
            seen.Add(Find<UILabel>("LabelProgress").text);
            splash = Find<UITexture>("Splash").mainTexture?.name;
        }
        Assert.Equal("jimu", splash);
        // After empty and repeated labels are dropped, the progress must read 0, 25 and 50
        // percent, in that order, before the switch.
        Assert.Equal(new[] { "Loading 0%", "Loading 25%", "Loading 50%" }, seen.Where(t => t != "").Distinct());
        Assert.Equal("JiMuPlay", Engine.sceneName);
        Assert.True(Globe.jimuAssetBundleManager.hasDownloaded);
        AssertNoExceptions();
    }

    [Fact]
    public void TheCachedManifestVersionDecidesTheUpdate()
    {
        var manager = Globe.cheshenAssetBundleManager;
        var results = new List<R>();
        var file = Path.Combine(dataPath, "AssetBundles", "CheShen.json");
        Directory.CreateDirectory(Path.GetDirectoryName(file));
        foreach (var version in new[] { -1, 0, 1, 2 }) // -1: nothing cached; the server has 1
        {
            if (version >= 0) File.WriteAllText(file, "{\"version\": " + version + ", \"bundles\": []}");
            manager.StartLoadJson(results.Add);
            Frames(2);
        }
        Environment.SetEnvironmentVariable("http_proxy", "http://127.0.0.1:" + FreePort());
        manager.StartLoadJson(results.Add);
        Frames(2);
        // No file or version 0 gives Less against the server's 1, version 1 gives Same, version 2
        // gives Large, and the unreachable server gives Failed.
        Assert.Equal(new[] { R.Less, R.Less, R.Same, R.Large, R.Failed }, results);
        AssertNoExceptions();
    }
}
