// The host's part of input and display: each typed command delivers what a person would do (a click, a touch, the
// camera finding a target, a QR code in view, a shake) and runs the frames it needs; "show" prints what a person
// would see.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Threading;
using PritaDex;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Vuforia;
using Image = UnityEngine.UI.Image;
using ZXing;

/// <summary>
/// Turns each typed command into Input, Vuforia or camera events, runs Engine frames, and has no
/// fields of its own. Every command therefore acts on whatever scene Engine currently holds.
/// </summary>
public class Host
{
    public static Host Start()
    {
        // The scene builders are registered before the first command so that "scene MainMenu" can
        // load by name.
        Scenes.Register();
        var host = new Host();
        host.Run("scene MainMenu");
        return host;
    }

    /// <summary>Runs one command; false on "quit".</summary>
    public bool Run(string line)
    {
        // Empty entries are dropped, so extra spaces between words don't matter. A blank line
        // returns true and the read loop goes on.
        var words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return true;
        // rest is everything after the first word, with its inner spacing kept. Example: "type
        // Field  hi there" gives rest "Field  hi there", and Type then receives "hi there".
        string rest = words.Length > 1 ? line.Trim().Substring(words[0].Length).Trim() : "";
        switch (words[0])
        {
            // Arguments are read by position and parsed directly. A missing argument or a
            // non-number throws out of Run.
            case "frames": Frames(int.Parse(words[1])); break;
            case "click": Click(words[1]); break;
            case "type": Type(words[1], rest.Substring(words[1].Length).Trim()); break;
            // A tap is a drag with zero steps: Began and Ended at the same point, with two frames
            // run.
            case "tap": Drag(F(words[1]), F(words[2]), F(words[1]), F(words[2]), words.Length > 3 ? words[3] : null, 0); break;
            case "drag": Drag(F(words[1]), F(words[2]), F(words[3]), F(words[4]), words.Length > 5 ? words[5] : null, 5); break;
            // A swipe is centred horizontally at mid height. Example: DX 400 on an 800-wide screen
            // runs from x 200 to x 600; a negative DX runs right to left.
            case "swipe": Drag(Screen.width / 2 - F(words[1]) / 2, Screen.height / 2, Screen.width / 2 + F(words[1]) / 2, Screen.height / 2, null, 5); break;
            case "pinch": Pinch(F(words[1])); break;
            case "found": Target(words[1], TrackableBehaviour.Status.TRACKED); break;
            case "lost": Target(words[1], TrackableBehaviour.Status.NOT_FOUND); break;
            case "qr": Qr(rest); break;
            // The key name is parsed as a KeyCode name, with case mattering, e.g. "key Escape".
            // One frame then runs.
            case "key": Input.SetKeyDown((KeyCode)Enum.Parse(typeof(KeyCode), words[1])); Engine.Frame(); break;
            case "shake": Shake(); break;
            // Two frames run after the load, so the next command meets the new scene after its
            // first frames.
            case "scene": SceneManager.LoadScene(words[1]); Frames(2); break;
            case "show": Console.Write(Show()); break;
            case "quit": return false;
            default: Console.WriteLine("Commands: frames N, click NAME, type NAME TEXT, tap X Y [NAME], drag X1 Y1 X2 Y2 [NAME], swipe DX, pinch D, found NAME, lost NAME, qr TEXT, key NAME, shake, scene NAME, show, quit"); break;
        }
        return true;
    }

