// Stand-in for the Unity engine (a host program, not rebuilt here): Component, Behaviour (enabled),
// MonoBehaviour (the game's scripts: coroutines by enumerator and by name, Invoke by method name),
// Coroutine and WaitForSeconds. The messages (Awake, OnEnable, Start, Update, ...) are sent by World.
using System;
using System.Collections;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject ownerObject;

        internal override bool IsDestroyed()
        {
            return destroyed || (!ReferenceEquals(ownerObject, null) && ownerObject.destroyed);
        }

        internal void Check()
        {
            if (IsDestroyed())
            {
                throw new MissingReferenceException("The object of type '" + GetType().Name + "' has been destroyed but you are still trying to access it.");
            }
        }

        public override string name
        {
            get { return ReferenceEquals(ownerObject, null) ? "" : ownerObject.name; }
            set
            {
                if (!ReferenceEquals(ownerObject, null))
                {
                    ownerObject.name = value;
                }
            }
        }

        public GameObject gameObject
        {
            get { Check(); return ownerObject; }
        }

        public Transform transform
        {
            get { Check(); return ownerObject.transformField; }
        }

        public T GetComponent<T>()
        {
            Check();
            return ownerObject.GetComponent<T>();
        }
    }

    public class Behaviour : Component
    {
        internal bool enabledField = true;

        public bool enabled
        {
            get { return enabledField; }
            set { World.SetEnabled(this, value); }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken;
        internal bool onEnableCalled;
        internal bool started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return World.StartCoroutine(this, routine, null);
        }

        public Coroutine StartCoroutine(string methodName)
        {
            return World.StartCoroutineByName(this, methodName);
        }

        public void StopCoroutine(string methodName)
        {
            World.StopCoroutine(this, methodName);
        }

        public void Invoke(string methodName, float time)
        {
            World.Invoke(this, methodName, time, 0f, false);
        }

        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            World.Invoke(this, methodName, time, repeatRate, true);
        }

        public void CancelInvoke(string methodName)
        {
            World.CancelInvoke(this, methodName);
        }

        public bool IsInvoking(string methodName)
        {
            return World.invokes.Exists(e => ReferenceEquals(e.owner, this) && !e.cancelled && e.methodName == methodName);
        }
    }

    public sealed class Coroutine
    {
        internal MonoBehaviour behaviour;
        internal IEnumerator routine;
        internal string methodName;
        internal bool finished;
        internal int yieldFrame;
        internal double waitUntil;
        internal Coroutine waitFor;

        internal Coroutine()
        {
        }
    }

    public sealed class WaitForSeconds
    {
        internal float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }
}
