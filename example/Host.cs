// The engine's host: runs frames of 1/60 s, turns typed commands into input and tells what changed on
// the screen and in the sound after each.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.InputSystem.EnhancedTouch;
using UnityEngine.Rendering;
using UnityEngine.Rendering.Universal;
using UnityEngine.UI;

public class Host
{
    /// <summary>
    /// Last reported state by key, as the text shown for it; it starts empty, so the first Changes
    /// call reports every key, and after that only what differs.
    /// </summary>
    private Dictionary<string, string> _shown = new Dictionary<string, string>();
    /// <summary>
    /// The last seen rotation of each wheel's first part, by object name; a wheel counts as turning
    /// only when two snapshots in a row differ, so the snapshot in which a wheel first appears
    /// never reports it turning.
    /// </summary>
    private readonly Dictionary<string, Quaternion> _wheels = new Dictionary<string, Quaternion>();

    /// <summary>
    /// Scene 0 is built and its scripts woken inside Load; the one frame then runs each Update once
    /// before the full first state is returned.
    /// </summary>
    public string Start()
    {
        Scenes.Register();
        Engine.Load(0);
        Frames(1);
        return Changes();
    }

    /// <summary>
    /// Splits on single spaces only, dropping empty words, so repeated spaces are harmless; a blank
    /// line runs no frame and reports nothing.
    /// </summary>
    public string Run(string line)
    {
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
            return "";
        string error;
        try
        {
            // A missing argument gives IndexOutOfRangeException and a non-number gives
            // FormatException; both become one message.
            error = Do(words[0], words.Skip(1).ToArray());
        }
        catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException)
        {
            error = "cannot read: " + line;
        }
        // On an error no snapshot is taken, so _shown keeps the old state and the next successful
        // command reports everything changed since then.
        return error != null ? error + "\n" : Changes();
    }

    // Arguments are all read before any input is given, so a bad line changes nothing.
    private string Do(string command, string[] args)
    {
        // Asks the devices themselves, so the host follows whatever the input system attaches.
        if ((command is "press" or "hold" && Keyboard.current == null) || (command is "click" or "mouse" && Mouse.current == null))
            return "no keyboard or mouse attached: " + command;
        switch (command)
        {
            case "press":
                // A key name unknown to the keyboard gives null, which Hold turns into a message
                // before any frame runs. A press lasts one frame, plus Hold's catch-up frame.
                return Hold(Keyboard.current.keys.GetValueOrDefault(args[0]), 1);
            case "hold":
                // The time is converted to frames: "hold w 0.5" holds for 0.5 / (1/60) = 30
                // frames, then runs one more.
                return Hold(Keyboard.current.keys.GetValueOrDefault(args[0]), Seconds(args[1]));
            case "click":
                return Hold(Mouse.current.leftButton, 1);
            case "mouse":
                // The movement is set for the single frame that follows.
                Mouse.current.delta.Set(new Vector2(Number(args[0]), Number(args[1])));
                Frames(1);
                return null;
            case "wait":
                // "wait 1" runs 60 frames, fewer if the game quits first.
                Frames(Seconds(args[0]));
                return null;
            case "button":
                // Button names may hold spaces, so the remaining words are joined back; the match
                // is on the exact object name, not the label, and greyed buttons are skipped.
                string name = string.Join(" ", args);
                Button button = Shown<Button>().FirstOrDefault(b => b.gameObject.name == name && b.interactable);
                if (button == null)
                    return "no button to press: " + name;
                // Clicked during a frame; the second shows what it did (a scene loaded at the end of the first).
                button.onClick.Invoke();
                Frames(2);
                return null;
            case "touch":
                Vector2 from = new Vector2(Number(args[0]), Number(args[1])), to = new Vector2(Number(args[2]), Number(args[3]));
                // One touch with id 1 runs through three frames: it begins at the first point,
                // moves to the second and ends there.
                foreach ((TouchPhase phase, Vector2 at) in new[] { (TouchPhase.Began, from), (TouchPhase.Moved, to), (TouchPhase.Ended, to) })
                {
                    Touch.Set(new Touch { touchId = 1, phase = phase, screenPosition = at });
                    Frames(1);
                }
                return null;
            case "stick":
                Vector2 held = new Vector2(Number(args[0]), Number(args[1]));
                int frames = Seconds(args[2]);
                // Only a joystick on an active object is found, so without --mobile this reports
                // that none is on the screen.
                FixedJoystick stick = Shown<FixedJoystick>().FirstOrDefault();
                if (stick == null)
                    return "no joystick on the screen";
                stick.held = held;
                Frames(frames);
                // The stick is centred again right after the last frame, with no extra frame to
                // show the release.
                stick.held = default;
                return null;
        }
        return "unknown command: " + command + " (press, hold, click, mouse, wait, button, touch, stick)";
    }

    private static string Hold(ButtonControl control, int frames)
    {
        if (control == null)
            return "unknown key (escape, left, right, w, a, s, d)";
        control.isPressed = true;
        Frames(frames);
        control.isPressed = false;
        // One more frame lets the screen catch up with what the press did.
        Frames(1);
        return null;
    }

    /// <summary>
    /// Stops early once the game asks to quit, so commands after Exit run no more frames.
    /// </summary>
    private static void Frames(int count)
    {
        for (int i = 0; i < count && !Application.quitRequested; i++)
            Engine.Frame();
    }

    /// <summary>
    /// Invariant culture, so "0.5" reads the same whatever the machine's locale.
    /// </summary>
    private static float Number(string text) => float.Parse(text, CultureInfo.InvariantCulture);
    /// <summary>
    /// Seconds to a whole number of frames: 0.01 s gives 0.6, rounded to 1 frame; 0.005 s gives
    /// 0.3, rounded to 0, so nothing runs.
    /// </summary>
    private static int Seconds(string text) => (int)MathF.Round(Number(text) / Engine.FrameTime);
    private static T[] Shown<T>() => UnityEngine.Object.FindObjectsByType<T>(FindObjectsSortMode.None);
    /// <summary>
    /// Rounds to one decimal; adding 0f turns a negative zero into a positive one, so -0.04 prints
    /// as 0, not -0.
    /// </summary>
    private static float Round(float value) => MathF.Round(value, 1) + 0f;

    private string Changes()
    {
        Dictionary<string, string> now = Snapshot();
        // First the keys that are new or whose text changed, then an "(off)" line for each key
        // that vanished since the last snapshot.
        string lines = string.Concat(now.Where(p => _shown.GetValueOrDefault(p.Key) != p.Value).Select(p => p.Key + ": " + p.Value + "\n")
            .Concat(_shown.Keys.Where(k => !now.ContainsKey(k)).Select(k => k + ": (off)\n")));
        // The new snapshot becomes the baseline for the next command.
        _shown = now;
        return lines;
    }

    private Dictionary<string, string> Snapshot()
    {
        // These three keys are in every snapshot, so they are reported only when their value
        // changes.
        Dictionary<string, string> s = new Dictionary<string, string>
        {
            ["scene"] = Engine.scene.ToString(),
            ["time"] = Time.timeScale == 0f ? "stopped" : "running",
            ["cursor"] = Cursor.lockState == CursorLockMode.Locked ? "locked" : "free",
        };
        if (Application.quitRequested)
            s["game"] = "quit";
        // Only present once a scene has set the pipeline asset; it is kept across scene loads, so
        // it is not reported as off after a return to the menu.
        if (GraphicsSettings.defaultRenderPipeline is UniversalRenderPipelineAsset pipeline)
            s["shadow distance"] = pipeline.shadowDistance.ToString(CultureInfo.InvariantCulture);
        // Names of every enabled renderer on an active object, as one comma-separated line.
        string[] shown = Shown<Renderer>().Where(r => r.enabled).Select(r => r.gameObject.name).ToArray();
        if (shown.Length > 0)
            s["shown"] = string.Join(", ", shown);

        // Each component is matched against the first case it fits; keys such as "outlined" hold
        // one name, so with several outlines on, the last one found wins.
        foreach (Component c in Shown<Component>())
        {
            string name = c.gameObject.name;
            switch (c)
            {
                // Texts that are button labels are skipped here, since the button case reports
                // them with their state; empty texts are skipped too.
                case TextMeshProUGUI text when text.text != "" && text.transform.parent?.GetComponent<Button>() == null:
                    s["text " + name] = text.text.Replace("\n", " / ");
                    break;
                case Button button:
                    // The label is the first text found below the button, which in the built
                    // scenes is its child label.
                    s["button " + name] = button.GetComponentsInChildren<TextMeshProUGUI>()[0].text + (button.interactable ? "" : " (greyed)");
                    break;
                case Outline outline when outline.enabled:
                    s["outlined"] = name;
                    break;
                case Animator animator:
                    // Each bool gets its own key; for triggers, only the last and the count are
                    // shown, so triggers ["a", "b"] show "b x2".
                    foreach (KeyValuePair<string, bool> p in animator.bools)
                        s[name + " " + p.Key] = p.Value.ToString();
                    if (animator.triggers.Count > 0)
                        s[name + " animation"] = animator.triggers.Last() + " x" + animator.triggers.Count;
                    break;
                // When the sound stops, the key disappears and Changes prints it as "(off)"; the
                // same goes for particles.
                case AudioSource audio when audio.isPlaying:
                    s["sound " + name] = "playing";
                    break;
                case ParticleSystem particles when particles.isPlaying:
                    s["particles " + name] = "playing";
                    break;
                case Light light:
                    s["light " + name] = "shadows " + light.shadows;
                    break;
                case WaterWheel wheel:
                    Quaternion turn = wheel.parts[0].part.localRotation;
                    if (_wheels.TryGetValue(name, out Quaternion before) && !before.Equals(turn))
                        s["wheel " + name] = "turning";
                    _wheels[name] = turn;
                    break;
                case FPSController fps:
                    Vector3 at = fps.transform.position, look = fps.cameraPivot.forward;
                    // Yaw is measured from +z toward +x: a look of (1, 0, 0) gives 90°, and (0, 0,
                    // 1) gives 0°. Pitch is the arcsine of the vertical part, 0° when looking
                    // level.
                    float yaw = MathF.Atan2(look.x, look.z) * 180f / MathF.PI, up = MathF.Asin(look.y) * 180f / MathF.PI;
                    s["player"] = FormattableString.Invariant($"at ({Round(at.x)}, {Round(at.y)}, {Round(at.z)}) facing {Round(yaw)}°, looking up {Round(up)}°");
                    // Disabled gives "off"; enabled with walking locked gives "look only".
                    s["player control"] = !fps.enabled ? "off" : fps.movementEnabled ? "on" : "look only";
                    break;
            }
        }
        return s;
    }
}
