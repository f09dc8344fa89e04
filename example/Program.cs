// The start: does the engine player's part. It registers the game's scenes, loads "Start", runs the frame loop
// in real time and reads one command a line from standard input (see README).
using System;
using System.Collections.Concurrent;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Object = UnityEngine.Object;
using Pointer = UnityEngine.EventSystems.Pointer;

public static class Program
{
    public static int Main()
    {
        Scenes.Register();
        EngineLoop.LoadSceneNow("Start");
        var lines = new BlockingCollection<string>();
        new Thread(() =>
        {
            string line;
            while ((line = System.Console.ReadLine()) != null) lines.Add(line);
            lines.CompleteAdding();
        }) { IsBackground = true }.Start();
        while (!EngineLoop.QuitRequested)
        {
            if (lines.TryTake(out string line, 20))
            {
                System.Console.WriteLine("> " + line);
                Run(line);
            }
            else if (lines.IsCompleted) break;
            EngineLoop.Step();
        }
        // As the engine does when the game quits, every object goes (OnDestroy).
        EngineLoop.Reset();
        return 0;
    }

    // One command: call, click, down/drag/up, key, hold, release, wait, print, set, texts, scene, quit.
    public static void Run(string line)
    {
        string[] words = Split(line);
        if (words.Length == 0) return;
        try
        {
            switch (words[0])
            {
                case "call": Call(words[1], words.Skip(2).ToArray()); break;
                case "click": Click(Scenes.Find(words[1])); break;
                case "down": Pointer.Down(Scenes.TouchTarget(), Point(words), PointerId(words)); break;
                case "drag": Pointer.Drag(Scenes.TouchTarget(), Point(words), PointerId(words)); break;
                case "up": Pointer.Up(Scenes.TouchTarget(), Point(words), PointerId(words)); break;
                case "key": Input.PressKey(Key(words[1])); break;
                case "hold": Input.HoldKey(Key(words[1]), true); break;
                case "release": Input.HoldKey(Key(words[1]), false); break;
                case "wait": EngineLoop.Run(float.Parse(words[1], CultureInfo.InvariantCulture)); break;
                case "print": System.Console.WriteLine(Show(Scenes.Value(words[1]))); break;
                case "set": Set(words[1], string.Join(" ", words.Skip(2))); break;
                case "texts": foreach (Text t in Object.FindObjectsOfType<Text>().Where(t => !string.IsNullOrEmpty(t.text))) System.Console.WriteLine(t.name + ": " + t.text); break;
                case "scene": System.Console.WriteLine(EngineLoop.ActiveScene); break;
                case "quit": Application.Quit(); break;
                default: System.Console.WriteLine("unknown command: " + words[0]); break;
            }
        }
        catch (Exception e)
        {
            System.Console.WriteLine("command failed: " + (e.InnerException ?? e).Message);
        }
    }

    // A tap: the pointer handlers and buttons, and OnMouseDown for an object with a collider.
    static void Click(GameObject go)
    {
        Pointer.Click(go);
        if (go.GetComponent<Collider>() != null) go.SendMessage("OnMouseDown");
    }

    static string[] Split(string line) =>
        line.Split('"').SelectMany((part, i) => i % 2 == 1 ? new[] { part } : part.Split(' ', StringSplitOptions.RemoveEmptyEntries)).ToArray();

    // call Type.Method args: the method that a button names, on the scene's first active component of that type.
    static void Call(string target, string[] args)
    {
        int dot = target.LastIndexOf('.');
        Type type = Scenes.Type(target.Substring(0, dot));
        object obj = Scenes.Component(target.Substring(0, dot));
        MethodInfo method = (obj?.GetType() ?? type).GetMethods(BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.FlattenHierarchy)
            .First(m => m.Name == target.Substring(dot + 1) && m.GetParameters().Length >= args.Length
                && m.GetParameters().Skip(args.Length).All(p => p.HasDefaultValue));
        object[] values = method.GetParameters().Select((p, i) => i < args.Length ? Convert(args[i], p.ParameterType) : p.DefaultValue).ToArray();
        object result = method.Invoke(method.IsStatic ? null : obj, values);
        if (method.ReturnType != typeof(void)) System.Console.WriteLine(Show(result));
    }

    // set Class.member...member value: what a player types into a field or where a slider is dragged.
    static void Set(string path, string text)
    {
        int dot = path.LastIndexOf('.');
        object owner = Scenes.Value(path.Substring(0, dot));
        MemberInfo m = Scenes.Member(owner?.GetType() ?? Scenes.Type(path.Substring(0, dot)), path.Substring(dot + 1));
        if (m is FieldInfo f) f.SetValue(owner, Convert(text, f.FieldType));
        else ((PropertyInfo)m).SetValue(owner, Convert(text, ((PropertyInfo)m).PropertyType));
    }

    static object Convert(string text, Type type) => type.IsEnum ? Enum.Parse(type, text) : System.Convert.ChangeType(text, type, CultureInfo.InvariantCulture);

    static Vector2 Point(string[] w) => new Vector2(float.Parse(w[1], CultureInfo.InvariantCulture), float.Parse(w[2], CultureInfo.InvariantCulture));
    static int PointerId(string[] w) => w.Length > 3 ? int.Parse(w[3]) : 0;
    static KeyCode Key(string name) => (KeyCode)Enum.Parse(typeof(KeyCode), name, true);

    static string Show(object value) =>
        value is System.Collections.IEnumerable list && !(value is string) ? "[" + string.Join(", ", list.Cast<object>()) + "]" : "" + value;
}