    /// <summary>
    /// Invariant culture keeps "." as the decimal point, so "1.5" parses the same on any machine
    /// locale.
    /// </summary>
    static float F(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

    public void Frames(int n)
    {
        for (int i = 0; i < n; i++) Engine.Frame();
    }

    static IEnumerable<GameObject> Active()
    {
        // The walk is depth-first in hierarchy order: roots are pushed reversed and children
        // last-to-first, so they pop in order. An inactive object's subtree is skipped, because
        // its children are never pushed.
        var stack = new Stack<GameObject>(Engine.Roots().Reverse());
        while (stack.Count > 0)
        {
            var go = stack.Pop();
            if (!go.activeSelf) continue;
            yield return go;
            for (int i = go.transform.childCount - 1; i >= 0; i--) stack.Push(go.transform.GetChild(i).gameObject);
        }
    }

    /// <summary>The active object of that name; among several, the one drawn on top, as NGUI's camera would hit it.</summary>
    public static GameObject Find(string name)
    {
        // Objects without a UIWidget count as depth 0. The sort is stable, so among equal depths
        // the first one in hierarchy order wins.
        var found = Active().Where(go => go.name == name).OrderByDescending(go => go.GetComponent<UIWidget>() ? go.GetComponent<UIWidget>().depth : 0).FirstOrDefault();
        if (found == null) Console.WriteLine("No active object named " + name);
        return found;
    }

    public void Click(string name)
    {
        var go = Find(name);
        if (go == null) return;
        var button = go.GetComponent<Button>();
        // A uGUI Button is clicked through its own onClick. Any other object gets an OnClick
        // message, and having no receiver is not an error.
        if (button) button.Click();
        else go.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
        Engine.Frame();
    }

    public void Type(string name, string text)
    {
        var go = Find(name);
        if (go == null) return;
        var field = go.GetComponent<InputField>();
        // No frame runs here, so scripts only see the new text on the next command that runs
        // frames.
        if (field) field.text = text;
        else go.GetComponent<Text>().text = text;
    }

    /// <summary>One finger down at the start, moving in steps, up at the end; a press on a named object reaches its pointer-down handler.</summary>
    public void Drag(float x1, float y1, float x2, float y2, string name, int steps)
    {
        var at = new Vector2(x1, y1);
        Input.SetTouches(new Touch { position = at, phase = TouchPhase.Began });
        // The pointer-down handler runs before the Began frame, but only when a name is given, an
        // active object of that name exists, and Scenes registered a handler for it.
        if (name != null && Find(name) is GameObject target && Scenes.PointerDown.TryGetValue(target, out var press)) press();
        Engine.Frame();
        for (int i = 1; i <= steps; i++)
        {
            // Positions are interpolated linearly. Example: from (0,0) to (100,50) in 5 steps
            // gives (20,10), (40,20) and so on to (100,50), each with deltaPosition equal to the
            // step just taken.
            var next = new Vector2(x1 + (x2 - x1) * i / steps, y1 + (y2 - y1) * i / steps);
            Input.SetTouches(new Touch { position = next, deltaPosition = new Vector2(next.x - at.x, next.y - at.y), phase = TouchPhase.Moved });
            at = next;
            Engine.Frame();
        }
        Input.SetTouches(new Touch { position = at, phase = TouchPhase.Ended });
        Engine.Frame();
    }

    /// <summary>Two fingers across the middle of the screen, their distance changing by d.</summary>
    public void Pinch(float d)
    {
        // The fingers start 400 apart. Each of the five steps widens half by d/10, so the gap
        // grows by d/5 per step and by d in all; a negative d pinches in.
        float cx = Screen.width / 2, cy = Screen.height / 2, half = 200;
        Input.SetTouches(Finger(0, cx - half, cy, 0, TouchPhase.Began), Finger(1, cx + half, cy, 0, TouchPhase.Began));
        Engine.Frame();
        for (int i = 1; i <= 5; i++)
        {
            half += d / 10;
            Input.SetTouches(Finger(0, cx - half, cy, -d / 10, TouchPhase.Moved), Finger(1, cx + half, cy, d / 10, TouchPhase.Moved));
            Engine.Frame();
        }
        Input.SetTouches(Finger(0, cx - half, cy, 0, TouchPhase.Ended), Finger(1, cx + half, cy, 0, TouchPhase.Ended));
        Engine.Frame();
    }

    static Touch Finger(int id, float x, float y, float dx, TouchPhase phase)
    {
        // Movement is horizontal only, and fingerId tells the two touches apart.
        return new Touch { fingerId = id, position = new Vector2(x, y), deltaPosition = new Vector2(dx, 0), phase = phase };
    }

    public void Target(string name, TrackableBehaviour.Status status)
    {
        var go = Find(name);
        if (go == null) return;
        go.GetComponent<TrackableBehaviour>().SetStatus(status);
        // One frame runs so the trackable's event handlers can react to the new status.
        Engine.Frame();
    }

    /// <summary>The camera sees a QR code holding the text until a scanner has read it (or for 3 s), then a blank view.</summary>
    public void Qr(string text)
    {
        // Every clear module becomes white, 255 in all three channels of the row-major RGB buffer.
        // Set modules stay 0, which is black.
        var matrix = new BarcodeWriterGeneric { Format = BarcodeFormat.QR_CODE, Options = { Width = 240, Height = 240, Margin = 2 } }.Encode(text);
        var rgb = new byte[matrix.Width * matrix.Height * 3];
        for (int y = 0; y < matrix.Height; y++)
            for (int x = 0; x < matrix.Width; x++)
                if (!matrix[x, y]) rgb[(y * matrix.Width + x) * 3] = rgb[(y * matrix.Width + x) * 3 + 1] = rgb[(y * matrix.Width + x) * 3 + 2] = 255;
        bool read = false;
        // Any scanner reporting any code ends the wait early. The handler is removed afterwards so
        // it does not outlive this command.
        Action<string> onRead = code => read = true;
        CameraImageScanner.ScannedQRCode += onRead;
        CameraDevice.Instance.SetFrame(rgb, matrix.Width, matrix.Height);
        // The loop runs at most 300 frames with 10 ms of sleep between them, which gives a scanner
        // real time to decode the image.
        for (int i = 0; i < 300 && !read; i++)
        {
            Engine.Frame();
            Thread.Sleep(10);
        }
        // After this the camera shows no image, so the code is not read again.
        CameraDevice.Instance.SetFrame(null, 0, 0);
        CameraImageScanner.ScannedQRCode -= onRead;
        Frames(2);
    }

    /// <summary>The phone jerks up for a frame.</summary>
    public void Shake()
    {
        // A 3 g upward reading lasts exactly one frame, and the next frame is at rest.
        Input.acceleration = new Vector3(0, 3, 0);
        Engine.Frame();
        Input.acceleration = Vector3.zero;
        Engine.Frame();
    }

    /// <summary>The active objects with their texts, labels, sprites and what is switched off.</summary>
    public static string Show()
    {
        var s = new StringBuilder("== " + Engine.sceneName + "\n");
        foreach (var go in Active())
        {
            int depth = 0;
            // Indentation is two spaces per ancestor, counted up the parent chain.
            for (var t = go.transform.parent; t != null; t = t.parent) depth++;
            // Components that have nothing to report return null and are left out. The rest keep
            // component order.
            var notes = go.GetComponents<Component>().Select(Describe).Where(d => d != null);
            var p = go.transform.localPosition;
            // A local position beyond the screen's width or height is marked as off screen. A
            // panel parked at y 10000, for example, shows this way.
            if (Math.Abs(p.x) > Screen.width || Math.Abs(p.y) > Screen.height) notes = notes.Append("(off screen)");
            s.Append(new string(' ', depth * 2) + go.name + string.Concat(notes.Select(d => "  " + d)) + "\n");
        }
        return s.ToString();
    }

    static string Describe(Component c)
    {
        // The first matching case wins, so a component is described by the earliest type it
        // matches.
        switch (c)
        {
            case Text t: return t.enabled ? "\"" + t.text + "\"" : "(text hidden)";
            case UILabel l: return "\"" + l.text + "\"";
            case InputField f: return "[" + f.text + "]";
            // The fill is shown only when it is below 1, as a rounded percentage; for example,
            // 0.456 shows as 46%.
            case UISprite s: return "sprite " + s.spriteName + (s.fillAmount < 1 ? " " + Mathf.RoundToInt(s.fillAmount * 100) + "%" : "");
            case UITexture u: return "texture " + (u.mainTexture ? u.mainTexture.name : "none") + " depth " + u.depth;
            // A visible Image with no sprite and full alpha reports nothing.
            case Image i: return !i.enabled ? "(image hidden)" : i.sprite ? "sprite " + i.sprite.name : i.color.a < 1 ? "alpha " + i.color.a.ToString("0.##") : null;
            case BSlider b: return "life " + b.value.ToString("0.##");
            case Renderer r: return r.enabled ? null : "(not rendered)";
            case Collider k: return k.enabled ? null : "(collider off)";
            // Reached only by Behaviours that no earlier case matched. A disabled one is reported
            // by its type name, except a Button.
            case Behaviour b: return b.enabled || b is Button ? null : b.GetType().Name + " off";
            default: return null;
        }
    }
}
