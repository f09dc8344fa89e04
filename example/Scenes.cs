// The start's scenes: each is built from the game's own classes, with the data file's values and blank
// placeholders for art and layout (the scene files themselves are not rebuilt).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using UnityEngine;
using UnityEngine.EventSystems;
using Object = UnityEngine.Object;

public static partial class Scenes
{
    static readonly Assembly game = typeof(UiManager).Assembly;
    static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };
    static readonly List<Component> built = new List<Component>();
    static readonly Dictionary<Component, Transform> holders = new Dictionary<Component, Transform>();
    public static JsonElement Data;
    public static MYCharacters Characters;

    public static void Register()
    {
        Data = JsonDocument.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "GameData.json"))).RootElement;
        Characters = ScriptableObject.CreateInstance<MYCharacters>();
        Apply(Characters, Data.GetProperty("MYCharacters"));
        EngineLoop.RegisterScene("Start", () => Build(BuildStart));
        EngineLoop.RegisterScene("GetPhone", () => { });
        EngineLoop.RegisterScene("Meno", () => Build(BuildMeno));
        EngineLoop.RegisterScene("Cheated", () => Build(BuildCheated));
        foreach (JsonElement ground in Data.GetProperty("MYNetworkLobbyManager").GetProperty("mySceneNames").EnumerateArray())
            EngineLoop.RegisterScene(ground.GetString(), () => Build(BuildPlay));
    }

    static void Build(Action build)
    {
        built.Clear();
        holders.Clear();
        build();
        foreach (Component c in built.ToList()) Fill(c, 0);
    }

    static void BuildStart()
    {
        VelmeRel.Alraren alraren = Make<VelmeRel.Alraren>("Alraren");
        alraren.waitOverlay = new GameObject("waitOverlay");
        alraren.waitOverlay.transform.SetParent(alraren.transform, false);
        alraren.waitOverlay.SetActive(false);
        Make<LoadFirstScene>("LoadFirstScene");
    }

    static void BuildCheated()
    {
        Make<CheatUi>("CheatUi");
    }

    // Makes an object with the component, gives it the data file's values (the index-th entry where the data
    // holds a list for that class) and keeps it for the placeholders that Build adds at the end.
    public static T Make<T>(string name = null, Transform parent = null, int index = 0) where T : Component
    {
        var go = new GameObject(name ?? typeof(T).Name);
        if (parent != null) go.transform.SetParent(parent, false);
        return Add<T>(go, index);
    }

    public static T Add<T>(GameObject go, int index = 0) where T : Component
    {
        T c = go.AddComponent<T>();
        if (Data.TryGetProperty(typeof(T).Name, out JsonElement values))
            Apply(c, values.ValueKind == JsonValueKind.Array ? values[index] : values);
        built.Add(c);
        return c;
    }

    public static int Count(string className) =>
        Data.TryGetProperty(className, out JsonElement v) && v.ValueKind == JsonValueKind.Array ? v.GetArrayLength() : 1;

    static IEnumerable<FieldInfo> Serialized(Type type) =>
        type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
            .Where(f => f.DeclaringType.Assembly == game && (f.IsPublic || f.IsDefined(typeof(SerializeField)))
                && !f.IsDefined(typeof(HideInInspector)) && !f.IsNotSerialized && !f.IsDefined(typeof(UnityEngine.Networking.SyncVarAttribute)));

    // The data file's values: a number for an array of engine objects is its length, a name is the object of that name.
    static void Apply(object target, JsonElement values)
    {
        foreach (JsonProperty p in values.EnumerateObject())
        {
            FieldInfo f = target.GetType().GetField(p.Name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            Type t = f.FieldType;
            if (t.IsArray && typeof(Object).IsAssignableFrom(t.GetElementType()) && p.Value.ValueKind == JsonValueKind.Number)
                f.SetValue(target, Array.CreateInstance(t.GetElementType(), p.Value.GetInt32()));
            else if (typeof(Object).IsAssignableFrom(t) && p.Value.ValueKind == JsonValueKind.String)
                f.SetValue(target, Named(p.Value.GetString(), t));
            else
                f.SetValue(target, p.Value.Deserialize(t, options));
        }
    }

    static Object Named(string name, Type type)
    {
        GameObject go = built.Select(c => c.gameObject).Concat(EngineLoop.AllObjects()).FirstOrDefault(g => g.name == name);
        return type == typeof(GameObject) ? go : go.GetComponent(type);
    }

    // The component's placeholders go under holder instead of under the component's own object.
    public static void PlaceholdersUnder(Component c, Transform holder) { holders[c] = holder; }

    // Blank placeholders for the references that the scene left empty: a child object named after the field.
    // A string left null is empty, as the engine's serializer makes it.
    static void Fill(Component c, int depth)
    {
        foreach (FieldInfo f in Serialized(c.GetType()))
        {
            Type t = f.FieldType;
            if (t == typeof(string) && f.GetValue(c) == null) f.SetValue(c, "");
            if (t.IsArray && typeof(Object).IsAssignableFrom(t.GetElementType()) && f.GetValue(c) is Array a)
            {
                for (int i = 0; i < a.Length; i++)
                    if (!(a.GetValue(i) as Object)) a.SetValue(Placeholder(t.GetElementType(), f.Name + i, c, depth), i);
            }
            else if (typeof(Object).IsAssignableFrom(t) && !(f.GetValue(c) as Object))
                f.SetValue(c, Placeholder(t, f.Name, c, depth));
        }
    }

    static Object Placeholder(Type type, string name, Component owner, int depth)
    {
        if (type == typeof(MYCharacters)) return Characters;
        if (typeof(ScriptableObject).IsAssignableFrom(type) || type.IsAbstract) return null;
        if (type.Assembly == game && typeof(Component).IsAssignableFrom(type))
        {
            Component existing = built.FirstOrDefault(type.IsInstanceOfType);
            if (existing != null) return existing;
            // Network objects (the players) are spawned at run time, never placeholders.
            if (typeof(UnityEngine.Networking.NetworkBehaviour).IsAssignableFrom(type)) return null;
        }
        if (!typeof(Component).IsAssignableFrom(type) && type != typeof(GameObject))
        {
            var asset = (Object)Activator.CreateInstance(type);
            asset.name = name;
            return asset;
        }
        var go = new GameObject(name);
        go.transform.SetParent(holders.TryGetValue(owner, out Transform holder) ? holder : owner.transform, false);
        go.SetActive(type == typeof(UnityEngine.UI.Text) || !Hidden(name));
        if (type == typeof(GameObject)) return go;
        if (typeof(UnityEngine.UI.Selectable).IsAssignableFrom(type)) go.AddComponent<UnityEngine.UI.Image>();
        Component c = go.AddComponent(type);
        if (type.Assembly == game && depth < 2)
        {
            built.Add(c);
            Fill(c, depth + 1);
        }
        return c;
    }

    // Panels, hints and pop-ups start hidden, as the game's own code shows them; a text shows with its panel.
    static bool Hidden(string name) =>
        new[] { "Panel", "Pannel", "Tutorial", "Tut", "Error", "Message", "Loading", "Ask", "Info", "Win", "Lose", "Hand" }.Any(name.Contains);

    public static GameObject Find(string name) =>
        EngineLoop.AllObjects().Where(g => g.activeInHierarchy).FirstOrDefault(g => g.name == name) ?? throw new ArgumentException("no active object " + name);

    public static GameObject TouchTarget() =>
        Object.FindObjectsOfType<MonoBehaviour>().OfType<IPointerDownHandler>().Cast<Component>().First().gameObject;

    public static Type Type(string name) =>
        game.GetTypes().FirstOrDefault(t => t.Name == name || t.FullName == name)
        ?? typeof(Object).Assembly.GetTypes().FirstOrDefault(t => (t.Name == name || t.FullName == name) && Reachable(t))
        ?? throw new ArgumentException("no class " + name);

    // What a player reaches: all but the stand-ins of outside libraries, whose switches (a purchase paid, an ad
    // available, the backend failing) are for tests alone; of those, the engine's and the phone that the game opens.
    public static bool Reachable(Type t) =>
        t.Assembly != typeof(Object).Assembly || (t.Namespace ?? "").StartsWith("UnityEngine") || t == typeof(GlimGames.Phone) || t == typeof(SytaVel.Phone);

    public static MemberInfo Member(Type t, string name)
    {
        const BindingFlags all = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;
        return t.GetMember(name, all).FirstOrDefault(m => Reachable(m.DeclaringType)) ?? throw new ArgumentException("no member " + name);
    }

    // The scene's first active component of the class (or null for a class's static members).
    public static object Component(string className)
    {
        Type type = Type(className);
        return typeof(Component).IsAssignableFrom(type)
            ? EngineLoop.AllObjects().Where(g => g.activeInHierarchy).Select(g => g.GetComponent(type)).FirstOrDefault(c => c != null)
            : null;
    }

    // Class.member.member...: a field or property path from the class's first component or its static members.
    public static object Value(string path)
    {
        string[] parts = path.Split('.');
        Type type = Type(parts[0]);
        object value = Component(parts[0]);
        int i = 1;
        for (; i < parts.Length; i++)
        {
            Type t = value?.GetType() ?? type;
            MemberInfo m = Member(t, parts[i]);
            value = m is FieldInfo f ? f.GetValue(value) : ((PropertyInfo)m).GetValue(value);
        }
        return value;
    }
}
