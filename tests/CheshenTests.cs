/*
 * Checks the car-battle scene by driving Vuforia found and lost events, clicks, taps, drags and
 * key presses through GameTest's commands, then reading buttons, labels and the objects the scene
 * creates. Several tests seed UnityEngine.Random so that the enemy and model picks repeat.
 * ToTerrain brings a game to the point where both cars stand on the terrain, and Until waits frame
 * by frame for a fight or panel to reach a state.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class CheshenTests : GameTest
{
    const string ScanHint = "扫描汽车头部,点击屏幕对焦";
    static CheshenMain Main { get { return CheshenMain.instance; } }
    static CarButton L { get { return Main.carButtonL; } }
    static CarButton R { get { return Main.carButtonR; } }

    static string Named(string side, CarButton button)
    {
        // The label a car button shows: the side prefix in cyan, then the car's name in green.
        return "<color=#00ffff>" + side + "</color><color=#00ff00>" + button.car.carInfo.carName + "</color>";
    }

    /// <summary>Car and card scanned, the activation panel closed, then just past the licence check.</summary>
    void ToTerrain()
    {
        OpenProduct();
        // Scanning the card opens the activation panel, which BtnClose dismisses; Call then
        // reaches the non-public start method by reflection.
        Run("found WeiJia", "frames 60", "found CardWeiJia", "frames 2", "click BtnClose");
        Call(Main, "StartCreateCarsOnTerrain");
    }

    void Until(Func<bool> done)
    {
        // Gives up after 1500 frames and then fails the assert, so a fight that never ends fails
        // instead of hanging.
        for (int i = 0; i < 1500 && !done(); i++) Frames(1);
        Assert.True(done());
    }

    [Fact]
    public void ACarFoundGoesOnTheLeftButtonWithARandomEnemyOnTheRight()
    {
        UnityEngine.Random.InitState(6);
        OpenProduct();
        Run("found WeiJia", "frames 60");
        Assert.True(L.nameText.enabled && R.nameText.enabled);
        Assert.Equal("<color=#00ffff>我方车：</color><color=#00ff00>威甲车神</color>", L.nameText.text);
        Assert.Equal(Named("敌方车(随机)：", R), R.nameText.text);
        Assert.Equal("扫描一张卡片", TextOf("LabelRemind"));
        var enemies = new HashSet<CarInfo>();
        // Each reset and rescan keeps the scanned car on the left and picks the enemy again; with
        // seed 6, six rounds give more than one distinct enemy.
        for (int i = 0; i < 6; i++)
        {
            Run("click BtnReset", "lost WeiJia", "found WeiJia");
            Assert.Equal(CarInfo.CarName.威甲车神, L.car.carInfo.carName);
            enemies.Add(R.car.carInfo);
        }
        Assert.True(enemies.Count > 1);
        AssertNoExceptions();
    }

    [Fact]
    public void HelpShowsARandomCarWithoutAScan()
    {
        UnityEngine.Random.InitState(7);
        OpenProduct();
        var cars = new HashSet<CarInfo>();
        for (int i = 0; i < 6; i++)
        {
            // Help needs no scan; with seed 7, six clicks put more than one distinct car on the
            // left button.
            Run("click BtnHelp");
            cars.Add(L.car.carInfo);
        }
        Frames(60);
        Assert.True(cars.Count > 1);
        Assert.Equal(Named("我方车：", L), L.nameText.text);
        Assert.Equal(Named("敌方车(随机)：", R), R.nameText.text);
        Assert.Equal("扫描一张卡片", TextOf("LabelRemind"));
        AssertNoExceptions();
    }

    [Fact]
    public void ACardBeforeACarShowsItsCarAndAfterACarAsksForActivation()
    {
        OpenProduct();
        // Before any car is found, a card shows its own car, a second card replaces it, and losing
        // the card removes it.
        Run("found CardAnYe", "frames 2");
        Assert.True(IsShown("AnYe_Car(Clone)"));
        Assert.Null(L.car);
        Run("found CardNiePan", "frames 2");
        Assert.False(IsShown("AnYe_Car(Clone)"));
        Assert.True(IsShown("NiePan_Car(Clone)"));
        Run("lost CardNiePan");
        Assert.False(IsShown("NiePan_Car(Clone)"));

        // Once a car is found, a card opens the activation panel instead, and no car, enemy card
        // or fight button appears.
        Run("found WeiJia", "frames 60", "found CardWeiJia", "frames 2");
        Assert.True(IsShown("PanelScanActivation(Clone)"));
        Assert.Null(Main.carL);
        Assert.Null(Main.carR);
        Assert.False(IsShown("WeiJia_Car(Clone)(Clone)"));
        Assert.False(IsShown("EnemyCard"));
        Assert.False(IsShown("BtnStartFight"));
        AssertNoExceptions();
    }

    [Fact]
    public void TheButtonStartsAFightInTurnsUntilOneExplodesAndTheResultShows()
    {
        UnityEngine.Random.InitState(3);
        ToTerrain();
        Assert.True(Main.carL && Main.carR);
        Assert.True(L.slider.gameObject.activeInHierarchy && R.slider.gameObject.activeInHierarchy);
        Assert.Equal(1f, L.slider.value);
        Assert.Equal(R.car.cardInfo.cardTextureName, Find<EnemyCard>("EnemyCard").quadRenderer.material.mainTexture.name);
        Assert.True(IsShown("BtnStartFight"));
        // The two cars need different hpMax values so that a single winner follows.
        Assert.NotEqual(L.hpMax, R.hpMax);

        Run("click BtnStartFight");
        string hits = "";
        // For each frame, "L" or "R" records the side that lost exactly 5 HP since the last frame,
        // and "?" records any other change.
        int hl = L.HP, hr = R.HP;
        Until(() =>
        {
            hits += (L.HP == hl ? "" : L.HP == hl - 5 ? "L" : "?") + (R.HP == hr ? "" : R.HP == hr - 5 ? "R" : "?");
            hl = L.HP;
            hr = R.HP;
            return hl == 0 || hr == 0;
        });
        // The hits must alternate starting with R, as in "RLRL", so the left robot strikes first
        // and the sides take turns; if both sides changed in one frame, the string would break the
        // pattern.
        Assert.Equal(string.Concat(hits.Select((c, i) => i % 2 == 0 ? 'R' : 'L')), hits);
        bool leftWins = L.hpMax > R.hpMax;
        // The car with the larger hpMax wins, so the other car's HP reaches 0 and its robot is
        // deactivated.
        Assert.Equal(leftWins, hr == 0);
        Robot loser = leftWins ? Main.robotR : Main.robotL, winner = leftWins ? Main.robotL : Main.robotR;
        Assert.False(loser.gameObject.activeSelf);
        Assert.True(winner.gameObject.activeSelf);
        Assert.True(IsShown("robotExplosion(Clone)"));

        Run("frames 90");
        // The result sprites are named "win" or "lose", and each score sprite is named after that
        // side's hpMax.
        Assert.Equal(leftWins ? "win" : "lose", Find<Image>("TextResult").sprite.name);
        Assert.Equal(L.hpMax.ToString(), Find<Image>("TextPointL").sprite.name);
        Assert.Equal(R.hpMax.ToString(), Find<Image>("TextPointR").sprite.name);
        Assert.True(IsShown("BtnReplay") && IsShown("BtnShare"));
        AssertNoExceptions();
    }

    [Fact]
    public void ALongSwipeStartsTheFightOnceTheButtonHasShownASecond()
    {
        ToTerrain();
        // Right after the cars appear, a 600-pixel drag does not start the fight; 30 frames later,
        // a 200-pixel drag still doesn't, but a 600-pixel drag then does, and the robots exist 40
        // frames after that.
        Run("drag 960 200 960 800", "frames 30");
        Assert.True(IsShown("BtnStartFight"));
        Run("drag 960 200 960 400");
        Assert.True(IsShown("BtnStartFight"));
        Assert.Null(Main.robotL);
        Run("drag 960 200 960 800");
        Assert.False(IsShown("BtnStartFight"));
        Run("frames 40");
        Assert.True(Main.robotL && Main.robotR);
        AssertNoExceptions();
    }

    [Fact]
    public void AfterGameOverShareSharesTheScreenshotAndReplayResetsTheScene()
    {
        ToTerrain();
        Run("click BtnStartFight");
        Until(() => Main.panelGameOver.btnShare.gameObject.activeSelf);
        Run("click BtnShare");
        // The file name is spelled as the program writes it.
        string photo = Application.persistentDataPath + "/SceenshotImage.jpg";
        Assert.Contains("ShareSDK share to", Output);
        Assert.Contains("image " + photo, Output);
        Assert.True(File.Exists(photo));

        // Replay removes the result panel, the cameras' children and the left car, so a fresh scan
        // is needed.
        Run("click BtnReplay");
        Assert.False(IsShown("TextResult") || IsShown("BtnReplay"));
        Assert.Equal(0, Main.panelGameOver.cameraL.childCount);
        Assert.Null(L.car);
        Assert.Equal(ScanHint, TextOf("LabelRemind"));
        Run("lost WeiJia", "found WeiJia", "frames 60");
        Assert.Equal("<color=#00ffff>我方车：</color><color=#00ff00>威甲车神</color>", L.nameText.text);
        AssertNoExceptions();
    }

    [Fact]
    public void TappingACarButtonShowsItsRobotAndADragTurnsTheCar()
    {
        OpenProduct();
        // A tap on the left car button opens its robot panel, and a second tap closes it.
        Run("found WeiJia", "frames 60", "tap 300 300 CarButtonL");
        Assert.True(IsShown("PanelShowRobot"));
        Assert.Equal("威甲车神", TextOf("LabelRobotName"));
        Assert.NotNull(Main.panelShowRobot.robotCamera.Find("WeiJia_Robot(Clone)"));
        Run("tap 300 300 CarButtonL");
        Assert.False(IsShown("PanelShowRobot"));

        var model = L.car.carModels[0];
        float before = model.localEulerAngles.y;
        Run("drag 300 300 390 300 CarButtonL");
        // Wraps the angle change into [-180, 180): a change of 270 gives (270 + 540) % 360 - 180 =
        // -90, so a 90-pixel drag to the right turns the model about -90 degrees.
        float turned = ((model.localEulerAngles.y - before) % 360 + 540) % 360 - 180;
        Assert.InRange(turned, -92f, -88f);
        Assert.False(IsShown("PanelShowRobot"));
        AssertNoExceptions();
    }

    [Fact]
    public void TheLogoBringsACarThatBecomesARobotAtTheCameraUntilBack()
    {
        OpenProduct();
        Run("found Logo");
        // The prefab base name is taken from the car the logo brought in.
        string car = UnityEngine.Object.FindObjectOfType<Car>().name.Replace("_Car(Clone)", "");
        // After 150 frames, the robot sits under the AR camera and no Car remains.
        Run("frames 150");
        var camera = Find("ARCamera").transform.Find("Camera");
        Assert.Equal(car + "_Robot(Clone)", camera.GetChild(0).name);
        Assert.Null(UnityEngine.Object.FindObjectOfType<Car>());
        Assert.True(Find<Text>("NameForLogoRobotIn").enabled);
        Assert.Equal(Find<CarInfo>(car).carName.ToString(), TextOf("NameForLogoRobotIn"));
        Assert.Equal("点击返回按钮关闭", TextOf("LabelRemind"));

        // The first Back stays in the scene and only clears the robot, the name label and the
        // prompt.
        Run("click BtnBack");
        Assert.Equal("Cheshen", Engine.sceneName);
        Assert.Equal(0, camera.childCount);
        Assert.False(Find<Text>("NameForLogoRobotIn").enabled);
        Assert.Equal(ScanHint, TextOf("LabelRemind"));
        AssertNoExceptions();
    }

    [Fact]
    public void TheLogoLostWhileTheCarMovesInStillLetsBackCloseItAndLeave()
    {
        OpenProduct();
        // Losing the logo mid-way still lets the first Back close the show and re-enable the car
        // target, and the second Back leaves.
        Run("found Logo", "frames 10", "lost Logo", "frames 150", "click BtnBack");
        Assert.True(Find<Vuforia.ObjectTargetBehaviour>("WeiJia").enabled);
        Run("click BtnBack", "frames 2");
        Assert.Equal("MainMenu", Engine.sceneName);
        AssertNoExceptions();
    }

    [Fact]
    public void TakingAPhotoHidesTheUIForTheCaptureThenShowsThePhoto()
    {
        OpenProduct();
        // Clicking without a frame lets the test see the UI hidden during the capture; the next
        // frame brings the UI back along with the photo.
        Find<Button>("BtnPhoto").Click();
        Assert.False(IsShown("UI"));
        Frames(1);
        Assert.True(IsShown("UI"));
        Assert.True(IsShown("ScreenShot(Clone)"));
        Run("click BtnClose");
        Assert.False(IsShown("ScreenShot(Clone)"));
        AssertNoExceptions();
    }

    [Fact]
    public void ResetClearsTheTerrainAndEscapeGoesBackToTheMainMenu()
    {
        ToTerrain();
        // Reset removes the cars, the enemy card and the buttons, and re-enables the car target.
        Run("click BtnReset");
        Assert.False(IsShown("WeiJia_Car(Clone)(Clone)") || IsShown("EnemyCard") || IsShown("BtnStartFight") || IsShown("CarButtonL"));
        Assert.True(Find<Vuforia.ObjectTargetBehaviour>("WeiJia").enabled);
        Assert.Equal(ScanHint, TextOf("LabelRemind"));
        Run("key Escape");
        Assert.Equal("MainMenu", Engine.sceneName);
        AssertNoExceptions();
    }
}
