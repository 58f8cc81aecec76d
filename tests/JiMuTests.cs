/*
 * Checks the block-model scene JiMuPlay: targets placing one model under worldPoint, the random
 * pick buttons, the assembly view opened by a shake, camera orbit and zoom limits, photos and
 * camera focus. OpenJiMu swipes the menu so that this product is in front before OpenProduct opens
 * it. Models lists a parent's direct children, so an assert on it shows exactly which models are
 * on screen.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using PritaDex;
using UnityEngine;
using Vuforia;
using Xunit;

public class JiMuTests : GameTest
{
    void OpenJiMu()
    {
        // The 300-pixel swipe brings the JiMu card to the front, and 10 frames let it settle.
        Run("swipe 300", "frames 10");
        OpenProduct();
        Assert.Equal("JiMuPlay", Engine.sceneName);
    }

    static string[] Models(string parent) { return Find(parent).transform.Cast<Transform>().Select(t => t.name).ToArray(); }

    static bool Tracking { get { return TrackerManager.Instance.GetTracker<ObjectTracker>().IsActive; } }

    [Fact]
    public void FoundTargetShowsItsModelAndLostOneReanchorsIt()
    {
        OpenJiMu();
        Assert.True(IsShown("LabelHint"));
        Run("found Target1904");
        Assert.Equal(new[] { "1904(Clone)" }, Models("worldPoint"));
        Assert.Equal("1904", Globe.spellingModelName);
        Assert.False(IsShown("LabelHint"));
        Assert.Equal("spelling", Find<UISprite>("SpriteSpellingDisable").spriteName);

        Run("found Target1912");
        Assert.Equal(new[] { "1912(Clone)" }, Models("worldPoint"));
        var model = Find("1912(Clone)").transform;
        var target = Find("Target1904").transform;
        // Both objects are moved and turned away from zero so that the reset on losing the target
        // can be seen.
        model.localPosition = target.localPosition = new Vector3(1, 2, 3);
        model.localEulerAngles = target.localEulerAngles = new Vector3(0, 90, 0);
        // Losing a target puts the current model back under worldPoint and zeroes the model and
        // the target alike.
        Run("lost Target1904");
        Assert.Equal("worldPoint", model.parent.name);
        Assert.Equal(Vector3.zero, model.localPosition);
        Assert.Equal(Vector3.zero, model.localEulerAngles);
        Assert.Equal(Vector3.zero, target.localPosition);
        Assert.Equal(Vector3.zero, target.localEulerAngles);

        // "suiji" shows any one of the 36 models, and only those.
        Random.InitState(7);
        var seen = new SortedSet<string>();
        // All names have four digits, so ordinal order matches numeric order; the sorted set then
        // equals 1901..1936 only if 300 picks hit every model and nothing outside that range.
        for (int i = 0; i < 300; i++)
        {
            Run("found Targetsuiji");
            Assert.Equal(new[] { Globe.spellingModelName + "(Clone)" }, Models("worldPoint"));
            seen.Add(Globe.spellingModelName);
            Run("lost Targetsuiji");
        }
        Assert.Equal(Enumerable.Range(1901, 36).Select(i => i.ToString()), seen);
        AssertNoExceptions();
    }

    [Fact]
    public void RandomButtonRepeatsNoModelUntilAllWereShown()
    {
        OpenJiMu();
        Random.InitState(3);
        Run("click ButtonCreatModel");
        Assert.InRange(int.Parse(Globe.spellingModelName), 1901, 1936);
        Assert.Equal(new[] { Globe.spellingModelName + "(Clone)" }, Models("worldPoint"));
        Assert.False(IsShown("LabelHint"));

        var names = new List<string>();
        // Sorting the 36 picks and matching them to the range proves there were no repeats within
        // a round.
        for (int i = 0; i < 36; i++)
        {
            Run("click ButtonRandom");
            names.Add(Globe.spellingModelName);
            Assert.Equal(new[] { Globe.spellingModelName + "(Clone)" }, Models("worldPoint"));
        }
        Assert.Equal(Enumerable.Range(1901, 36).Select(i => i.ToString()), names.OrderBy(s => s));
        // A new round: the flags are cleared, so the 37th pick can end (it would loop for ever otherwise).
        var flags = (bool[])typeof(JiMuPlaySenceControl).GetField("pickedModels", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(Find<JiMuPlaySenceControl>("UI Root"));
        Assert.DoesNotContain(true, flags);
        Run("click ButtonRandom");
        Assert.InRange(int.Parse(Globe.spellingModelName), 1901, 1936);
        Assert.Equal(new[] { Globe.spellingModelName + "(Clone)" }, Models("worldPoint"));
        AssertNoExceptions();
    }

    [Fact]
    public void ShakeOpensTheAssemblyViewWhoseStepsAreGreyedAtBothEndsAndTheSpellingButtonAsksForActivation()
    {
        OpenJiMu();
        // A shake without a model does nothing.
        Run("shake");
        Assert.False(IsShown("CameraSpelling"));
        Run("found Target1904", "shake");
        Assert.Contains("Vibrate", Output);
        Assert.True(IsShown("CameraSpelling"));
        Assert.Equal(new[] { "1904(Clone)" }, Models("SpellingObject"));
        Assert.False(IsShown("LabelHint"));
        Assert.Equal(Vector3.zero, Find("BackNextPanel").transform.localPosition);
        int max = Find("SpellingObject").transform.GetChild(0).GetComponent<SpellingModelControl>().maxInt;
        Assert.True(max > 1);
        Assert.True(IsShown("BackGrey"));
        // With max 3, clicks 1 and 2 leave Next enabled, while clicks 3 and 4 show NextGrey,
        // because clicking past the end stays at the last step; Back works the same way in
        // reverse.
        for (int i = 1; i <= max + 1; i++)
        {
            Run("click NextSpelling");
            Assert.Equal(i >= max, IsShown("NextGrey"));
            Assert.False(IsShown("BackGrey"));
        }
        for (int i = 1; i <= max + 1; i++)
        {
            Run("click BackSpelling");
            Assert.Equal(i >= max, IsShown("BackGrey"));
            Assert.False(IsShown("NextGrey"));
        }

        // BackButton in the assembly view returns to the play view and stays in the scene, with
        // SpellingObject emptied.
        Run("click BackButton");
        Assert.Equal("JiMuPlay", Engine.sceneName);
        Assert.False(IsShown("CameraSpelling"));
        Assert.Empty(Models("SpellingObject"));
        Assert.True(IsShown("LabelHint"));
        Assert.True(Find<MeshRenderer>("Model").enabled);

        // The spelling button clears the model, shows the activation prompt and stops the tracker.
        Run("click SpellingButton");
        Assert.Empty(Models("worldPoint"));
        Assert.Null(Globe.spellingModelName);
        Assert.True(ActivationController.ActivationUIVisible);
        Assert.False(Tracking);
        Assert.Equal("spellingEnable", Find<UISprite>("SpriteSpellingDisable").spriteName);
        Assert.False(IsShown("CameraSpelling"));
        AssertNoExceptions();
    }

    [Fact]
    public void ResetRemovesTheModelAndBackClosesTheActivationPromptBeforeLeaving()
    {
        OpenJiMu();
        Run("found Target1904", "click SpriteRest");
        Assert.Empty(Models("worldPoint"));
        Assert.True(IsShown("LabelHint"));
        Assert.Equal("btn_resetDisable", Find<UISprite>("SpriteRestDisable").spriteName);
        Run("shake");
        Assert.False(IsShown("CameraSpelling"));

        // With the prompt open, Back only closes it and restarts tracking; a second Back leaves
        // the scene.
        Run("click SpellingButton", "click BackButton");
        Assert.False(ActivationController.ActivationUIVisible);
        Assert.True(Tracking);
        Assert.Equal("JiMuPlay", Engine.sceneName);
        Run("found Target1912");
        Assert.Equal(new[] { "1912(Clone)" }, Models("worldPoint"));

        Run("click BackButton");
        Assert.Equal("MainMenu", Engine.sceneName);
        AssertNoExceptions();
    }

    /// <summary>Pitch and distance of a camera orbiting (0, 0.2, 0).</summary>
    static (float pitch, float distance) View(string camera)
    {
        var p = Find(camera).transform.position - new Vector3(0, 0.2f, 0);
        // Pitch is asin(y / |p|) in degrees: for p = (0, 1, 1.732), |p| = 2 and asin(0.5) gives
        // 30.
        return ((float)(System.Math.Asin(p.y / p.magnitude) * 180 / System.Math.PI), p.magnitude);
    }

    void AssertOrbitLimits(string camera, float nearest)
    {
        // A full-height drag one way clamps the pitch at -20 degrees, and the other way at 80
        // degrees.
        Run("drag 900 0 900 2000");
        Assert.Equal(-20, View(camera).pitch, 1);
        Run("drag 900 2000 900 0");
        Assert.Equal(80, View(camera).pitch, 1);
        // Ten pinches in reach the nearest distance, and thirty pinches out reach the farthest
        // distance of 2.
        for (int i = 0; i < 10; i++) Run("pinch 100");
        Assert.InRange(View(camera).distance, nearest - 0.025f, nearest + 0.001f);
        for (int i = 0; i < 30; i++) Run("pinch -100");
        Assert.InRange(View(camera).distance, 1.999f, 2.025f);
    }

    [Fact]
    public void TouchOrbitAndPinchZoomStayWithinLimitsInBothViews()
    {
        OpenJiMu();
        Run("found Target1904");
        Assert.Equal(40, View("myCamera").pitch, 1);
        AssertOrbitLimits("myCamera", 0.5f);
        Run("shake");
        // The assembly camera starts at a pitch of 30 degrees and a distance of 1.5.
        Assert.Equal(30, View("CameraSpelling").pitch, 1);
        Assert.Equal(1.5f, View("CameraSpelling").distance, 3);
        AssertOrbitLimits("CameraSpelling", 1);
        AssertNoExceptions();
    }

    [Fact]
    public void PhotoHidesTheUiCameraAndButtonsUntilThePhotoIsClosed()
    {
        OpenJiMu();
        var camera = Find("UICamera");
        // The colliders of three buttons, which the photo disables until it is closed.
        var colliders = new[] { "BackButton", "SpellingButton", "ButtonRandom" }.Select(Find<BoxCollider>).ToArray();
        // The capture ends with the click's frame, so the click comes without a frame to see the capture's state.
        Find("ButtonPhoto").SendMessage("OnClick");
        Assert.False(camera.activeSelf);
        Assert.All(colliders, c => Assert.False(c.enabled));

        // After one frame, the file is written and the photo is shown, the UI camera is back, and
        // the buttons stay disabled.
        Frames(1);
        Assert.True(File.Exists(Path.Combine(dataPath, "SceenshotImage.jpg")));
        Assert.True(IsShown("ScreenShot(Clone)"));
        Assert.True(camera.activeSelf);
        Assert.All(colliders, c => Assert.False(c.enabled));

        Run("click BtnClose", "frames 1");
        Assert.False(IsShown("ScreenShot(Clone)"));
        Assert.True(camera.activeSelf);
        Assert.All(colliders, c => Assert.True(c.enabled));
        AssertNoExceptions();
    }

    [Fact]
    public void TapTriggersAutoFocusAndContinuousFocusReturnsASecondLater()
    {
        OpenJiMu();
        var camera = CameraDevice.Instance;
        Assert.Equal(CameraDevice.FocusMode.FOCUS_MODE_CONTINUOUSAUTO, camera.focusMode);
        Run("tap 300 300");
        Assert.Equal(CameraDevice.FocusMode.FOCUS_MODE_TRIGGERAUTO, camera.focusMode);
        Frames(28); // the tap took two frames: 30 after the touch began
        Assert.Equal(CameraDevice.FocusMode.FOCUS_MODE_TRIGGERAUTO, camera.focusMode);
        // One frame later, the 30th frame after the touch began, continuous focus is back.
        Frames(1);
        Assert.Equal(CameraDevice.FocusMode.FOCUS_MODE_CONTINUOUSAUTO, camera.focusMode);
        AssertNoExceptions();
    }
}
