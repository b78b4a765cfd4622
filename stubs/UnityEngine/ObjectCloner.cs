// Stands in for Unity's engine: what Object.Instantiate does (copies the serialized state; references inside the tree go to the clones).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	internal static class ObjectCloner
	{
		private const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		private static readonly Assembly engine = typeof(Object).Assembly;
		private static readonly Dictionary<Type, FieldInfo[]> copiedFields = new Dictionary<Type, FieldInfo[]>();

		internal static Object Clone(Object original, Transform parent, bool worldSpace, Vector3? position, Quaternion? rotation)
		{
			if (original == null)
			{
				throw new ArgumentException("The Object you want to instantiate is null.");
			}
			GameObject source = original is Component c ? c.gameObject : original as GameObject;
			if (source == null)
			{
				Object copy = (Object)New(original.GetType());
				CopyFields(original, copy, new Dictionary<Object, Object>(), 0);
				copy.name = original.name + "(Clone)";
				if (copy is ScriptableObject)
				{
					EngineLoop.scriptableObjects.Add(copy);
				}
				return copy;
			}
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			GameObject clone = CloneTree(source, map);
			clone.name = source.name + "(Clone)";
			foreach (KeyValuePair<Object, Object> pair in map.Where(p => p.Key is Component).ToArray())
			{
				CopyFields(pair.Key, pair.Value, map, 0);
			}
			Transform t = clone.transform;
			if (parent != null)
			{
				t.parentTransform = parent;
				parent.children.Add(t);
				if (worldSpace && position == null)
				{
					t.rotation = source.transform.rotation;
					t.position = source.transform.position;
				}
			}
			if (position != null)
			{
				t.position = position.Value;
				t.rotation = rotation.Value;
			}
			if (clone.activeInHierarchy)
			{
				EngineLoop.ActivationChanged(clone, true);
			}
			return map[original];
		}

		private static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
		{
			GameObject go = new GameObject(source.name) { activeSelfValue = source.activeSelf };
			map[source] = go;
			Transform transform = source.transform is RectTransform ? go.transform.ReplaceWith((RectTransform)New(typeof(RectTransform))) : go.transform;
			map[source.transform] = transform;
			foreach (Component c in source.components.Skip(1).Where(c => !c.isDestroyed))
			{
				Component copy = (Component)New(c.GetType());
				go.Attach(copy);
				map[c] = copy;
			}
			foreach (Transform child in source.transform.children.Where(c => !c.isDestroyed))
			{
				Transform childCopy = CloneTree(child.gameObject, map).transform;
				childCopy.parentTransform = transform;
				transform.children.Add(childCopy);
			}
			return go;
		}

		private static object New(Type type)
		{
			return type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null ? Activator.CreateInstance(type, true) : RuntimeHelpers.GetUninitializedObject(type);
		}

		/// <summary>Engine types copy every field but the bookkeeping; script types only what Unity serializes.</summary>
		private static void CopyFields(object source, object target, Dictionary<Object, Object> map, int depth)
		{
			foreach (FieldInfo field in CopiedFields(source.GetType()))
			{
				field.SetValue(target, CloneValue(field.GetValue(source), map, depth));
			}
		}

		private static FieldInfo[] CopiedFields(Type type)
		{
			if (!copiedFields.TryGetValue(type, out FieldInfo[] fields))
			{
				List<FieldInfo> list = new List<FieldInfo>();
				for (Type t = type; t != null && t != typeof(Object) && t != typeof(Component) && t != typeof(object); t = t.BaseType)
				{
					list.AddRange(t.GetFields(Declared).Where(f => t.Assembly == engine
						? !typeof(Delegate).IsAssignableFrom(f.FieldType) && !(t == typeof(Transform) && (f.Name == nameof(Transform.parentTransform) || f.Name == nameof(Transform.children)))
						: IsSerialized(f)));
				}
				copiedFields[type] = fields = list.ToArray();
			}
			return fields;
		}

		private static object CloneValue(object value, Dictionary<Object, Object> map, int depth)
		{
			switch (value)
			{
				case null:
					return null;
				case Object o:
					return map.TryGetValue(o, out Object mapped) ? mapped : o;
				case string _:
				case Type _:
					return value;
				case Delegate _:
					return null;
				case Array array:
					Array arrayCopy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
					for (int i = 0; i < array.Length; i++)
					{
						arrayCopy.SetValue(CloneValue(array.GetValue(i), map, depth), i);
					}
					return arrayCopy;
			}
			Type type = value.GetType();
			if (type.IsValueType || depth > 10)
			{
				return value;
			}
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList list = (IList)Activator.CreateInstance(type);
				foreach (object item in (IList)value)
				{
					list.Add(CloneValue(item, map, depth));
				}
				return list;
			}
			if (PersistentCalls.IsEvent(type))
			{
				return PersistentCalls.CloneEvent(value, map);
			}
			// A System type with a parameterless constructor comes back as a new, empty instance.
			// So such fields of engine objects start empty in the clone: a Material's values
			// dictionary, for one, leaves Instantiate(material) with no properties. Unity's copy
			// keeps the material's properties.
			if ((type.Namespace ?? "").StartsWith("System"))
			{
				return type.GetConstructor(Type.EmptyTypes) != null ? Activator.CreateInstance(type) : value;
			}
			if (type.Assembly != engine && !type.IsDefined(typeof(SerializableAttribute), false))
			{
				return value;
			}
			object copy = New(type);
			CopyFields(value, copy, map, depth + 1);
			return copy;
		}

		private static bool IsSerialized(FieldInfo field)
		{
			return !field.IsInitOnly && !field.IsDefined(typeof(NonSerializedAttribute)) && (field.IsPublic || field.IsDefined(typeof(SerializeField))) && IsSerializable(field.FieldType);
		}

		private static bool IsSerializable(Type type)
		{
			if (type.IsPrimitive || type.IsEnum || type == typeof(string) || typeof(Object).IsAssignableFrom(type) || type.Assembly == engine)
			{
				return true;
			}
			if (type.IsArray)
			{
				return type.GetArrayRank() == 1 && IsSerializable(type.GetElementType());
			}
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				return IsSerializable(type.GetGenericArguments()[0]);
			}
			return type.IsDefined(typeof(SerializableAttribute), false) && !type.IsAbstract && !typeof(Delegate).IsAssignableFrom(type) && !(type.Namespace ?? "").StartsWith("System");
		}
	}
}
