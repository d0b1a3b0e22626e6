// Stand-in for Unity's Physics, RaycastHit, LayerMask, Collision and RigidbodyConstraints (UnityEngine), written for this project: box raycasts and overlap messages.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum RigidbodyConstraints
	{
	}

	public struct RaycastHit
	{
		public Vector3 point;
		public Vector3 normal;
		public float distance;
		public Collider collider;
	}

	public struct LayerMask
	{
		static readonly string[] names = {
			"Default", "TransparentFX", "Ignore Raycast", null, "Water", null, null, null,
			"Environment", "Obstacle", "Vehicles", "DeathObstacle", "2D GUI", null, "Magnet"
		};

		int mMask;

		public static implicit operator int(LayerMask mask) { return mask.mMask; }

		public static implicit operator LayerMask(int intVal)
		{
			LayerMask mask = new LayerMask();
			mask.mMask = intVal;
			return mask;
		}

		public static int NameToLayer(string layerName)
		{
			for (int i = 0; i < names.Length; i++)
				if (names[i] != null && names[i] == layerName)
					return i;
			return -1;
		}
	}

	public class Collision
	{
		Collider mCollider;

		public Collision(Collider collider)
		{
			mCollider = collider;
		}

		// The collider that was hit.
		public Collider collider { get { return mCollider; } }
		public Rigidbody rigidbody { get { return mCollider.attachedRigidbody; } }

		// The object hit: its Rigidbody's object when it has one, else the collider's.
		public GameObject gameObject
		{
			get
			{
				Rigidbody body = rigidbody;
				return body != null ? body.gameObject : mCollider.gameObject;
			}
		}

		public Transform transform { get { return gameObject.transform; } }
	}

	public static class Physics
	{
		class Contact
		{
			public Collider a;
			public Collider b;
			public bool trigger;
		}

		// Pairs overlapping at the last Step, by the two colliders' instance ids.
		static Dictionary<long, Contact> contacts = new Dictionary<long, Contact>();

		static bool Live(Collider c)
		{
			return c != null && c.enabled && c.gameObject.active;
		}

		static List<Collider> LiveColliders()
		{
			List<Collider> list = new List<Collider>();
			foreach (Object o in Object.FindObjectsOfType(typeof(Collider))) {
				Collider c = (Collider)o;
				if (Live(c))
					list.Add(c);
			}
			return list;
		}

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance, int layerMask)
		{
			hitInfo = new RaycastHit();
			bool found = false;
			foreach (Collider c in LiveColliders()) {
				if ((layerMask & (1 << c.gameObject.layer)) == 0)
					continue;
				float t;
				Vector3 normal;
				if (!HitBox(ray, c.bounds, out t, out normal) || t > distance)
					continue;
				if (found && t >= hitInfo.distance)
					continue;
				found = true;
				hitInfo.distance = t;
				hitInfo.point = ray.GetPoint(t);
				hitInfo.normal = normal;
				hitInfo.collider = c;
			}
			return found;
		}

		// Where the ray enters the box (slab method); a ray starting inside hits nothing, as in Unity.
		static bool HitBox(Ray ray, Bounds box, out float enter, out Vector3 normal)
		{
			enter = 0f;
			normal = Vector3.zero;
			Vector3 o = ray.origin, d = ray.direction, min = box.min, max = box.max;
			float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
			for (int i = 0; i < 3; i++) {
				if (Math.Abs(d[i]) < 1E-08f) {
					if (o[i] < min[i] || o[i] > max[i])
						return false;
					continue;
				}
				float t1 = (min[i] - o[i]) / d[i];
				float t2 = (max[i] - o[i]) / d[i];
				Vector3 n = Vector3.zero;
				n[i] = d[i] > 0f ? -1f : 1f;
				if (t1 > t2) {
					float s = t1;
					t1 = t2;
					t2 = s;
				}
				if (t1 > tmin) {
					tmin = t1;
					normal = n;
				}
				if (t2 < tmax)
					tmax = t2;
				if (tmin > tmax)
					return false;
			}
			if (tmin < 0f)
				return false;
			enter = tmin;
			return true;
		}

		static long Key(Collider a, Collider b)
		{
			int i = a.instanceId, j = b.instanceId;
			if (i > j) {
				int s = i;
				i = j;
				j = s;
			}
			return ((long)i << 32) | (uint)j;
		}

		// Called once a frame by Simulation.Step: sends the enter and exit messages of the pairs of
		// live colliders whose boxes began or stopped overlapping, where one side has a Rigidbody.
		public static void Step()
		{
			List<Collider> all = LiveColliders();
			Dictionary<long, Contact> now = new Dictionary<long, Contact>();
			List<Contact> entered = new List<Contact>();
			Rigidbody[] bodies = new Rigidbody[all.Count];
			Bounds[] boxes = new Bounds[all.Count];
			for (int i = 0; i < all.Count; i++) {
				bodies[i] = all[i].attachedRigidbody;
				boxes[i] = all[i].bounds;
			}
			for (int i = 0; i < all.Count; i++) {
				if (bodies[i] == null)
					continue;
				for (int j = 0; j < all.Count; j++) {
					if (j == i || bodies[j] == bodies[i] || (bodies[j] != null && j < i))
						continue;
					if (!boxes[i].Intersects(boxes[j]))
						continue;
					long key = Key(all[i], all[j]);
					Contact contact;
					if (!contacts.TryGetValue(key, out contact)) {
						contact = new Contact();
						contact.a = all[i];
						contact.b = all[j];
						contact.trigger = all[i].isTrigger || all[j].isTrigger;
						entered.Add(contact);
					}
					now[key] = contact;
				}
			}
			List<Contact> exited = new List<Contact>();
			foreach (KeyValuePair<long, Contact> pair in contacts)
				if (!now.ContainsKey(pair.Key) && Live(pair.Value.a) && Live(pair.Value.b))
					exited.Add(pair.Value);
			contacts = now;
			foreach (Contact contact in entered)
				Send(contact, contact.trigger ? "OnTriggerEnter" : "OnCollisionEnter");
			foreach (Contact contact in exited)
				Send(contact, contact.trigger ? "OnTriggerExit" : "OnCollisionExit");
		}

		// Both sides hear of the other: the collider's object, and its Rigidbody's object when that
		// is another one. A side destroyed or switched off by an earlier message hears nothing.
		static void Send(Contact contact, string message)
		{
			SendTo(contact.a, contact.b, contact.trigger, message);
			SendTo(contact.b, contact.a, contact.trigger, message);
		}

		static void SendTo(Collider self, Collider other, bool trigger, string message)
		{
			if (!Live(self) || other == null)
				return;
			object arg = trigger ? (object)other : new Collision(other);
			self.gameObject.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
			Rigidbody body = self.attachedRigidbody;
			if (body != null && body.gameObject != self.gameObject && body.gameObject.active)
				body.gameObject.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
		}
	}
}
