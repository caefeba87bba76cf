// Stand-in for UnityEngine.Events: UnityAction and UnityEvent. Listeners linked in the editor
// (read from scene-values.txt) are persistent: RemoveAllListeners keeps them, and they run before the code's own.
using System;
using System.Collections.Generic;
using System.Linq;
using StandIn;

namespace UnityEngine.Events
{
    /// <summary>
    /// Runtime listeners sit in a per-arity list beside the persistent calls; each Invoke resolves
    /// persistent targets lazily through their target functions and finds the method by name, and
    /// CopyWith rebinds targets through an object map.
    /// </summary>
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
    public delegate void UnityAction<T0, T1, T2>(T0 arg0, T1 arg1, T2 arg2);
    public delegate void UnityAction<T0, T1, T2, T3>(T0 arg0, T1 arg1, T2 arg2, T3 arg3);

    public enum PersistentListenerMode { EventDefined, Void, Object, Int, Float, String, Bool }
    public enum UnityEventCallState { Off, EditorAndRuntime, RuntimeOnly }

    [Serializable]
    public abstract class UnityEventBase
    {
        internal sealed class PersistentCall
        {
            public Func<object> target;
            public string method;
            public string argument;
        }

        internal List<PersistentCall> m_Persistent = new List<PersistentCall>();

        internal void AddPersistent(Func<object> target, string method, string argument)
            => m_Persistent.Add(new PersistentCall { target = target, method = method, argument = argument });

        public int GetPersistentEventCount() => m_Persistent.Count;
        public string GetPersistentMethodName(int index) => m_Persistent[index].method;
        /// <summary>
        /// Setting a listener's state has no effect in this stub, unlike Unity, where Off stops
        /// that persistent call from running.
        /// </summary>
        public void SetPersistentListenerState(int index, UnityEventCallState state) { }
        public abstract void RemoveAllListeners();

        protected void InvokePersistent(object[] args)
        {
            foreach (var p in m_Persistent.ToArray())
            {
                var target = p.target();
                if (target == null) { Debug.LogWarning("persistent listener " + p.method + ": no target"); continue; }
                var m = Engine.FindMethod(target.GetType(), p.method, 1) ?? Engine.FindMethod(target.GetType(), p.method, 0);
                if (m == null) { Debug.LogWarning("persistent listener: no method " + p.method); continue; }
                var ps = m.GetParameters();
                object[] call = null;
                if (ps.Length == 1)
                    call = new[] { p.argument != null ? SceneValues.Convert(p.argument, ps[0].ParameterType) : (args.Length > 0 ? args[0] : null) };
                Engine.Call(m, target, call);
            }
        }

        internal UnityEventBase CopyWith(Dictionary<object, object> map)
        {
            var copy = (UnityEventBase)Activator.CreateInstance(GetType(), true);
            foreach (var p in m_Persistent)
            {
                var original = p.target;
                copy.m_Persistent.Add(new PersistentCall
                {
                    target = () => { var t = original(); return t != null && map.TryGetValue(t, out var m) ? m : t; },
                    method = p.method,
                    argument = p.argument,
                });
            }
            return copy;
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        readonly List<UnityAction> m_Calls = new List<UnityAction>();
        public void AddListener(UnityAction call) { if (call != null) m_Calls.Add(call); }
        public void RemoveListener(UnityAction call) => m_Calls.Remove(call);
        public override void RemoveAllListeners() => m_Calls.Clear();
        public void Invoke()
        {
            InvokePersistent(Array.Empty<object>());
            foreach (var c in m_Calls.ToArray()) c();
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        readonly List<UnityAction<T0>> m_Calls = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) { if (call != null) m_Calls.Add(call); }
        public void RemoveListener(UnityAction<T0> call) => m_Calls.Remove(call);
        public override void RemoveAllListeners() => m_Calls.Clear();
        public void Invoke(T0 arg0)
        {
            InvokePersistent(new object[] { arg0 });
            foreach (var c in m_Calls.ToArray()) c(arg0);
        }
    }

    [Serializable]
    public class UnityEvent<T0, T1> : UnityEventBase
    {
        readonly List<UnityAction<T0, T1>> m_Calls = new List<UnityAction<T0, T1>>();
        public void AddListener(UnityAction<T0, T1> call) { if (call != null) m_Calls.Add(call); }
        public void RemoveListener(UnityAction<T0, T1> call) => m_Calls.Remove(call);
        public override void RemoveAllListeners() => m_Calls.Clear();
        public void Invoke(T0 arg0, T1 arg1)
        {
            InvokePersistent(new object[] { arg0, arg1 });
            foreach (var c in m_Calls.ToArray()) c(arg0, arg1);
        }
    }

    [Serializable]
    public class UnityEvent<T0, T1, T2> : UnityEventBase
    {
        readonly List<UnityAction<T0, T1, T2>> m_Calls = new List<UnityAction<T0, T1, T2>>();
        public void AddListener(UnityAction<T0, T1, T2> call) { if (call != null) m_Calls.Add(call); }
        public void RemoveListener(UnityAction<T0, T1, T2> call) => m_Calls.Remove(call);
        public override void RemoveAllListeners() => m_Calls.Clear();
        public void Invoke(T0 arg0, T1 arg1, T2 arg2)
        {
            InvokePersistent(new object[] { arg0, arg1, arg2 });
            foreach (var c in m_Calls.ToArray()) c(arg0, arg1, arg2);
        }
    }
}
