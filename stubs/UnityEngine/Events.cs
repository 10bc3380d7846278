// Stand-in for Unity's UnityEvent: runtime listeners plus persistent calls (target, public method name,
// optional argument), which is how a scene's Inspector wiring is kept. Written from this project's callers.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    [Serializable]
    public class PersistentCall
    {
        public Object target;
        public string methodName;
        public object argument;
    }

    [Serializable]
    public class UnityEvent
    {
        [SerializeField] List<PersistentCall> persistentCalls = new List<PersistentCall>();
        [NonSerialized] List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) { listeners.Add(call); }

        /// <summary>
        /// This clears every runtime listener; there is no RemoveListener for a single listener
        /// here, unlike Unity's UnityEvent.
        /// </summary>
        public void RemoveAllListeners() { listeners.Clear(); }

        /// <summary>The Inspector's wiring: calls target.methodName([argument]) on each Invoke.</summary>
        public void AddPersistentListener(Object target, string methodName)
        {
            persistentCalls.Add(new PersistentCall { target = target, methodName = methodName });
        }

        public void AddPersistentListener(Object target, string methodName, object argument)
        {
            persistentCalls.Add(new PersistentCall { target = target, methodName = methodName, argument = argument });
        }

        public IEnumerable<PersistentCall> PersistentCalls { get { return persistentCalls; } }

        public void Invoke()
        {
            foreach (PersistentCall call in persistentCalls.ToArray())
            {
                if (!call.target) continue;
                object[] args = call.argument == null ? new object[0] : new[] { call.argument };
                MethodInfo method = null;
                foreach (MethodInfo m in call.target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public))
                    if (m.Name == call.methodName && m.GetParameters().Length == args.Length) { method = m; break; }
                if (method == null)
                {
                    Engine.Error("no method " + call.target.GetType().Name + "." + call.methodName);
                    continue;
                }
                if (args.Length == 1) args[0] = Convert(args[0], method.GetParameters()[0].ParameterType);
                try
                {
                    method.Invoke(call.target, args);
                }
                catch (TargetInvocationException e)
                {
                    Exception inner = e.InnerException ?? e;
                    Engine.Error(call.target.GetType().Name + "." + call.methodName + ": " + inner.GetType().Name + ": " + inner.Message + " " + inner.StackTrace?.Split('\n')[0].Trim());
                }
            }
            foreach (UnityAction listener in listeners.ToArray()) listener();
        }

        static object Convert(object value, Type type)
        {
            if (type.IsInstanceOfType(value)) return value;
            if (type.IsEnum) return Enum.Parse(type, value.ToString());
            return System.Convert.ChangeType(value, type, System.Globalization.CultureInfo.InvariantCulture);
        }
    }
}
