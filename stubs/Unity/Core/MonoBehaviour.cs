/*
 * Stand-in for UnityEngine.MonoBehaviour: the base of the game's scripts. Its messages (Awake,
 * OnEnable, Start, Update, ...) are found by name through reflection, private ones too, and
 * sent by the frame loop; it starts coroutines and delayed Invokes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, onCalled, started;

        /* Brings the messages in line with the state: Awake on first activation, OnEnable when
           live and enabled, OnDisable when not any more; deactivation ends the coroutines. */
        internal void Refresh()
        {
            if (destroyed || dying || gameObject.dying)
                return;
            bool live = gameObject.LiveInScene;
            if (live && !awoken)
            {
                awoken = true;
                Messages.Send(this, "Awake", null);
                live = !destroyed && gameObject.LiveInScene;
            }
            bool on = live && enabledValue;
            if (on && !onCalled)
            {
                onCalled = true;
                Messages.Send(this, "OnEnable", null);
                if (!started && !World.pendingStart.Contains(this))
                    World.pendingStart.Add(this);
            }
            else if (!on && onCalled)
            {
                onCalled = false;
                Messages.Send(this, "OnDisable", null);
            }
            if (!live)
                World.StopCoroutines(this, null);
        }

        // ---- Coroutines ----

        /* Runs the routine at once up to its first yield, as Unity does. */
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null)
                throw new NullReferenceException("routine is null");
            if (!gameObject.LiveInScene)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            var c = new Coroutine(this, routine);
            World.coroutines.Add(c);
            c.Step();
            return c;
        }

        public Coroutine StartCoroutine(string methodName)
        {
            return StartCoroutine(methodName, null);
        }

        public Coroutine StartCoroutine(string methodName, object value)
        {
            MethodInfo m = Messages.Find(GetType(), methodName, value);
            if (m == null || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType))
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
                return null;
            }
            var routine = (IEnumerator)Messages.Invoke(this, m, value);
            return routine == null ? null : StartCoroutine(routine);
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null)
                routine.Stop();
        }

        public void StopCoroutine(IEnumerator routine)
        {
            World.StopCoroutines(this, routine);
        }

        public void StopAllCoroutines()
        {
            World.StopCoroutines(this, null);
        }

        /* Calls the method after the delay in scaled time (while the object is not destroyed). */
        public void Invoke(string methodName, float time)
        {
            World.invokes.Add(new KeyValuePair<MonoBehaviour, KeyValuePair<string, float>>(this,
                new KeyValuePair<string, float>(methodName, Time.time + time)));
        }
    }

    /* Finds and calls message methods by name, cached per type. */
    internal static class Messages
    {
        /* A method with no parameter has Param null. */
        private struct Entry
        {
            internal MethodInfo Method;
            internal Type Param;
        }

        private static readonly Dictionary<Type, Dictionary<string, Entry[]>> cache = new Dictionary<Type, Dictionary<string, Entry[]>>();

        private static Entry[] All(Type type, string name)
        {
            Dictionary<string, Entry[]> byName;
            if (!cache.TryGetValue(type, out byName))
                cache[type] = byName = new Dictionary<string, Entry[]>();
            Entry[] found;
            if (byName.TryGetValue(name, out found))
                return found;
            var list = new List<Entry>();
            bool none = false, one = false;
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name != name || m.IsGenericMethodDefinition)
                        continue;
                    ParameterInfo[] ps = m.GetParameters();
                    if (ps.Length == 0 && !none)
                    {
                        none = true;
                        list.Add(new Entry { Method = m });
                    }
                    else if (ps.Length == 1 && !one)
                    {
                        one = true;
                        list.Add(new Entry { Method = m, Param = ps[0].ParameterType });
                    }
                }
            return byName[name] = list.ToArray();
        }

        /* The most derived method of that name: with a value, the one taking it (else one taking
           nothing); without, the one taking nothing (else one taking a reference). */
        internal static MethodInfo Find(Type type, string name, object value)
        {
            MethodInfo none = null, one = null;
            foreach (Entry e in All(type, name))
            {
                if (e.Param == null)
                    none = e.Method;
                else if (value == null ? !e.Param.IsValueType : e.Param.IsInstanceOfType(value))
                    one = e.Method;
            }
            return value != null ? one ?? none : none ?? one;
        }

        internal static object Invoke(MonoBehaviour b, MethodInfo m, object value)
        {
            object[] args = m.GetParameters().Length == 0 ? null : new object[] { value };
            return m.Invoke(b, BindingFlags.DoNotWrapExceptions, null, args, null);
        }

        /* Calls the message if the type has it; a message returning IEnumerator starts as a
           coroutine. An exception is logged, as Unity does, and the loop goes on. */
        internal static bool Send(MonoBehaviour b, string name, object value)
        {
            MethodInfo m = Find(b.GetType(), name, value);
            if (m == null)
                return false;
            try
            {
                object result = Invoke(b, m, value);
                if (result is IEnumerator routine && b.gameObject.LiveInScene)
                    b.StartCoroutine(routine);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            return true;
        }
    }
}
