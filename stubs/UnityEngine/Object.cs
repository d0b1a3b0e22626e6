// Stand-in for Unity's Object (UnityEngine), written for this project: names, destroyed-is-null, Instantiate, Destroy, Find.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		static int nextId = 1;
		internal int instanceId = nextId++;
		internal bool destroyed;
		string objectName = "";

		public virtual string name
		{
			get { return objectName; }
			set { objectName = value; }
		}

		internal Object CloneRaw()
		{
			Object o = (Object)MemberwiseClone();
			o.instanceId = nextId++;
			o.destroyed = false;
			o.name = name + "(Clone)";
			return o;
		}

		public override string ToString()
		{
			return name + " (" + GetType().FullName + ")";
		}

		static bool IsNull(Object o)
		{
			return (object)o == null || o.destroyed;
		}

		public static bool operator ==(Object a, Object b)
		{
			bool an = IsNull(a), bn = IsNull(b);
			if (an || bn)
				return an && bn;
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b)
		{
			return !(a == b);
		}

		public static implicit operator bool(Object o)
		{
			return !IsNull(o);
		}

		public override bool Equals(object other)
		{
			if (other != null && !(other is Object))
				return false;
			return this == (Object)other;
		}

		public override int GetHashCode()
		{
			return instanceId;
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			return Engine.Instantiate(original, true, position, rotation);
		}

		public static void Destroy(Object obj)
		{
			Engine.Destroy(obj, false);
		}

		public static void DestroyImmediate(Object obj)
		{
			Engine.Destroy(obj, true);
		}

		public static void DontDestroyOnLoad(Object target)
		{
			Engine.DontDestroyOnLoad(target);
		}

		public static Object FindObjectOfType(Type type)
		{
			Object[] found = FindObjectsOfType(type);
			return found.Length > 0 ? found[0] : null;
		}

		public static Object[] FindObjectsOfType(Type type)
		{
			List<Object> list = Engine.FindObjectsOfType(type);
			Array result = Array.CreateInstance(type, list.Count);
			for (int i = 0; i < list.Count; i++)
				result.SetValue(list[i], i);
			return (Object[])result;
		}
	}
}
