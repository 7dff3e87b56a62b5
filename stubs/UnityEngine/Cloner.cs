// Engine stand-in: Object.Instantiate. A game object is copied with its children and its components'
// saved fields; references into the copied hierarchy point at the copies.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	static class Cloner
	{
		internal static Object Clone(Object original, Vector3? position, Quaternion? rotation)
		{
			GameObject source = original as GameObject ?? (original as Component)?.gameObject;
			if (source == null)
			{
				// An Object that is neither a game object nor a component is copied memberwise, so
				// reference fields are shared with the original, whereas Unity copies such an
				// object's serialized data.
				Object copy = original.ShallowCopy();
				copy.name = original.name + "(Clone)";
				return copy;
			}
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			List<Transform> sources = source.transform.Descendants();
			foreach (Transform t in sources)
			{
				GameObject go = new GameObject(t.gameObject.name);
				Engine.HoldBack(go);
				go.activeSelfFlag = t.gameObject.activeSelfFlag;
				go.layer = t.gameObject.layer;
				go.tag = t.gameObject.tag;
				map[t.gameObject] = go;
				map[t] = go.transform;
				go.transform.localPosition = t.localPosition;
				go.transform.localRotation = t.localRotation;
				go.transform.localScale = t.localScale;
				foreach (Component c in t.gameObject.components)
				{
					if (c is Transform || c.destroyed) continue;
					Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
					go.AddComponentInternal(copy);
					map[c] = copy;
				}
			}
			foreach (Transform t in sources)
			{
				if (t != source.transform) ((Transform)map[t]).SetParentKeepLocal((Transform)map[t.parent]);
				foreach (Component c in t.gameObject.components)
				{
					if (c is Transform || c.destroyed) continue;
					CopyFields(c, map[c], map);
					Engine.ComponentCloned((Component)map[c]);
				}
			}
			GameObject root = (GameObject)map[source];
			root.name = source.name + "(Clone)";
			if (position.HasValue) { root.transform.position = position.Value; root.transform.rotation = rotation.Value; }
			foreach (Transform t in sources) ((GameObject)map[t.gameObject]).awoken = true;
			root.awoken = false;
			Engine.Wake(root);
			return map[original];
		}

		static readonly HashSet<string> engineState = new HashSet<string> { "instanceID", "destroyed", "objectName", "owner", "awakeDone", "started", "coroutines" };

		static void CopyFields(object from, object to, Dictionary<Object, Object> map)
		{
			for (Type t = from.GetType(); t != null && t != typeof(Object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					bool engineField = t.Assembly == typeof(Object).Assembly;
					if (engineField ? engineState.Contains(f.Name) : !Saved(f)) continue;
					object value = Copy(f.GetValue(from), map, engineField);
					if (value != Unsaved) f.SetValue(to, value);
				}
		}

		/// <summary>The fields the engine saves: public or [SerializeField], not [NonSerialized].</summary>
		static bool Saved(FieldInfo f)
		{
			if (f.IsNotSerialized || f.IsInitOnly) return false;
			return f.IsPublic || f.IsDefined(typeof(SerializeField), false);
		}

		/// <summary>Marks a value the engine does not save: the copy keeps what its constructor gave it.</summary>
		static readonly object Unsaved = new object();

		static object Copy(object value, Dictionary<Object, Object> map, bool engineField)
		{
			// A null field stays null in the copy, while Unity's serializer gives a null field of
			// a serializable class or array type a new empty value.
			if (value == null) return null;
			Object o = value as Object;
			if (!ReferenceEquals(o, null)) { Object m; return map.TryGetValue(o, out m) ? m : o; }
			Type t = value.GetType();
			if (t.IsPrimitive || t.IsEnum || value is string || t.IsValueType) return value;
			Array a = value as Array;
			if (a != null)
			{
				Array copy = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) copy.SetValue(Copy(a.GetValue(i), map, engineField), i);
				return copy;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList copy = (IList)Activator.CreateInstance(t);
				foreach (object e in (IList)value) copy.Add(Copy(e, map, engineField));
				return copy;
			}
			if (t.IsSerializable && !(value is Delegate))
			{
				object copy = Activator.CreateInstance(t, true);
				CopyFields(value, copy, map);
				return copy;
			}
			return engineField ? value : Unsaved;
		}
	}

	public partial class Object
	{
		internal virtual Object ShallowCopy()
		{
			Object copy = (Object)MemberwiseClone();
			copy.instanceID = nextID++;
			return copy;
		}
	}
}
