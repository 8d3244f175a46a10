// Stand-in for the Unity engine (a host program, not rebuilt here): UnityEngine.Object, the base of every
// engine object: its name, the engine's null (a destroyed object compares == null and is false),
// Instantiate, Destroy (at the end of the frame), DestroyImmediate, DontDestroyOnLoad, FindObjectOfType.
using System;

namespace UnityEngine
{
    public class Object
    {
        string objectName = "";
        internal bool destroyed;

        public virtual string name
        {
            get { return objectName; }
            set { objectName = value; }
        }

        internal virtual bool IsDestroyed()
        {
            return destroyed;
        }

        internal static bool IsAlive(Object o)
        {
            return !ReferenceEquals(o, null) && !o.IsDestroyed();
        }

        public static bool operator ==(Object x, Object y)
        {
            bool xNull = !IsAlive(x);
            bool yNull = !IsAlive(y);
            if (xNull || yNull)
            {
                return xNull && yNull;
            }
            return ReferenceEquals(x, y);
        }

        public static bool operator !=(Object x, Object y)
        {
            return !(x == y);
        }

        public static implicit operator bool(Object exists)
        {
            return IsAlive(exists);
        }

        public override bool Equals(object other)
        {
            if (other != null && !(other is Object))
            {
                return false;
            }
            return this == (other as Object);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public override string ToString()
        {
            return name + " (" + GetType().FullName + ")";
        }

        /// <summary>
        /// Only a GameObject or a component (copied with its whole GameObject) can be instantiated
        /// here; any other Object throws, while Unity also copies assets such as ScriptableObjects.
        /// </summary>
        public static Object Instantiate(Object original)
        {
            return World.Instantiate(original, false, Vector3.zero, Quaternion.identity);
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            return World.Instantiate(original, true, position, rotation);
        }

        public static void Destroy(Object obj)
        {
            World.Destroy(obj);
        }

        public static void DestroyImmediate(Object obj)
        {
            World.DestroyNow(obj);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject;
            if (ReferenceEquals(go, null) && target is Component)
            {
                go = ((Component)target).ownerObject;
            }
            if (!IsAlive(go))
            {
                return;
            }
            if (go.transformField.parentField != null)
            {
                EngineHost.Emit("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects.");
                return;
            }
            go.dontDestroyOnLoad = true;
        }

        public static Object FindObjectOfType(Type type)
        {
            return World.FindObjectOfType(type);
        }
    }
}
