// The start: does the Unity player's part. It creates the first scene (the title, or with
// --maptool the map tool's scene of the map-tool build), runs the frame loop in
// real time and reads typed lines on standard input, one command each:
//   press Class.Method [args]   calls that handler on the active object that carries Class
//                               (Class.field/Other.Method: on the Other that Class's field holds)
//                               (Class[N].Method: on the N-th such object, from 0)
//   wait SECONDS                runs frames
//   screen                      prints the open scene, the popup stack and each active object with its Text
//   quit                        ends (so does the end of input)
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
    public static void Main(string[] args)
    {
        Engine.RealTime = true;
        StartFirstScene(args.Contains("--maptool"));

        var lines = new BlockingCollection<string>();
        new Thread(() =>
        {
            string line;
            while ((line = Console.ReadLine()) != null) lines.Add(line);
            lines.CompleteAdding();
        }) { IsBackground = true }.Start();

        while (true)
        {
            if (lines.TryTake(out var line, 0))
            {
                if (!Execute(line.Trim())) break;
            }
            else if (lines.IsCompleted) break;
            else Engine.Frame();
        }
        Engine.Quit();
    }

    /// <summary>The game starts on the title; the map-tool build starts on the map tool's scene, which registers itself.</summary>
    static void StartFirstScene(bool mapTool)
    {
        if (mapTool) new GameObject("SceneMapTool").AddComponent<SceneMapTool>();
        else MonoSingleton<SceneControlManager>.Instance.LoadScene(SceneType.Title);
    }

    /// <summary>Runs one command; false when the player should end.</summary>
    public static bool Execute(string line)
    {
        if (line.Length == 0 || line.StartsWith("#")) return true;
        var parts = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        switch (parts[0])
        {
            case "quit":
                return false;
            case "wait":
                if (parts.Length < 2 || !float.TryParse(parts[1], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out var seconds))
                    Console.WriteLine("wait: give the seconds, e.g. wait 2");
                else Engine.Run(seconds);
                return true;
            case "screen":
                Screen();
                return true;
            case "press":
                if (parts.Length < 2 || !parts[1].Contains('.')) Console.WriteLine("press: give Class.Method, e.g. press SceneLobby.OnPressQuest");
                else Press(parts[1], parts.Skip(2).ToArray());
                return true;
            default:
                Console.WriteLine("unknown command: " + parts[0] + " (press, wait, screen, quit)");
                return true;
        }
    }

    static void Press(string target, string[] args)
    {
        int dot = target.LastIndexOf('.');
        string className = target.Substring(0, dot), methodName = target.Substring(dot + 1);
        // Owner.field/Class names the Class on the object that Owner's field holds, as a prefab's button carries its script.
        int slash = className.IndexOf('/');
        string fieldName = null, fieldClass = null;
        if (slash > 0)
        {
            fieldClass = className.Substring(slash + 1);
            fieldName = className.Substring(className.IndexOf('.') + 1, slash - className.IndexOf('.') - 1);
            className = className.Substring(0, className.IndexOf('.'));
        }
        // Class[N] names the N-th such object, counted from 0 in the order the objects were made.
        int index = 0, bracket = className.IndexOf('[');
        if (bracket > 0 && className.EndsWith("]") && int.TryParse(className.Substring(bracket + 1, className.Length - bracket - 2), out index))
            className = className.Substring(0, bracket);
        var component = Find(className, index);
        if (component == null)
        {
            Console.WriteLine("press: no active object carries " + className);
            return;
        }
        if (fieldName == null)
        {
            Invoke(component, methodName, args);
            return;
        }
        var field = component.GetType().GetField(fieldName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
        var type = typeof(SceneTitle).Assembly.GetTypes().FirstOrDefault(t => t.Name == fieldClass);
        if (field == null || type == null) Console.WriteLine("press: no field " + fieldName + " or class " + fieldClass);
        else Invoke(((field.GetValue(component) as GameObject) ?? ((Component)field.GetValue(component)).gameObject).GetComponent(type), methodName, args);
    }

    static MonoBehaviour Find(string className, int index)
    {
        return Engine.AllObjects()
            .Where(go => go.activeInHierarchy)
            .SelectMany(go => go.GetComponents<MonoBehaviour>())
            .Where(c => c.enabled && c.GetType().Name == className)
            .Skip(index).FirstOrDefault();
    }

    static void Invoke(Component component, string methodName, string[] args)
    {
        string className = component.GetType().Name;
        var method = component.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
            .FirstOrDefault(m => m.Name == methodName && m.GetParameters().Length == args.Length);
        if (method == null)
        {
            Console.WriteLine("press: " + className + " has no handler " + methodName + " taking " + args.Length + " argument(s)");
            return;
        }
        try
        {
            var values = method.GetParameters().Select((p, i) => Convert(args[i], p.ParameterType)).ToArray();
            method.Invoke(component, values);
        }
        catch (TargetInvocationException e) { UnityEngine.Debug.LogException(e.InnerException ?? e); }
        catch (Exception e) when (e is FormatException || e is ArgumentException || e is InvalidCastException) { Console.WriteLine("press: " + e.Message); }
    }

    static object Convert(string text, Type type)
    {
        if (text == "null" && !type.IsValueType) return null;
        if (type.IsEnum) return Enum.Parse(type, text, true);
        return System.Convert.ChangeType(text, type, System.Globalization.CultureInfo.InvariantCulture);
    }

    static void Screen()
    {
        var scenes = MonoSingleton<SceneControlManager>.Instance;
        Console.WriteLine("scene: " + (scenes.CurrentScene ? scenes.CurrentScene.GetType().Name : "(none)"));
        var popups = MonoSingleton<PopupManager>.Instance.Popups.Select(p => p.popupType + " (" + p.GetType().Name + ")").ToArray();
        Console.WriteLine("popups: " + (popups.Length == 0 ? "(none)" : string.Join(" > ", popups)));
        foreach (var root in Engine.AllObjects().Where(go => go.transform.parent == null && go.activeInHierarchy).ToArray())
            Print(root.transform, 1);
    }

    static void Print(Transform t, int depth)
    {
        var go = t.gameObject;
        if (!go.activeInHierarchy) return;
        if (go.name == Placeholders.SlotName)
        {
            foreach (Transform child in t) Print(child, depth);
            return;
        }
        var text = go.GetComponents<Text>().FirstOrDefault();
        string shown = text != null && !string.IsNullOrEmpty(text.text) ? ": \"" + text.text + "\"" : "";
        if (t.localPosition != Vector3.zero) shown += " @ " + t.localPosition;
        Console.WriteLine(new string(' ', depth * 2) + go.name + shown);
        foreach (Transform child in t) Print(child, depth + 1);
    }
}
