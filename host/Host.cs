// The host: starts the program as the engine would and runs the player's commands, one a line.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.CrossPlatformInput;

public static class Host
{
    const BindingFlags Any = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;
    static Dictionary<FieldInfo, object> gameStatics;

    /// <summary>A fresh start: engine, saved keys and the game's static fields as a new process has them, then the menu.</summary>
    public static void Start()
    {
        Engine.Reset();
        PlayerPrefs.Reload();
        ResetGameStatics();
        Engine.SetLayerName(8, "Grass");
        Engine.SetLayerName(9, "Forest");
        Engine.SetLayerName(12, "Ground");
        Engine.RegisterScene("menu", MenuScene.Build);
        Engine.RegisterScene("game", GameScene.Build);
        Engine.LoadFirstScene("menu");
    }

    // The game's static fields go back to the values they had at the first start.
    static void ResetGameStatics()
    {
        var fields = typeof(StaticData).Assembly.GetTypes().Where(t => !t.ContainsGenericParameters)
            .SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            .Where(f => !f.IsLiteral && !f.IsInitOnly);
        if (gameStatics == null) gameStatics = fields.ToDictionary(f => f, f => f.GetValue(null));
        else foreach (var p in gameStatics) p.Key.SetValue(null, p.Value);
    }

    /// <summary>Runs one command; false when the program should end.</summary>
    public static bool Execute(string line, TextWriter output)
    {
        var words = Regex.Matches(line, "\"([^\"]*)\"|\\S+").Select(m => m.Groups[1].Success ? m.Groups[1].Value : m.Value).ToArray();
        if (words.Length == 0) return true;
        try
        {
            switch (words[0])
            {
                case "quit": return false;
                case "tap": Tap(words[1], output); break;
                case "stick":
                    CrossPlatformInputManager.SetAxis("Horizontal", float.Parse(words[1], CultureInfo.InvariantCulture));
                    CrossPlatformInputManager.SetAxis("Vertical", float.Parse(words[2], CultureInfo.InvariantCulture));
                    break;
                case "key":
                    KeyCode key;
                    if (!Enum.TryParse(words[1], out key)) output.WriteLine("unknown key " + words[1]);
                    else
                    {
                        Input.PressKey(key);
                        Engine.Frame();
                    }
                    break;
                case "wait": Engine.Run(float.Parse(words[1], CultureInfo.InvariantCulture)); break;
                case "look": foreach (var root in Engine.Roots()) Look(root.transform, output); break;
                case "call": Call(words[1], words[2], words.Length > 3 ? words[3] : null, output); break;
                default: output.WriteLine("unknown command: " + words[0]); break;
            }
        }
        catch (Exception e) when (e is IndexOutOfRangeException || e is FormatException || e is InvalidCastException || e is OverflowException)
        {
            output.WriteLine("cannot run '" + line + "': " + e.Message);
        }
        return !Engine.QuitRequested;
    }

    static void Tap(string name, TextWriter output)
    {
        var button = Engine.Roots().SelectMany(r => r.GetComponentsInChildren<Button>())
            .FirstOrDefault(b => b.name == name && b.enabled);
        if (button == null) output.WriteLine("no active button " + name);
        else if (!button.interactable) output.WriteLine(name + " is not interactable");
        else
        {
            button.onClick.Invoke();
            Engine.Frame();
        }
    }

    static void Call(string name, string method, string arg, TextWriter output)
    {
        var go = Engine.FindAnywhere(name);
        if (go == null)
        {
            output.WriteLine("no object " + name);
            return;
        }
        int count = arg == null ? 0 : 1;
        foreach (var c in go.GetComponents<Component>())
        {
            // The editor's menu item comes before a method of the same name (Spawner: Spawn).
            var m = c.GetType().GetMethods(Any).OrderBy(x => x.GetCustomAttribute<ContextMenu>()?.menuItem == method ? 0 : 1)
                .FirstOrDefault(x => (x.Name == method || x.GetCustomAttribute<ContextMenu>()?.menuItem == method)
                && x.GetParameters().Length >= count && x.GetParameters().Skip(count).All(p => p.HasDefaultValue));
            if (m == null) continue;
            var ps = m.GetParameters();
            var args = ps.Select((p, i) => i < count ? ToType(arg, p.ParameterType) : p.DefaultValue).ToArray();
            try
            {
                var result = m.Invoke(m.IsStatic ? null : c, args);
                if (m.ReturnType != typeof(void)) output.WriteLine(result ?? "null");
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
            Engine.Frame();
            return;
        }
        output.WriteLine(name + " has no method " + method);
    }

    static object ToType(string arg, Type type)
    {
        object value;
        if (!type.IsEnum) return System.Convert.ChangeType(arg, type, CultureInfo.InvariantCulture);
        if (Enum.TryParse(type, arg, true, out value)) return value;
        throw new FormatException("no " + type.Name + " " + arg);
    }

    // One line per element of an active object, then its children, in hierarchy order.
    static void Look(Transform t, TextWriter output)
    {
        if (!t.gameObject.activeSelf) return;
        foreach (var c in t.GetComponents<Component>())
        {
            var text = Describe(c);
            if (text != null) output.WriteLine(t.name + ": " + text);
        }
        for (int i = 0; i < t.childCount; i++) Look(t.GetChild(i), output);
    }

    static string Describe(Component c)
    {
        if (c is Behaviour b && !b.enabled) return null;
        switch (c)
        {
            case Text text: return "Text \"" + text.text.Replace("\n", "\\n") + "\"";
            case TextMesh mesh: return "TextMesh \"" + mesh.text.Replace("\n", "\\n") + "\"";
            case Button button: return "Button " + (button.interactable ? "interactable" : "not interactable");
            case Image image:
                if (image.color.a <= 0f) return null;
                return string.Format(CultureInfo.InvariantCulture, "Image sprite={0} fill={1:F2} color={2}",
                    image.sprite ? image.sprite.name : "none", image.fillAmount, image.color);
            case Slider slider: return "Slider " + slider.value.ToString("F2", CultureInfo.InvariantCulture);
            case Rigidbody body: return "at " + body.transform.position + " facing " + Mathf.RoundToInt(body.transform.eulerAngles.y) % 360;
            case MobileControlRig rig: return "stick " + (rig.stickShown ? "shown" : "hidden");
        }
        return null;
    }
}
