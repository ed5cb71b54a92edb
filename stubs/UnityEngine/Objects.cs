// Plain stand-in for the Unity engine, which can't run here: the world's objects, their life
// cycle and the frame loop that the engine drives. No rendering, no collision detection.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine;

public class Object
{
    public string name { get; set; }

    /// <summary>
    /// Only a GameObject can be cloned here: a component passed as original makes Clone throw,
    /// while Unity clones that component's object and returns the copy of the component.
    /// </summary>
    public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
    {
        var clone = Clone(original as GameObject, parent);
        clone.name += "(Clone)";
        clone.transform.position = position;
        clone.transform.rotation = rotation;
        clone.Wake();
        return clone as T;
    }

    static GameObject Clone(GameObject source, Transform parent)
    {
        var clone = new GameObject(source.name) { tag = source.tag, activeSelf = source.activeSelf };
        clone.transform.position = source.transform.position;
        clone.transform.rotation = source.transform.rotation;
        clone.transform.parent = parent;
        foreach (var component in source.components.Where(c => !(c is Transform)))
            clone.components.Add(component.CloneFor(clone));
        foreach (var child in source.transform.children.ToList())
            Clone(child.gameObject, clone.transform);
        return clone;
    }

    /// <summary>
    /// Removes the object at once and ignores anything but a GameObject, so destroying a component
    /// does nothing; Unity delays destruction to the end of the frame and removes a destroyed
    /// component.
    /// </summary>
    public static void Destroy(Object obj)
    {
        if (obj is GameObject gameObject)
            gameObject.Remove();
    }

    public static void DestroyObject(Object obj) => Destroy(obj);

    public static void DontDestroyOnLoad(Object target) => ((GameObject)target).kept = true;
}

public sealed class GameObject : Object
{
    public string tag = "Untagged";
    public Transform transform { get; }
    public bool activeSelf { get; internal set; } = true;
    internal readonly List<Component> components = new();
    internal bool kept;

    public GameObject(string name)
    {
        this.name = name;
        transform = Attach(new Transform());
        Engine.objects.Add(this);
    }

    public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

    public T AddComponent<T>() where T : Component, new()
    {
        var component = Attach(new T());
        Wake();
        return component;
    }

    /// <summary>
    /// Only sets the flag and wakes behaviours not yet awoken; Unity also calls OnEnable and
    /// OnDisable.
    /// </summary>
    public void SetActive(bool value)
    {
        activeSelf = value;
        Wake();
    }

    public static GameObject Find(string name) => Engine.objects.FirstOrDefault(g => g.name == name && g.Live);

    /// <summary>For the host: calls that method on each behaviour, as the engine delivers collisions.</summary>
    public void SendMessage(string methodName, object value)
    {
        foreach (var behaviour in components.OfType<MonoBehaviour>().ToList())
            behaviour.Call(methodName, value);
    }

    T Attach<T>(T component) where T : Component
    {
        component.gameObject = this;
        components.Add(component);
        return component;
    }

    internal bool Live => activeSelf && Engine.objects.Contains(this) && (transform.parent == null || transform.parent.gameObject.Live);

    internal void Wake()
    {
        foreach (var behaviour in components.OfType<MonoBehaviour>().ToList())
            if (Live && !behaviour.awoken)
            {
                behaviour.awoken = true;
                behaviour.Call("Awake");
            }
        foreach (var child in transform.children.ToList())
            child.gameObject.Wake();
    }

    internal void Remove()
    {
        Engine.objects.Remove(this);
        transform.parent = null;
        foreach (var child in transform.children.ToList())
            child.gameObject.Remove();
    }
}

public class Component : Object
{
    public GameObject gameObject { get; internal set; }
    public Transform transform => gameObject.transform;

    public T GetComponent<T>() => gameObject.GetComponent<T>();

    internal Component CloneFor(GameObject owner)
    {
        var clone = (Component)MemberwiseClone();
        clone.gameObject = owner;
        if (clone is MonoBehaviour behaviour)
            behaviour.awoken = behaviour.started = false;
        return clone;
    }
}

public class MonoBehaviour : Component
{
    internal bool awoken, started;

    public void Invoke(string methodName, float time) => Engine.invokes.Add((this, methodName, Engine.time + time));

    internal void Call(string method, params object[] args) =>
        GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(this, args);
}

public class Transform : Component
{
    /// <summary>
    /// A plain world position not tied to the parent, so moving a parent leaves its children in
    /// place, unlike Unity, where children move with it.
    /// </summary>
    public Vector3 position;
    public Quaternion rotation = Quaternion.identity;
    internal readonly List<Transform> children = new();
    Transform parentTransform;

    public Transform parent
    {
        get => parentTransform;
        set
        {
            parentTransform?.children.Remove(this);
            parentTransform = value;
            value?.children.Add(this);
        }
    }

    public int childCount => children.Count;
    public Vector3 up => rotation * new Vector3(0, 1, 0);

    public Transform GetChild(int index) => children[index];

    public void Rotate(Vector3 eulers) => rotation = rotation * Quaternion.Euler(eulers.x, eulers.y, eulers.z);
}

/// <summary>For the host: the world and one frame of the engine's loop.</summary>
public static class Engine
{
    internal static readonly List<GameObject> objects = new();
    internal static readonly List<(MonoBehaviour behaviour, string method, double due)> invokes = new();
    internal static double time;

    public static void Frame(float seconds)
    {
        Time.deltaTime = seconds * Time.timeScale;
        time += Time.deltaTime;
        List<MonoBehaviour> waiting;
        while ((waiting = Live<MonoBehaviour>().Where(b => !b.started).ToList()).Count > 0)
            foreach (var behaviour in waiting.Where(b => b.gameObject.Live))
            {
                behaviour.started = true;
                behaviour.Call("Start");
            }
        foreach (var behaviour in Live<MonoBehaviour>().Where(b => b.started))
            if (behaviour.gameObject.Live)
                behaviour.Call("Update");
        foreach (var invoke in invokes.Where(i => i.due <= time + 1e-4).ToList())
        {
            invokes.Remove(invoke);
            if (objects.Contains(invoke.behaviour.gameObject))
                invoke.behaviour.Call(invoke.method);
        }
        foreach (var body in Live<Rigidbody>())
            body.transform.position += body.velocity * Time.deltaTime;
        Input.EndFrame();
    }

    static List<T> Live<T>() => objects.Where(g => g.Live).SelectMany(g => g.components.OfType<T>()).ToList();
}
