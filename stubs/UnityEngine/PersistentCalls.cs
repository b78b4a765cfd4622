// Stands in for Unity's engine: the persistent listeners of a UnityEvent set in a prefab (a method on an object of the prefab).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using UnityEngine.Events;

namespace UnityEngine
{
	internal static class PersistentCalls
	{
		private sealed class Call
		{
			public Object target;
			public MethodInfo method;
			public object argument;
		}

		private static readonly ConditionalWeakTable<object, List<Call>> calls = new ConditionalWeakTable<object, List<Call>>();

		internal static bool IsEvent(Type type)
		{
			for (Type t = type; t != null; t = t.BaseType)
			{
				if (t.Namespace == "UnityEngine.Events")
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>Adds a persistent call: the method by name on a component of the target object (no parameter, or one given argument).</summary>
		internal static void Add(object unityEvent, GameObject target, string methodName, object argument)
		{
			int parameters = argument == null ? 0 : 1;
			foreach (Component c in target.components)
			{
				MethodInfo method = c.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).FirstOrDefault(m => m.Name == methodName && m.GetParameters().Length == parameters);
				if (method != null)
				{
					Add(unityEvent, new Call { target = c, method = method, argument = argument == null ? null : System.Convert.ChangeType(argument, method.GetParameters()[0].ParameterType) });
					return;
				}
			}
			Debug.LogError("Prefab: no method " + methodName + " on " + target.name);
		}

		private static void Add(object unityEvent, Call call)
		{
			calls.GetOrCreateValue(unityEvent).Add(call);
			UnityAction action = () =>
			{
				try
				{
					call.method.Invoke(call.target, call.argument == null ? null : new[] { call.argument });
				}
				catch (TargetInvocationException e)
				{
					ExceptionDispatchInfo.Capture(e.InnerException).Throw();
				}
			};
			MethodInfo addListener = unityEvent.GetType().GetMethod("AddListener");
			Type listenerType = addListener.GetParameters()[0].ParameterType;
			addListener.Invoke(unityEvent, new object[] { listenerType == typeof(UnityAction) ? action : typeof(PersistentCalls).GetMethod(nameof(Ignoring), BindingFlags.Static | BindingFlags.NonPublic).MakeGenericMethod(listenerType.GetGenericArguments()).Invoke(null, new object[] { action }) });
		}

		private static UnityAction<T> Ignoring<T>(UnityAction action) { return arg => action(); }

		/// <summary>A clone's event: empty (runtime listeners are not copied) but for the persistent calls, retargeted to the clones.</summary>
		internal static object CloneEvent(object unityEvent, Dictionary<Object, Object> map)
		{
			object copy = Activator.CreateInstance(unityEvent.GetType(), true);
			if (calls.TryGetValue(unityEvent, out List<Call> list))
			{
				foreach (Call call in list)
				{
					Add(copy, new Call { target = map.TryGetValue(call.target, out Object mapped) ? mapped : call.target, method = call.method, argument = call.argument });
				}
			}
			return copy;
		}
	}
}
