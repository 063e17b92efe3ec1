// The start: plays the part of the Unity player. It builds the content, registers the scenes,
// loads the first one and runs the frame loop, reading one command a line from standard input.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Program
{
    public static void Main()
    {
        Run(Console.In);
    }

    public static void Run(TextReader input)
    {
        Start();
        string line;
        while (!Engine.Quitting && (line = input.ReadLine()) != null) Command(line);
        Console.Out.Flush();
    }

    /// <summary>Builds the content, registers the scenes and loads the first one.</summary>
    public static void Start()
    {
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        string seed = Environment.GetEnvironmentVariable("RANDOM_SEED");
        if (!string.IsNullOrEmpty(seed)) UnityEngine.Random.InitState(int.Parse(seed));
        Content.Build();
        Scenes.Register();
        SceneManager.LoadScene(0);
        Engine.Frame();
    }

    /// <summary>Runs one typed command; one that fails prints an error line.</summary>
    public static void Command(string line)
    {
        line = line.Trim();
        if (line.Length == 0 || line.StartsWith("#")) return;
        try
        {
            if (Execute(line)) Engine.Frame();
        }
        catch (Exception e)
        {
            Console.WriteLine("error: " + (e is TargetInvocationException && e.InnerException != null ? e.InnerException : e).Message);
        }
    }

    /// <summary>Runs one command; true when one frame should follow it.</summary>
    private static bool Execute(string line)
    {
        string[] words = line.Split(new[] { ' ' }, 2);
        string rest = words.Length > 1 ? words[1].Trim() : null;
        switch (words[0])
        {
            case "wait":
                int frames = (int)Math.Round(float.Parse(rest, CultureInfo.InvariantCulture) / Engine.Step);
                for (int i = 0; i < frames && !Engine.Quitting; i++) Engine.Frame();
                return false;
            case "show": Show(); return false;
            case "key": Input.Press(); return true;
            case "click": Find<Button>(rest).onClick.Invoke(); return true;
            case "press": Find<EventTrigger>(rest).Fire(EventTriggerType.PointerDown); return true;
            case "release": Find<EventTrigger>(rest).Fire(EventTriggerType.PointerUp); return true;
            case "tap": Find<EventTrigger>(rest).Fire(EventTriggerType.PointerClick); return true;
            case "type":
                string[] parts = (rest ?? "").Split(new[] { ' ' }, 2);
                Find<Text>(parts[0]).text = parts.Length > 1 ? parts[1] : "";
                return true;
            default:
                Call(words[0], rest);
                return true;
        }
    }

    private static T Find<T>(string name) where T : Component
    {
        T found = Engine.WorldObjects().Where(go => go.name == name)
            .Select(go => go.GetComponent<T>()).FirstOrDefault(c => c != null);
        if (found == null) throw new ArgumentException("no active " + typeof(T).Name + " named " + name);
        return found;
    }

    /// <summary>Calls Type.Method [arg] on the loaded scene's component of that type, as a wired button would.</summary>
    private static void Call(string target, string arg)
    {
        int dot = target.LastIndexOf('.');
        if (dot < 0) throw new ArgumentException("unknown command " + target);
        string typeName = target.Substring(0, dot), methodName = target.Substring(dot + 1);
        Type type = new[] { typeof(Database).Assembly, typeof(GameObject).Assembly }
            .SelectMany(a => a.GetTypes()).FirstOrDefault(t => t.Name == typeName && typeof(Component).IsAssignableFrom(t));
        if (type == null) throw new ArgumentException("unknown type " + typeName);
        Component component = Engine.WorldObjects().Select(go => go.GetComponent(type)).FirstOrDefault(c => c != null);
        if (component == null) throw new ArgumentException("no " + typeName + " in the scene");
        int count = arg == null ? 0 : 1;
        MethodInfo method = type.GetMethods(BindingFlags.Instance | BindingFlags.Public)
            .FirstOrDefault(m => m.Name == methodName && m.GetParameters().Length == count);
        if (method == null) throw new ArgumentException("no public " + typeName + "." + methodName + " taking " + count + " argument(s)");
        object[] args = count == 0 ? new object[0] : new[] { Parse(arg, method.GetParameters()[0].ParameterType) };
        method.Invoke(component, args);
    }

    private static object Parse(string text, Type type)
    {
        if (type.IsEnum) return Enum.Parse(type, text, true);
        if (type == typeof(bool)) return bool.Parse(text);
        return Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
    }

    private static void Show()
    {
        Console.WriteLine("active scene " + SceneManager.GetActiveScene().name);
        foreach (GameObject go in Engine.WorldObjects())
        {
            Text text = go.GetComponent<Text>();
            if (text != null && text.enabled) Console.WriteLine(go.name + ": " + text.text);
            Image image = go.GetComponent<Image>();
            if (image != null && image.enabled)
                Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "{0}: image {1} fill {2:F3}", go.name,
                    image.sprite != null ? image.sprite.name : "none", image.fillAmount));
            if (go.CompareTag("Player")) Console.WriteLine("player " + go.name + " at " + go.transform.position);
        }
        foreach (string label in GUI.labels) Console.WriteLine("label: " + label);
        AudioSource music = SoundManager.Instance != null ? SoundManager.Instance.audioSource : null;
        if (music != null)
            Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "music: {0} volume {1:F2} {2}",
                music.clip != null ? music.clip.name : "none", music.volume, music.isPlaying ? "playing" : "not playing"));
    }
}
