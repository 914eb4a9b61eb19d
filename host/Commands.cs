/*
 * Reads one command line, picks the action by its first word and drives the game through Engine
 * frame calls, Rewired button state, Unity key and text input, reflection, and a listing of active
 * objects. Button presses, holds, typing and scene loads advance frames themselves, so their
 * effect has been drawn before the next line is read. Set and Show only change or read objects and
 * step no frames.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;

/// <summary>
/// The host's commands, one a line: a button press, hold, wait, type, set, show and scene.
/// </summary>
public static class Commands
{
    /// <summary>
    /// These names work both on their own and after "hold". Press sends each of them to Rewired,
    /// renaming only "escape" to "Escape".
    /// </summary>
    static readonly string[] buttons = { "up", "down", "left", "right", "action", "undo", "escape" };

    /// <summary>
    /// Runs one command line and returns what it prints, if anything.
    /// </summary>
    public static string Execute(string line)
    {
        // The line splits into at most two parts, the command word and the untouched rest, so
        // "type a b" keeps "a b" with its inner space.
        string[] words = line.Trim().Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
        {
            return string.Empty;
        }
        string rest = words.Length > 1 ? words[1] : string.Empty;
        // A bare button word is a hold of zero seconds, which still gives one frame down and then
        // one frame up.
        if (buttons.Contains(words[0]))
        {
            Hold(words[0], 0);
            return string.Empty;
        }
        switch (words[0])
        {
            case "hold":
                string[] hold = rest.Split(' ');
                float seconds;
                // Enum.IsDefined matches KeyCode names exactly, so "Space" passes and "space" gets
                // the usage line. Doubled spaces also fail, because they make more than two parts.
                if (hold.Length != 2 || !(buttons.Contains(hold[0]) || Enum.IsDefined(typeof(KeyCode), hold[0])) || !Number(hold[1], out seconds))
                {
                    return "usage: hold BUTTON|KEY SECONDS";
                }
                Hold(hold[0], seconds);
                return string.Empty;
            case "wait":
                if (!Number(rest, out seconds))
                {
                    return "usage: wait SECONDS";
                }
                Engine.Run(seconds);
                return string.Empty;
            case "type":
                // -n holds back the Enter; \b is a backspace.
                bool enter = !rest.StartsWith("-n ");
                // "type -n ab\bc" types "ab", a backspace and "c" with no Enter, while "type hi"
                // types "hi" and a newline. A "-n" with no space after it is typed as text.
                UnityEngine.Input.Type((enter ? rest : rest.Substring(3)).Replace("\\b", "\b") + (enter ? "\n" : string.Empty));
                // A second frame draws what the first one answered.
                Engine.Step();
                Engine.Step();
                return string.Empty;
            case "set":
                return Set(rest);
            case "show":
                return Show();
            case "scene":
                // One frame lets the loaded level take its place before the next command reads the
                // scene.
                Application.LoadLevel(rest);
                Engine.Step();
                return string.Empty;
            default:
                return "unknown command: " + words[0];
        }
    }

    static bool Number(string text, out float value)
    {
        // Invariant culture reads "0.5" the same under any system locale. NumberStyles.Float also
        // allows an exponent and surrounding spaces, but not thousands separators.
        return float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out value);
    }

    /// <summary>
    /// The button or key goes down for at least one frame, then comes up for one.
    /// </summary>
    static void Hold(string name, float seconds)
    {
        Press(name, true);
        // Stepping between the press and Run makes the down state visible in at least one frame,
        // even when seconds is 0.
        Engine.Step();
        Engine.Run(seconds);
        Press(name, false);
        Engine.Step();
    }

    static void Press(string name, bool down)
    {
        if (buttons.Contains(name))
        {
            Rewired.ReInput.SetButton(name == "escape" ? "Escape" : name, down);
        }
        else
        {
            // This branch runs only for a name that is not a button, and Execute has already
            // checked that name against KeyCode.
            UnityEngine.Input.SetKey((KeyCode)Enum.Parse(typeof(KeyCode), name), down);
        }
    }

    /// <summary>
    /// An inspector edit: OBJECT.COMPONENT.FIELD VALUE, on an active object.
    /// </summary>
    static string Set(string rest)
    {
        string[] words = rest.Split(new[] { ' ' }, 2);
        string[] path = words[0].Split('.');
        if (path.Length != 3)
        {
            return "usage: set OBJECT.COMPONENT.FIELD VALUE";
        }
        var go = GameObject.Find(path[0]);
        // The component is matched by its short type name. If several share that name, the first
        // one the object lists is used.
        var component = go == null ? null : go.GetComponents<Component>().FirstOrDefault(c => c.GetType().Name == path[1]);
        if (component == null)
        {
            return "no " + path[0] + "." + path[1];
        }
        const BindingFlags flags = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;
        // Public and non-public, instance and static members are all searched, and a field wins
        // over a property of the same name.
        FieldInfo field = component.GetType().GetField(path[2], flags);
        PropertyInfo property = field == null ? component.GetType().GetProperty(path[2], flags) : null;
        Type type = field != null ? field.FieldType : property != null ? property.PropertyType : null;
        if (type == null)
        {
            return "no field " + path[2];
        }
        string text = words.Length > 1 ? words[1] : string.Empty;
        object value;
        try
        {
            // Convert.ChangeType handles strings, numbers and bools. A type such as Vector3, or
            // text like "abc" for an int, throws and gets the "cannot read" answer. Example: "set
            // Game.Game.worldname island" sets worldname to "island".
            value = Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
        }
        catch (Exception)
        {
            return "cannot read \"" + text + "\" as " + type.Name;
        }
        if (field != null)
        {
            field.SetValue(component, value);
        }
        else
        {
            property.SetValue(component, value);
        }
        return string.Empty;
    }

    /// <summary>
    /// The screen: each active object with its position and any text it shows, rich-text colour
    /// tags left out as the screen leaves them out.
    /// </summary>
    static string Show()
    {
        var screen = new StringBuilder();
        // The header reads like "-- TitleScreen at 3.50 s": the seconds since the level loaded,
        // with two decimals.
        screen.AppendLine("-- " + UnityEngine.SceneManagement.SceneManager.GetActiveScene().name + " at " + Time.timeSinceLevelLoad.ToString("F2", CultureInfo.InvariantCulture) + " s");
        foreach (var go in UnityEngine.Object.FindObjectsOfType<GameObject>())
        {
            screen.Append(go.name + " " + go.transform.position);
            var text = go.GetComponent<TextMesh>();
            if (text != null && text.text.Length > 0)
            {
                // "<color=#ff0>Play</color>" followed by a newline and "now" becomes "Play\nnow",
                // with the newline written as backslash-n, so each object stays on one output
                // line.
                screen.Append(" \"" + Regex.Replace(text.text, "</?color[^>]*>", string.Empty).Replace("\n", "\\n") + "\"");
            }
            screen.AppendLine();
        }
        return screen.ToString();
    }
}
