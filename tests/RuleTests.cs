/*
 * Calls BTool tweens and the EventManager directly on a bare GameObject, with no menu involved.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class RuleTests : GameTest
{
    [Fact]
    public void TweensEndAtTheirTargetAndANewOneReplacesTheOld()
    {
        var t = new GameObject("Tweened", typeof(MeshRenderer)).transform;
        var ended = new List<string>();
        // Move, scale and rotate run side by side on the same transform, and each fires its own
        // callback once it ends.
        BTool.Move(t, new Vector3(1, 2, 3), 0.5f, true, BTween.EaseType.ExpoEaseInOut, () => ended.Add("move"));
        BTool.Scale(t, Vector3.one * 2, 0.5f, BTween.EaseType.ElasticEaseOut, () => ended.Add("scale"));
        BTool.Rotate(t, new Vector3(0, 90, 0), 0.5f, false, () => ended.Add("rotate"));
        BTool.Alpha(t, 0, 0.5f, () => ended.Add("old alpha"));
        Frames(5);
        // A second Alpha on the same transform replaces the first, so "old alpha" never fires and
        // the alpha ends at 0.25.
        BTool.Alpha(t, 0.25f, 0.5f, () => ended.Add("alpha"));
        Frames(20);
        Assert.Equal(new[] { "move", "scale", "rotate", "alpha" }, ended);
        Assert.Equal(new Vector3(1, 2, 3), t.position);
        Assert.Equal(Vector3.one * 2, t.localScale);
        Assert.Equal(90, t.localEulerAngles.y, 3);
        Assert.Equal(0.25f, t.GetComponent<MeshRenderer>().material.color.a);
        // The extra frames show that no callback fires twice.
        Frames(20);
        Assert.Equal(4, ended.Count);
    }

    [Fact]
    public void EventListenersOfBothShapesHearTheEventUntilRemoved()
    {
        var heard = new List<object>();
        System.Action plain = () => heard.Add("plain");
        // A listener taking arguments receives the values passed to SendEvent, while the plain
        // Action receives none.
        EventManager.EventListener withArgs = args => heard.Add(args[0]);
        EventManager.AddEventListener(CustomEventType.OnHideUI, plain);
        EventManager.AddEventListener(CustomEventType.OnHideUI, withArgs);
        EventManager.SendEvent(CustomEventType.OnHideUI, "sent");
        EventManager.RemoveEventListener(CustomEventType.OnHideUI, plain);
        EventManager.SendEvent(CustomEventType.OnHideUI, "again");
        EventManager.RemoveEventListener(CustomEventType.OnHideUI, withArgs);
        EventManager.SendEvent(CustomEventType.OnHideUI, "unheard");
        // Removing each listener stops only that one, so "unheard" is never recorded.
        Assert.Equal(new object[] { "plain", "sent", "again" }, heard);
    }
}
