/*
 * Stand-in for UnityEngine.Events.UnityEvent and UnityEvent<T0>: a list of callbacks. Listeners
 * added from code (AddListener) live only on this instance, as in Unity. Persistent listeners are
 * the ones a scene sets in the inspector: they are kept as (target object, method name) pairs in
 * a serialized list, so Instantiate copies them and points them at the cloned targets, and only
 * they are counted by GetPersistentEventCount. A host or test that builds a scene adds them with
 * the stand-in-only AddPersistentListener(target.Method). Invoke calls the persistent listeners,
 * then the code ones.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    [Serializable]
    internal class PersistentCall
    {
        public Object target;
        public string methodName;
    }

    [Serializable]
    public abstract class UnityEventBase
    {
        [SerializeField] private List<PersistentCall> persistentCalls = new List<PersistentCall>();
        [NonSerialized] private List<Delegate> calls;

        public int GetPersistentEventCount()
        {
            return persistentCalls == null ? 0 : persistentCalls.Count;
        }

        // Stand-in only: records a listener as the inspector would. The delegate must be an
        // instance method of a UnityEngine.Object (a component or a GameObject).
        protected void AddPersistent(Delegate call)
        {
            Object target = call.Target as Object;
            if (ReferenceEquals(target, null))
                throw new ArgumentException("A persistent listener needs a UnityEngine.Object target.");
            if (persistentCalls == null)
                persistentCalls = new List<PersistentCall>();
            persistentCalls.Add(new PersistentCall { target = target, methodName = call.Method.Name });
        }

        protected void AddCall(Delegate call)
        {
            if (calls == null)
                calls = new List<Delegate>();
            calls.Add(call);
        }

        protected void RemoveCall(Delegate call)
        {
            if (calls != null)
                calls.Remove(call);
        }

        // The most derived method of that name and parameters, private ones of base classes too.
        private static MethodInfo FindMethod(Type type, string name, Type[] argTypes)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic
                                       | BindingFlags.DeclaredOnly;
            for (Type t = type; t != null; t = t.BaseType)
            {
                MethodInfo m = t.GetMethod(name, flags, null, argTypes, null);
                if (m != null)
                    return m;
            }
            return null;
        }

        protected Delegate[] CodeListeners()
        {
            return calls == null ? new Delegate[0] : calls.ToArray();
        }

        // Calls the persistent listeners with args (none for UnityEvent, one value for
        // UnityEvent<T0>). Each method is looked up by name, taking the event's argument or none.
        protected void InvokePersistent(object[] args, Type[] argTypes)
        {
            if (persistentCalls != null)
            {
                foreach (PersistentCall pc in persistentCalls.ToArray())
                {
                    if (!pc.target)
                        continue;
                    Type type = pc.target.GetType();
                    MethodInfo m = FindMethod(type, pc.methodName, argTypes);
                    object[] callArgs = args;
                    if (m == null && argTypes.Length > 0)
                    {
                        m = FindMethod(type, pc.methodName, Type.EmptyTypes);
                        callArgs = null;
                    }
                    if (m == null)
                        throw new MissingMethodException(type.Name, pc.methodName);
                    try
                    {
                        m.Invoke(pc.target, callArgs);
                    }
                    catch (TargetInvocationException e)
                    {
                        ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                    }
                }
            }
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call)
        {
            AddCall(call);
        }

        public void RemoveListener(UnityAction call)
        {
            RemoveCall(call);
        }

        public void AddPersistentListener(UnityAction call)
        {
            AddPersistent(call);
        }

        public void Invoke()
        {
            InvokePersistent(null, Type.EmptyTypes);
            foreach (Delegate d in CodeListeners())
                ((UnityAction)d)();
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call)
        {
            AddCall(call);
        }

        public void RemoveListener(UnityAction<T0> call)
        {
            RemoveCall(call);
        }

        public void AddPersistentListener(UnityAction<T0> call)
        {
            AddPersistent(call);
        }

        public void Invoke(T0 arg0)
        {
            InvokePersistent(new object[] { arg0 }, new[] { typeof(T0) });
            foreach (Delegate d in CodeListeners())
                ((UnityAction<T0>)d)(arg0);
        }
    }
}
