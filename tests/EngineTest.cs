using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts from a fresh engine, with the log kept, and builds its objects as their scene
/// would hold them.
/// </summary>
public abstract class EngineTest
{
    protected readonly List<string> logs = new List<string>();

    protected EngineTest()
    {
        Host.Reset();
        Application.logMessageReceived += (message, stack, type) => logs.Add(message);
    }

    static FieldInfo Field(Type type, string name)
    {
        for (; type != null; type = type.BaseType)
        {
            FieldInfo f = type.GetField(name, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
            if (f != null) return f;
        }
        throw new ArgumentException(name);
    }

    /// <summary>Sets fields as the scene's serialized data would, private ones included.</summary>
    protected static void Set(object target, params object[] pairs)
    {
        for (int i = 0; i < pairs.Length; i += 2) Field(target.GetType(), (string)pairs[i]).SetValue(target, pairs[i + 1]);
    }

    protected static T Get<T>(object target, string field) { return (T)Field(target.GetType(), field).GetValue(target); }

    protected static GameObject Node(string name, Transform parent = null, bool active = true)
    {
        var go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent, false);
        go.SetActive(active);
        return go;
    }

    protected static GameObject MainCamera()
    {
        GameObject cam = Node("Main Camera");
        cam.tag = "MainCamera";
        cam.AddComponent<Camera>();
        return cam;
    }

    protected static T Add<T>(string name, Transform parent = null) where T : Component
    {
        return Node(name, parent).AddComponent<T>();
    }

    /// <summary>Adds the component to an inactive object, sets its fields, then activates it, so
    /// that Awake and OnEnable see the fields set.</summary>
    protected static T Scene<T>(string name, params object[] fields) where T : Component
    {
        GameObject go = Node(name, null, false);
        T c = go.AddComponent<T>();
        Set(c, fields);
        go.SetActive(true);
        return c;
    }

    protected static void Frames(int count, float deltaTime = 1f / 60f)
    {
        for (int i = 0; i < count; i++) Host.Frame(deltaTime);
    }

    protected static string ActiveScene { get { return UnityEngine.SceneManagement.SceneManager.GetActiveScene().name; } }

    protected static void Click(Component button) { button.GetComponent<UnityEngine.UI.Button>().onClick.Invoke(); }
}
