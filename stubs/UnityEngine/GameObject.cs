// Stand-in for Unity's GameObject (UnityEngine), written for this project: Unity 3 active flags, components, messages, Find.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal List<Component> components = new List<Component>();
		internal Transform tr;
		internal bool isAsset;
		internal bool kept;
		internal bool activeFlag = true;
		string tagName = "Untagged";

		/// <summary>
		/// A plain field, so any int is kept, whereas Unity rejects a layer outside 0 to 31.
		/// </summary>
		public int layer;

		public GameObject() : this("New Game Object")
		{
		}

		public GameObject(string name)
		{
			this.name = name;
			Engine.Register(this);
			tr = new Transform();
			Engine.Attach(this, tr);
		}

		public Transform transform
		{
			get { return tr; }
		}

		public string tag
		{
			get { return tagName; }
			// Any string is stored here, including a tag that is not defined, whereas Unity throws
			// on an undefined tag.
			set { tagName = value; }
		}

		public bool active
		{
			get { return activeFlag; }
			set { Engine.SetActive(this, value); }
		}

		public void SetActiveRecursively(bool state)
		{
			Engine.SetActiveRecursively(this, state);
		}

		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Animation animation { get { return GetComponent<Animation>(); } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem>(); } }

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(Type componentType)
		{
			Component c = (Component)Activator.CreateInstance(componentType);
			Engine.Attach(this, c);
			Engine.Added(c);
			return c;
		}

		public T GetComponent<T>() where T : Component
		{
			return (T)GetComponent(typeof(T));
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in components)
				if (type.IsInstanceOfType(c) && !c.destroyed)
					return c;
			return null;
		}

		public T[] GetComponents<T>() where T : Component
		{
			List<T> list = new List<T>();
			foreach (Component c in components)
				if (c is T && !c.destroyed)
					list.Add((T)c);
			return list.ToArray();
		}

		public T GetComponentInChildren<T>() where T : Component
		{
			return (T)GetComponentInChildren(typeof(T));
		}

		public Component GetComponentInChildren(Type type)
		{
			List<Component> list = Engine.Collect(this, type, true, false);
			return list.Count > 0 ? list[0] : null;
		}

		public T[] GetComponentsInChildren<T>() where T : Component
		{
			return (T[])Engine.ToArray(Engine.Collect(this, typeof(T), true, false), typeof(T));
		}

		public void SendMessage(string methodName)
		{
			Engine.Send(this, methodName, false, null, SendMessageOptions.RequireReceiver, 0);
		}

		public void SendMessage(string methodName, object value)
		{
			Engine.Send(this, methodName, true, value, SendMessageOptions.RequireReceiver, 0);
		}

		public void SendMessage(string methodName, SendMessageOptions options)
		{
			Engine.Send(this, methodName, false, null, options, 0);
		}

		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			Engine.Send(this, methodName, true, value, options, 0);
		}

		public void SendMessageUpwards(string methodName, SendMessageOptions options)
		{
			Engine.Send(this, methodName, false, null, options, 1);
		}

		public void BroadcastMessage(string methodName, SendMessageOptions options)
		{
			Engine.Send(this, methodName, false, null, options, -1);
		}

		public static GameObject Find(string name)
		{
			return Engine.FindGameObject(name);
		}
	}
}
