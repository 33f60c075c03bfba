// Stand-in for the Unity engine, which can't be had here: only the members that the plug-in,
// the example and the tests call. It calls nothing by itself; the host sends each message.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;

namespace UnityEngine
{
    public class Object
    {
        public virtual string name { get; set; }
    }

    public class GameObject : Object
    {
        readonly List<Component> components = new List<Component>();
        public Transform transform { get; }
        public bool activeSelf { get; private set; } = true;

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            var component = (Component)Activator.CreateInstance(type);
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public void SetActive(bool value) => activeSelf = value;

        /// <summary>Calls the method of that name, public or private, on each component.</summary>
        public void SendMessage(string methodName)
        {
            // Unity by default logs an error when no component has the method; a component without
            // it is skipped silently here.
            foreach (var component in components.ToList())
            {
                component.GetType()
                    .GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                    ?.Invoke(component, null);
            }
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class MonoBehaviour : Component
    {
    }

    public class Transform : Component, IEnumerable
    {
        readonly List<Transform> children = new List<Transform>();

        /// <summary>
        /// Unlike Unity, the child stays listed under any former parent, and a null parent throws
        /// instead of making the object a root.
        /// </summary>
        public void SetParent(Transform parent) => parent.children.Add(this);

        /// <summary>
        /// Only direct children with exactly that name match; Unity's Find also follows paths
        /// separated by slashes.
        /// </summary>
        public Transform Find(string name) => children.Find(child => child.name == name);

        public IEnumerator GetEnumerator() => children.GetEnumerator();
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    // Reads the placeholder's text form: an asset element per path holding one object element,
    // which names its components and active state and nests its children.
    public class AssetBundle : Object
    {
        string text;

        public static AssetBundle LoadFromStream(Stream stream) =>
            new AssetBundle { text = new StreamReader(stream).ReadToEnd() };

        public T LoadAsset<T>(string name) where T : Object
        {
            var asset = XElement.Parse(text).Elements("asset")
                .FirstOrDefault(element => (string)element.Attribute("path") == name);
            return asset == null ? null : Build(asset.Element("object")) as T;
        }

        static GameObject Build(XElement element)
        {
            var gameObject = new GameObject((string)element.Attribute("name"));
            gameObject.SetActive((bool?)element.Attribute("active") ?? true);
            var components = (string)element.Attribute("components") ?? "";
            foreach (var type in components.Split(' ', StringSplitOptions.RemoveEmptyEntries))
            {
                gameObject.AddComponent(typeof(AssetBundle).Assembly.GetType(type, true));
            }
            foreach (var child in element.Elements("object"))
            {
                Build(child).transform.SetParent(gameObject.transform);
            }
            return gameObject;
        }
    }
}
