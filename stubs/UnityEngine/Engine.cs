// Stand-in for Unity's player loop internals (UnityEngine), written for this project: object registry, lifecycle, messages, copies, invokes, coroutines.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class Engine
	{
		internal static List<GameObject> objects = new List<GameObject>();
		internal static int deferDepth;
		internal static int assetDepth;
		internal static bool inFrame;
		internal static int callDepth;
		internal static string pendingLevel;
		static List<Object> toDestroy = new List<Object>();
		static List<Invocation> invokes = new List<Invocation>();
		static List<Coroutine> coroutines = new List<Coroutine>();
		static Dictionary<ValueTuple<Type, string, bool>, MethodInfo> methods = new Dictionary<ValueTuple<Type, string, bool>, MethodInfo>();
		const BindingFlags AnyInstance = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		class Invocation
		{
			public MonoBehaviour owner;
			public string name;
			public float time;
		}

		// ---- registry and lifecycle ----

		internal static void Register(GameObject go)
		{
			go.isAsset = assetDepth > 0;
			objects.Add(go);
		}

		internal static void Attach(GameObject go, Component c)
		{
			c.owner = go;
			go.components.Add(c);
		}

		internal static bool Live(GameObject go)
		{
			return (object)go != null && !go.destroyed && go.activeFlag && !go.isAsset;
		}

		static bool Waking(GameObject go)
		{
			return Live(go) && deferDepth == 0;
		}

		internal static void Added(Component c)
		{
			foreach (RequireComponent req in c.GetType().GetCustomAttributes(typeof(RequireComponent), true))
				if (c.owner.GetComponent(req.m_Type0) == null)
					c.owner.AddComponent(req.m_Type0);
			if (Waking(c.owner))
				Wake(new List<GameObject> { c.owner });
		}

		// Awake for every component not yet awake, then OnEnable for enabled behaviours, on the live objects given.
		internal static void Wake(List<GameObject> list)
		{
			foreach (GameObject go in list)
				foreach (Component c in go.components.ToArray())
					if (Live(go) && !c.awoken && !c.destroyed)
					{
						c.awoken = true;
						Call(c, "Awake", false, null);
					}
			foreach (GameObject go in list)
				foreach (Component c in go.components.ToArray())
				{
					Behaviour b = c as Behaviour;
					if (b != null && Live(go) && b.awoken && !b.destroyed && b.enabledFlag && !b.enableCalled)
					{
						b.enableCalled = true;
						Call(b, "OnEnable", false, null);
					}
				}
		}

		static void Sleep(GameObject go)
		{
			foreach (Component c in go.components.ToArray())
			{
				Behaviour b = c as Behaviour;
				if (b != null && b.enableCalled)
				{
					b.enableCalled = false;
					Call(b, "OnDisable", false, null);
				}
			}
			foreach (Coroutine co in coroutines)
				if (co.owner.owner == go)
					co.done = true;
		}

		internal static void EnabledChanged(Behaviour b)
		{
			if (!Live(b.owner) || !b.awoken || b.destroyed)
				return;
			if (b.enabledFlag && !b.enableCalled)
			{
				b.enableCalled = true;
				Call(b, "OnEnable", false, null);
			}
			else if (!b.enabledFlag && b.enableCalled)
			{
				b.enableCalled = false;
				Call(b, "OnDisable", false, null);
			}
		}

		internal static void SetActive(GameObject go, bool value)
		{
			if (go.activeFlag == value)
				return;
			go.activeFlag = value;
			if (go.isAsset || go.destroyed)
				return;
			if (value)
			{
				if (deferDepth == 0)
					Wake(new List<GameObject> { go });
			}
			else
				Sleep(go);
		}

		internal static void SetActiveRecursively(GameObject go, bool value)
		{
			List<GameObject> list = new List<GameObject>();
			Subtree(go.tr, list);
			List<GameObject> changed = new List<GameObject>();
			foreach (GameObject g in list)
				if (g.activeFlag != value)
				{
					g.activeFlag = value;
					changed.Add(g);
				}
			if (go.isAsset || go.destroyed)
				return;
			if (value)
			{
				if (deferDepth == 0)
					Wake(changed);
			}
			else
				foreach (GameObject g in changed)
					Sleep(g);
		}

		internal static void Subtree(Transform t, List<GameObject> list)
		{
			list.Add(t.owner);
			foreach (Transform c in t.children.ToArray())
				Subtree(c, list);
		}

		internal static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject;
			if (target is Component)
				go = ((Component)target).owner;
			if (go != null)
				go.tr.root.owner.kept = true;
		}

		// ---- destruction ----

		internal static void Destroy(Object obj, bool immediate)
		{
			if (obj == null)
				return;
			if (!immediate)
			{
				if (!toDestroy.Contains(obj))
					toDestroy.Add(obj);
				return;
			}
			GameObject go = obj as GameObject;
			Component comp = obj as Component;
			if (go != null)
			{
				List<GameObject> list = new List<GameObject>();
				Subtree(go.tr, list);
				foreach (GameObject g in list)
					foreach (Component c in g.components.ToArray())
						Dying(c);
				go.tr.SetParentRaw(null);
				foreach (GameObject g in list)
				{
					objects.RemoveAll(delegate(GameObject x) { return ReferenceEquals(x, g); });
					foreach (Component c in g.components)
						c.destroyed = true;
					g.destroyed = true;
				}
			}
			else if (comp != null)
			{
				if (comp is Transform)
				{
					Debug.LogError("Destroying the transform component is not allowed.");
					return;
				}
				Dying(comp);
				comp.owner.components.RemoveAll(delegate(Component x) { return ReferenceEquals(x, comp); });
				comp.destroyed = true;
			}
			else
				obj.destroyed = true;
		}

		static void Dying(Component c)
		{
			if (c.destroyed)
				return;
			Behaviour b = c as Behaviour;
			if (b != null && b.enableCalled)
			{
				b.enableCalled = false;
				Call(b, "OnDisable", false, null);
			}
			if (c.awoken)
				Call(c, "OnDestroy", false, null);
			foreach (Coroutine co in coroutines)
				if (co.owner == c)
					co.done = true;
		}

		internal static void ProcessDestroys()
		{
			while (toDestroy.Count > 0)
			{
				Object[] list = toDestroy.ToArray();
				toDestroy.Clear();
				foreach (Object o in list)
					Destroy(o, true);
			}
		}

		// ---- lookups ----

		internal static List<Object> FindObjectsOfType(Type type)
		{
			List<Object> list = new List<Object>();
			foreach (GameObject go in objects.ToArray())
			{
				if (!Live(go))
					continue;
				if (type.IsInstanceOfType(go))
					list.Add(go);
				foreach (Component c in go.components)
					if (type.IsInstanceOfType(c) && !c.destroyed)
						list.Add(c);
			}
			return list;
		}

		internal static List<Component> Collect(GameObject go, Type type, bool recursive, bool includeInactive)
		{
			List<GameObject> gos = new List<GameObject>();
			if (recursive)
				Subtree(go.tr, gos);
			else
				gos.Add(go);
			List<Component> list = new List<Component>();
			foreach (GameObject g in gos)
			{
				if (recursive && !includeInactive && !g.activeFlag)
					continue;
				foreach (Component c in g.components)
					if (type.IsInstanceOfType(c) && !c.destroyed)
						list.Add(c);
			}
			return list;
		}

		internal static Component[] ToArray(List<Component> list, Type elementType)
		{
			Array a = Array.CreateInstance(elementType, list.Count);
			for (int i = 0; i < list.Count; i++)
				a.SetValue(list[i], i);
			return (Component[])a;
		}

		internal static GameObject FindGameObject(string name)
		{
			bool rootOnly = name.StartsWith("/");
			if (rootOnly)
				name = name.Substring(1);
			int slash = name.IndexOf('/');
			string first = slash < 0 ? name : name.Substring(0, slash);
			foreach (GameObject go in objects)
			{
				if (!Live(go) || go.name != first || (rootOnly && go.tr.parentTr != null))
					continue;
				if (slash < 0)
					return go;
				Transform t = go.tr.Find(name.Substring(slash + 1));
				if (t != null && Live(t.owner))
					return t.owner;
			}
			return null;
		}

		// ---- messages ----

		static MethodInfo FindMethod(Type type, string name, bool hasValue)
		{
			ValueTuple<Type, string, bool> key = ValueTuple.Create(type, name, hasValue);
			MethodInfo found;
			if (methods.TryGetValue(key, out found))
				return found;
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Object); t = t.BaseType)
			{
				foreach (MethodInfo m in t.GetMethods(AnyInstance))
				{
					if (m.Name != name || m.IsGenericMethodDefinition)
						continue;
					int n = m.GetParameters().Length;
					if (n > 1)
						continue;
					if (found == null || (n == 1) == hasValue)
						found = m;
				}
				if (found != null)
					break;
			}
			methods[key] = found;
			return found;
		}

		// Calls the handler by name if the component has one; returns whether it had one.
		internal static bool Call(Component c, string name, bool hasValue, object value)
		{
			MethodInfo m = FindMethod(c.GetType(), name, hasValue);
			if (m == null)
				return false;
			object[] args = new object[0];
			ParameterInfo[] ps = m.GetParameters();
			if (ps.Length == 1)
			{
				Type pt = ps[0].ParameterType;
				object arg = hasValue ? value : (pt.IsValueType ? Activator.CreateInstance(pt) : null);
				if (arg != null && !pt.IsInstanceOfType(arg) && arg is IConvertible && typeof(IConvertible).IsAssignableFrom(pt) && !pt.IsEnum)
					arg = Convert.ChangeType(arg, pt);
				args = new object[] { arg };
			}
			object result = null;
			callDepth++;
			try
			{
				result = m.Invoke(c, args);
			}
			catch (TargetInvocationException e)
			{
				LogException(e.InnerException);
			}
			catch (ArgumentException e)
			{
				LogException(e);
			}
			finally
			{
				callDepth--;
			}
			IEnumerator routine = result as IEnumerator;
			if (routine != null && c is MonoBehaviour)
				StartCoroutine((MonoBehaviour)c, routine, null);
			return true;
		}

		internal static void LogException(Exception e)
		{
			Simulation.errors++;
			Console.Error.WriteLine(e.GetType().Name + ": " + e.Message);
			Console.Error.WriteLine(e.StackTrace);
		}

		// direction 0: the object, 1: it and its parents, -1: it and all its children.
		internal static void Send(GameObject go, string name, bool hasValue, object value, SendMessageOptions options, int direction)
		{
			List<GameObject> targets = new List<GameObject>();
			if (direction < 0)
				Subtree(go.tr, targets);
			else if (direction > 0)
				for (Transform t = go.tr; t != null; t = t.parentTr)
					targets.Add(t.owner);
			else
				targets.Add(go);
			bool received = false;
			foreach (GameObject g in targets)
			{
				if (!Live(g))
					continue;
				foreach (Component c in g.components.ToArray())
					if (c is MonoBehaviour && !c.destroyed && Call(c, name, hasValue, value))
						received = true;
			}
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + name + " has no receiver!");
		}

		// The behaviours on active scene objects (with a handler named name, when one is given), listed
		// before any is called so handlers may add or remove objects.
		static List<MonoBehaviour> LiveBehaviours(string name)
		{
			List<MonoBehaviour> list = new List<MonoBehaviour>();
			foreach (GameObject go in objects)
			{
				if (!go.activeFlag || go.isAsset)
					continue;
				foreach (Component c in go.components)
				{
					MonoBehaviour mb = c as MonoBehaviour;
					if (mb != null && (name == null || FindMethod(mb.GetType(), name, false) != null))
						list.Add(mb);
				}
			}
			return list;
		}

		// Calls a frame message on every enabled, started behaviour of the live objects.
		internal static void Broadcast(string name, bool needStarted)
		{
			foreach (MonoBehaviour mb in LiveBehaviours(name))
				if (mb.enabledFlag && mb.awoken && !mb.destroyed && Live(mb.owner) && (mb.started || !needStarted))
					Call(mb, name, false, null);
		}

		internal static void RunStarts()
		{
			bool any = true;
			while (any)
			{
				any = false;
				foreach (MonoBehaviour mb in LiveBehaviours(null))
					if (!mb.started && mb.enabledFlag && mb.awoken && !mb.destroyed && Live(mb.owner))
					{
						mb.started = true;
						any = true;
						Call(mb, "Start", false, null);
					}
			}
		}

		// ---- copies ----

		internal static Object Instantiate(Object original, bool place, Vector3 position, Quaternion rotation)
		{
			if (original == null)
				throw new ArgumentException("The thing you want to instantiate is null.");
			GameObject srcGo = original as GameObject;
			if (original is Component)
				srcGo = ((Component)original).owner;
			if (srcGo == null)
				return original.CloneRaw();
			Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			List<GameObject> copies = new List<GameObject>();
			GameObject root = CopyObject(srcGo, null, map, copies);
			root.name = srcGo.name + "(Clone)";
			if (place)
			{
				root.tr.localPosition = position;
				root.tr.localRotation = rotation;
			}
			else
			{
				root.tr.localPosition = srcGo.tr.position;
				root.tr.localRotation = srcGo.tr.rotation;
			}
			foreach (KeyValuePair<Object, Object> pair in map)
				if (pair.Key is Component && !(pair.Key is Transform))
					CopyFields(pair.Key, pair.Value, map);
			if (!root.isAsset && deferDepth == 0)
				Wake(copies);
			return map[original];
		}

		static GameObject CopyObject(GameObject src, Transform parent, Dictionary<Object, Object> map, List<GameObject> copies)
		{
			GameObject go = new GameObject(src.name);
			go.activeFlag = src.activeFlag;
			go.layer = src.layer;
			go.tag = src.tag;
			map[src] = go;
			map[src.tr] = go.tr;
			copies.Add(go);
			go.tr.SetParentRaw(parent);
			go.tr.localPosition = src.tr.localPosition;
			go.tr.localRotation = src.tr.localRotation;
			go.tr.localScale = src.tr.localScale;
			foreach (Component c in src.components)
			{
				if (c is Transform || c.destroyed)
					continue;
				Component copy = (Component)Activator.CreateInstance(c.GetType());
				Attach(go, copy);
				Behaviour b = c as Behaviour;
				if (b != null)
					((Behaviour)copy).enabledFlag = b.enabledFlag;
				map[c] = copy;
			}
			foreach (Transform child in src.tr.children)
				CopyObject(child.owner, go.tr, map, copies);
			return go;
		}

		static bool IsBuiltIn(Type t)
		{
			return t.Assembly == typeof(Engine).Assembly && t.Namespace == "UnityEngine" && !typeof(MonoBehaviour).IsAssignableFrom(t);
		}

		static void CopyFields(object src, object dst, Dictionary<Object, Object> map)
		{
			bool builtIn = IsBuiltIn(src.GetType());
			for (Type t = src.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(AnyInstance))
				{
					if (!builtIn && !Serialized(f))
						continue;
					object value;
					if (CopyValue(f.GetValue(src), f.FieldType, map, builtIn, 0, out value))
						f.SetValue(dst, value);
				}
		}

		static bool Serialized(FieldInfo f)
		{
			if (f.IsInitOnly || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false))
				return false;
			return f.IsPublic || f.IsDefined(typeof(SerializeField), true);
		}

		// What a copy holds for a serialised value; false when Unity would not serialise it (the copy keeps its initialiser).
		static bool CopyValue(object v, Type declared, Dictionary<Object, Object> map, bool builtIn, int depth, out object result)
		{
			result = v;
			if (typeof(Delegate).IsAssignableFrom(declared))
				return builtIn;
			if (v == null)
				return true;
			Object o = v as Object;
			if (o != null || v is Object)
			{
				Object copy;
				if (map.TryGetValue((Object)v, out copy))
					result = copy;
				return true;
			}
			Type type = v.GetType();
			// Any struct value is copied as it stands, unlike Unity, which serialises only
			// primitives, enums, its own struct types and structs marked Serializable, so there
			// the copy would keep its initialiser.
			if (type.IsPrimitive || type.IsEnum || v is string || type.IsValueType || declared == typeof(object))
				return true;
			if (type.IsArray)
			{
				Array a = (Array)v;
				Type et = type.GetElementType();
				Array na = Array.CreateInstance(et, a.Length);
				for (int i = 0; i < a.Length; i++)
				{
					object e;
					if (!CopyValue(a.GetValue(i), et, map, builtIn, depth + 1, out e))
						return builtIn;
					na.SetValue(e, i);
				}
				result = na;
				return true;
			}
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				Type et = type.GetGenericArguments()[0];
				IList list = (IList)Activator.CreateInstance(type);
				foreach (object item in (IList)v)
				{
					object e;
					if (!CopyValue(item, et, map, builtIn, depth + 1, out e))
						return builtIn;
					list.Add(e);
				}
				result = list;
				return true;
			}
			if (type.IsDefined(typeof(SerializableAttribute), false) && !typeof(IEnumerable).IsAssignableFrom(type) && depth < 7)
			{
				object copy = Activator.CreateInstance(type, true);
				for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
					foreach (FieldInfo f in t.GetFields(AnyInstance))
					{
						if (!Serialized(f))
							continue;
						object fv;
						if (CopyValue(f.GetValue(v), f.FieldType, map, false, depth + 1, out fv))
							f.SetValue(copy, fv);
					}
				result = copy;
				return true;
			}
			return builtIn;
		}

		// ---- invokes ----

		internal static void AddInvoke(MonoBehaviour mb, string name, float time)
		{
			Invocation inv = new Invocation();
			inv.owner = mb;
			inv.name = name;
			inv.time = Time.time + time;
			invokes.Add(inv);
		}

		internal static void CancelInvoke(MonoBehaviour mb, string name)
		{
			invokes.RemoveAll(delegate(Invocation i) { return i.owner == (object)mb && (name == null || i.name == name); });
		}


		internal static void RunInvokes()
		{
			foreach (Invocation inv in invokes.ToArray())
			{
				if (!invokes.Contains(inv))
					continue;
				if (inv.owner.destroyed)
				{
					invokes.Remove(inv);
					continue;
				}
				if (Time.time < inv.time)
					continue;
				invokes.Remove(inv);
				if (!Call(inv.owner, inv.name, false, null))
					Debug.LogError("Trying to Invoke method: " + inv.owner.GetType().Name + "." + inv.name + " couldn't be called.");
			}
		}

		// ---- coroutines ----

		internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator routine, string name)
		{
			Coroutine co = new Coroutine();
			co.owner = mb;
			co.routine = routine;
			co.methodName = name;
			if (routine == null || !Live(mb.owner))
			{
				if (routine != null)
					Debug.LogError("Coroutine couldn't be started because the game object '" + mb.name + "' is inactive!");
				co.done = true;
				return co;
			}
			coroutines.Add(co);
			Advance(co);
			return co;
		}

		internal static Coroutine StartCoroutine(MonoBehaviour mb, string name, bool hasValue, object value)
		{
			MethodInfo m = FindMethod(mb.GetType(), name, hasValue);
			IEnumerator routine = null;
			if (m != null)
			{
				object[] args = m.GetParameters().Length == 1 ? new object[] { value } : new object[0];
				callDepth++;
				try
				{
					routine = m.Invoke(mb, args) as IEnumerator;
				}
				catch (TargetInvocationException e)
				{
					LogException(e.InnerException);
				}
				finally
				{
					callDepth--;
				}
			}
			else
				Debug.LogError("Coroutine '" + name + "' couldn't be started!");
			return StartCoroutine(mb, routine, name);
		}

		static void Advance(Coroutine co)
		{
			co.frame = Time.frameCount;
			callDepth++;
			try
			{
				if (!co.routine.MoveNext())
				{
					co.done = true;
					return;
				}
			}
			catch (Exception e)
			{
				co.done = true;
				LogException(e);
				return;
			}
			finally
			{
				callDepth--;
			}
			co.waitFor = co.routine.Current;
			WaitForSeconds w = co.waitFor as WaitForSeconds;
			if (w != null)
				co.resumeTime = Time.time + w.seconds;
		}

		internal static void StopCoroutines(MonoBehaviour mb, string name)
		{
			foreach (Coroutine co in coroutines)
				if (co.owner == (object)mb && (name == null || co.methodName == name))
					co.done = true;
		}

		// endOfFrame false: the pass after Update; true: the WaitForEndOfFrame pass.
		internal static void RunCoroutines(bool endOfFrame)
		{
			foreach (Coroutine co in coroutines.ToArray())
			{
				if (co.done)
					continue;
				if (co.owner.destroyed || !Live(co.owner.owner))
				{
					co.done = true;
					continue;
				}
				bool atEnd = co.waitFor is WaitForEndOfFrame;
				if (atEnd != endOfFrame || (!endOfFrame && co.frame == Time.frameCount))
					continue;
				if (co.waitFor is WaitForSeconds && Time.time < co.resumeTime)
					continue;
				Coroutine inner = co.waitFor as Coroutine;
				if (inner != null && !inner.done)
					continue;
				Advance(co);
			}
			coroutines.RemoveAll(delegate(Coroutine c) { return c.done; });
		}

		// ---- levels and reset ----

		internal static void Clear()
		{
			foreach (GameObject go in objects.ToArray())
				if (!go.destroyed && !go.isAsset && go.tr.parentTr == null)
					Destroy(go, true);
			foreach (GameObject go in objects)
			{
				go.destroyed = true;
				foreach (Component c in go.components)
					c.destroyed = true;
			}
			objects.Clear();
			toDestroy.Clear();
			invokes.Clear();
			coroutines.Clear();
			pendingLevel = null;
			callDepth = 0;
			deferDepth = 0;
			assetDepth = 0;
			inFrame = false;
		}
	}
}
