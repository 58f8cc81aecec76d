/*
 * Keeps one MonoBehaviour that lives across scenes, for code with no GameObject of its own to run
 * coroutines, screenshots and tweens on. Tween calls build a Tween record, and Play either applies
 * it at once or stores it in the instance's list. Each frame Update advances every stored tween by
 * Time.deltaTime, passes the clamped progress through BTween.Ease, and writes position, rotation,
 * scale or alpha. When a tween completes, Update removes it and then calls its onEnd. ScreenShot
 * runs a coroutine on the same instance, so it needs no object of the caller's.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Runs tweens and coroutines for code that is not a MonoBehaviour. Made on first use and kept across
/// scenes. A tween with no time sets its value at once; a new tween of the same kind on the same
/// transform replaces the running one.
/// </summary>
public class BTool : MonoBehaviour
{
    static BTool instance;

    public static BTool Instance
    {
        get
        {
            // Unity's bool test on an object is also false once it has been destroyed, so a
            // destroyed instance is replaced by a fresh one here.
            if (!instance)
            {
                var go = new GameObject("BTool");
                DontDestroyOnLoad(go);
                instance = go.AddComponent<BTool>();
            }
            return instance;
        }
    }

    public static bool IsNetWorkOK
    {
        // This reports only whether some network route exists. It does not tell whether the server
        // answers.
        get { return Application.internetReachability != NetworkReachability.NotReachable; }
    }

    public static Canvas CreateCanvas(float width, float height)
    {
        // The RectTransform is sized before the Canvas is added. The canvas is made as a root
        // object with no parent.
        var go = new GameObject("Canvas", typeof(RectTransform));
        go.GetComponent<RectTransform>().sizeDelta = new Vector2(width, height);
        return go.AddComponent<Canvas>();
    }

    public delegate void ScreenShotFinish(Sprite sprite);

    /// <summary>
    /// Captures the screen at the end of the frame, saves it as SceenshotImage.jpg under
    /// persistentDataPath (the file ShareSDKTool shares) and hands a Sprite of it to onFinish.
    /// </summary>
    public static void ScreenShot(ScreenShotFinish onFinish)
    {
        Instance.StartCoroutine(Capture(onFinish));
    }

    static IEnumerator Capture(ScreenShotFinish onFinish)
    {
        // Waiting for the end of the frame lets ReadPixels copy the frame after it has been fully
        // rendered.
        yield return new WaitForEndOfFrame();
        var rect = new Rect(0, 0, Screen.width, Screen.height);
        // The texture is RGB24 with no mipmaps. The same whole-screen rect is used to read the
        // pixels and as the sprite's area, and the sprite's pivot is its centre.
        var texture = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);
        texture.ReadPixels(rect, 0, 0);
        texture.Apply();
        File.WriteAllBytes(Application.persistentDataPath + "/SceenshotImage.jpg", texture.EncodeToJPG());
        onFinish(Sprite.Create(texture, rect, new Vector2(0.5f, 0.5f)));
    }

    enum Kind { Move, Rotate, Scale, Alpha }

    class Tween
    {
        public Transform target;
        public Kind kind;
        public bool worldSpace;
        public Vector3 from;
        public Vector3 to;
        public float time;
        public float elapsed;
        public BTween.EaseType easeType;
        public Action onEnd;
    }

    readonly List<Tween> tweens = new List<Tween>();

    public static void Move(Transform target, Vector3 to, float time, bool worldSpace, BTween.EaseType easeType = BTween.EaseType.Linear, Action onEnd = null)
    {
        // from is read from the transform at the moment of the call, in the same space the tween
        // will write. So a Move starts from wherever the target is now.
        Play(new Tween { target = target, kind = Kind.Move, worldSpace = worldSpace, from = worldSpace ? target.position : target.localPosition, to = to, time = time, easeType = easeType, onEnd = onEnd });
    }

    public static void Rotate(Transform target, Vector3 toEuler, float time, bool worldSpace, Action onEnd = null)
    {
        // No ease type is passed here, so a rotation keeps the enum's default value. Apply also
        // ignores the easing vector value for rotations.
        Play(new Tween { target = target, kind = Kind.Rotate, worldSpace = worldSpace, from = worldSpace ? target.eulerAngles : target.localEulerAngles, to = toEuler, time = time, onEnd = onEnd });
    }

    public static void Scale(Transform target, Vector3 to, float time = 0, BTween.EaseType easeType = BTween.EaseType.Linear, Action onEnd = null)
    {
        Play(new Tween { target = target, kind = Kind.Scale, from = target.localScale, to = to, time = time, easeType = easeType, onEnd = onEnd });
    }

    /// <summary>
    /// This overload exists so a caller can give onEnd without naming an ease type; it always uses
    /// Linear.
    /// </summary>
    public static void Scale(Transform target, Vector3 to, float time, Action onEnd)
    {
        Scale(target, to, time, BTween.EaseType.Linear, onEnd);
    }

    /// <summary>Fades the UI graphics and the renderers' materials under the transform.</summary>
    public static void Alpha(Transform target, float alpha, float time = 0, Action onEnd = null)
    {
        // Only the x component carries the alpha. The starting alpha comes from GetAlpha at the
        // moment of the call.
        Play(new Tween { target = target, kind = Kind.Alpha, from = new Vector3(GetAlpha(target), 0, 0), to = new Vector3(alpha, 0, 0), time = time, onEnd = onEnd });
    }

    static void Play(Tween tween)
    {
        var tweens = Instance.tweens;
        // A running tween of the same kind on the same transform is dropped, and its onEnd is
        // never called. Tweens of different kinds, such as a Move and a Scale, run side by side.
        tweens.RemoveAll(t => t.target == tween.target && t.kind == tween.kind);
        // A time of zero or less sets the end value at once and calls onEnd inside this call,
        // before Play returns.
        if (tween.time > 0)
        {
            tweens.Add(tween);
            return;
        }
        Apply(tween, 1);
        if (tween.onEnd != null) tween.onEnd();
    }

    void Update()
    {
        // The loop walks a copy because onEnd can start or replace tweens, which changes the list.
        // The Contains check skips tweens that an earlier onEnd in this pass has removed.
        foreach (var tween in tweens.ToArray())
        {
            if (!tweens.Contains(tween)) continue;
            // If the target has been destroyed, its tween is dropped quietly and onEnd is not
            // called.
            if (!tween.target)
            {
                tweens.Remove(tween);
                continue;
            }
            tween.elapsed += Time.deltaTime;
            // Example: with time 0.5 and elapsed 0.2, t is 0.4. Clamping makes the final frame
            // land exactly on progress 1, and only then does onEnd run.
            float t = Mathf.Clamp01(tween.elapsed / tween.time);
            Apply(tween, BTween.Ease(tween.easeType, t));
            if (t >= 1)
            {
                tweens.Remove(tween);
                if (tween.onEnd != null) tween.onEnd();
            }
        }
    }

    static void Apply(Tween tween, float progress)
    {
        var value = tween.from + (tween.to - tween.from) * progress;
        var target = tween.target;
        switch (tween.kind)
        {
            case Kind.Move:
                if (tween.worldSpace) target.position = value;
                else target.localPosition = value;
                break;
            case Kind.Rotate:
                // For rotations, from and to are turned into quaternions and blended. The Euler
                // components are not interpolated one by one, so the linear value computed above
                // goes unused here.
                var rotation = Quaternion.Lerp(Quaternion.Euler(tween.from), Quaternion.Euler(tween.to), progress);
                if (tween.worldSpace) target.rotation = rotation;
                else target.localRotation = rotation;
                break;
            case Kind.Scale:
                target.localScale = value;
                break;
            case Kind.Alpha:
                SetAlpha(target, value.x);
                break;
        }
    }

    static float GetAlpha(Transform target)
    {
        // Only one source decides the starting alpha: the first Graphic on the target or its
        // children, otherwise the first Renderer's material, otherwise 1.
        var graphic = target.GetComponentInChildren<Graphic>();
        if (graphic) return graphic.color.a;
        var renderer = target.GetComponentInChildren<Renderer>();
        return renderer ? renderer.material.color.a : 1;
    }

    static void SetAlpha(Transform target, float alpha)
    {
        // Passing true includes inactive children, so they already carry the new alpha when they
        // are shown later.
        foreach (var graphic in target.GetComponentsInChildren<Graphic>(true))
        {
            var c = graphic.color;
            c.a = alpha;
            graphic.color = c;
        }
        foreach (var renderer in target.GetComponentsInChildren<Renderer>(true))
        {
            // Reading renderer.material gives that renderer its own material instance, so a
            // material shared with other objects is not changed.
            var c = renderer.material.color;
            c.a = alpha;
            renderer.material.color = c;
        }
    }
}
