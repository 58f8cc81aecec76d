using UnityEngine;
using Xunit;

public class MainMenuTests : GameTest
{
    [Fact]
    public void OpeningTheFrontCardDownloadsOnceThenLoadsFromTheCache()
    {
        Run("click CardButtonOne");
        Assert.Equal("需要更新资源数据，是否更新?", TextOf("Message"));
        Run("click BtnYes");
        var manager = Globe.cheshenAssetBundleManager;
        Assert.True(manager.DownloadProgress > 0 && manager.DownloadProgress < 1);
        Frames(16);
        Assert.Equal("100", TextOf("Progress"));
        Frames(20);
        Assert.Equal("Cheshen", Engine.sceneName);
        Assert.True(manager.hasDownloaded);

        Run("click BtnBack", "frames 1", "click CardButtonOne", "frames 20");
        Assert.Contains("Same", Output);
        Assert.Equal("Cheshen", Engine.sceneName);
        AssertNoExceptions();
    }
}
