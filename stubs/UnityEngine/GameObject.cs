// Stand-in for the Unity engine: GameObject, its components and the scene lookups.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal List<Component> components = new List<Component>();
        bool m_Active = true;

        public string tag = "Untagged";
        public int layer;
        public Transform transform { get; internal set; }

        public GameObject() : this("New Game Object") { }
        public GameObject(string name)
        {
            this.name = name;
            Engine.Register(this);
            transform = new Transform();
            Engine.AddComponent(this, transform);
        }

        // Unity 3: each object has its own flag; an active child of an inactive parent still runs.
        public bool active
        {
            get { return m_Active; }
            set
            {
                if (m_Active == value) return;
                m_Active = value;
                if (value) Engine.Activated(this);
            }
        }

        public void SetActiveRecursively(bool state)
        {
            active = state;
            foreach (Transform child in transform) child.gameObject.SetActiveRecursively(state);
        }

        /// <summary>
        /// A tag that is not defined just compares unequal here, unlike Unity, which reports an
        /// error for it.
        /// </summary>
        public bool CompareTag(string tag) { return this.tag == tag; }

        public Component AddComponent(Type componentType)
        {
            Component c = (Component)Activator.CreateInstance(componentType, true);
            Engine.AddComponent(this, c);
            return c;
        }
        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component GetComponent(Type type)
        {
            foreach (Component c in components) if (type.IsInstanceOfType(c)) return c;
            return null;
        }
        public Component GetComponent(string type)
        {
            foreach (Component c in components) if (c.GetType().Name == type) return c;
            return null;
        }
        public T GetComponent<T>() where T : Component { return (T)GetComponent(typeof(T)); }

        // Depth first, active objects only.
        public Component GetComponentInChildren(Type type)
        {
            if (!m_Active) return null;
            Component c = GetComponent(type);
            if (c != null) return c;
            foreach (Transform child in transform)
            {
                c = child.gameObject.GetComponentInChildren(type);
                if (c != null) return c;
            }
            return null;
        }
        // An array of the type asked for, as Unity's (so that a cast to it works).
        public Component[] GetComponentsInChildren(Type type)
        {
            List<Component> found = new List<Component>();
            CollectInChildren(type, found);
            Component[] typed = (Component[])Array.CreateInstance(type, found.Count);
            found.CopyTo(typed);
            return typed;
        }
        void CollectInChildren(Type type, List<Component> found)
        {
            if (!m_Active) return;
            foreach (Component c in components) if (type.IsInstanceOfType(c)) found.Add(c);
            foreach (Transform child in transform) child.gameObject.CollectInChildren(type, found);
        }

        public Animation animation { get { return (Animation)GetComponent(typeof(Animation)); } }
        public AudioSource audio { get { return (AudioSource)GetComponent(typeof(AudioSource)); } }
        public Camera camera { get { return (Camera)GetComponent(typeof(Camera)); } }
        public Renderer renderer { get { return (Renderer)GetComponent(typeof(Renderer)); } }
        public Collider collider { get { return (Collider)GetComponent(typeof(Collider)); } }

        /// <summary>
        /// Only each object's own name is compared, so a path such as "a/b" finds nothing here,
        /// while Unity's Find follows such a path down the hierarchy.
        /// </summary>
        public static GameObject Find(string name)
        {
            foreach (GameObject go in Engine.objects) if (go.m_Active && !go.destroyed && go.name == name) return go;
            return null;
        }
        public static GameObject FindWithTag(string tag)
        {
            foreach (GameObject go in Engine.objects) if (go.m_Active && !go.destroyed && go.tag == tag) return go;
            return null;
        }

        public void SendMessage(string methodName) { Engine.SendMessage(this, methodName, null, false); }
        public void SendMessage(string methodName, object value) { Engine.SendMessage(this, methodName, value, false); }
        public void BroadcastMessage(string methodName) { Engine.SendMessage(this, methodName, null, true); }
        public void BroadcastMessage(string methodName, object parameter) { Engine.SendMessage(this, methodName, parameter, true); }
    }
}
