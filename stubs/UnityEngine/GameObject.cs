// Stand-in for the Unity engine (a host program, not rebuilt here): GameObject, its components, activation,
// GameObject.Find (active objects only, by name or path) and SendMessage (how the Android side talks to it).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal RectTransform transformField;
        internal List<Component> components = new List<Component>();
        internal bool activeSelfField = true;
        internal bool isPrefab;
        internal bool dontDestroyOnLoad;
        internal bool dying;

        public int layer;
        public string tag = "Untagged";

        public GameObject(string name)
        {
            this.name = name;
            // Every object gets a RectTransform here, while a GameObject made in Unity gets a
            // plain Transform, so a lookup for RectTransform that gives null in Unity finds one
            // here.
            transformField = new RectTransform();
            transformField.ownerObject = this;
            components.Add(transformField);
            World.objects.Add(this);
        }

        internal void Check()
        {
            if (destroyed)
            {
                throw new MissingReferenceException("The object of type 'GameObject' has been destroyed but you are still trying to access it.");
            }
        }

        internal bool ActiveInHierarchy()
        {
            for (Transform t = transformField; t != null; t = t.parentField)
            {
                if (!t.ownerObject.activeSelfField)
                {
                    return false;
                }
            }
            return true;
        }

        internal Component GetComponentInternal(Type type)
        {
            foreach (Component c in components)
            {
                if (!c.destroyed && type.IsInstanceOfType(c))
                {
                    return c;
                }
            }
            return null;
        }

        public Transform transform
        {
            get { Check(); return transformField; }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        public bool activeSelf
        {
            get { Check(); return activeSelfField; }
        }

        public bool activeInHierarchy
        {
            get { Check(); return ActiveInHierarchy(); }
        }

        public void SetActive(bool value)
        {
            Check();
            World.SetActive(this, value);
        }

        public T AddComponent<T>() where T : Component
        {
            Check();
            return (T)World.AddComponent(this, typeof(T));
        }

        public T GetComponent<T>()
        {
            Check();
            Component c = GetComponentInternal(typeof(T));
            if (c == null)
            {
                return default(T);
            }
            return (T)(object)c;
        }

        public Component GetComponent(Type type)
        {
            Check();
            return GetComponentInternal(type);
        }

        public void SendMessage(string methodName, object value)
        {
            Check();
            World.SendMessage(this, methodName, value);
        }

        public static GameObject Find(string name)
        {
            return World.Find(name);
        }
    }
}
