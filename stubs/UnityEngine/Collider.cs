// Stand-in for Unity's Collider and BoxCollider (UnityEngine), written for this project: axis-aligned boxes for Physics.
using System;

namespace UnityEngine
{
	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;

		// The world-space box around the collider.
		public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }

		// The Rigidbody on this object or the nearest parent, as in Unity's compound colliders.
		public Rigidbody attachedRigidbody
		{
			get
			{
				for (Transform t = transform; t != null; t = t.parent) {
					Rigidbody body = t.GetComponent<Rigidbody>();
					if (body != null)
						return body;
				}
				return null;
			}
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public Vector3 size = Vector3.one;

		// The box scaled by lossyScale, turned by the rotation, and bounded on the world axes.
		public override Bounds bounds
		{
			get
			{
				Transform t = transform;
				Vector3 scale = t.lossyScale;
				Quaternion rotation = t.rotation;
				Vector3 half = Vector3.Scale(size * 0.5f, scale);
				Vector3 ax = rotation * new Vector3(half.x, 0f, 0f);
				Vector3 ay = rotation * new Vector3(0f, half.y, 0f);
				Vector3 az = rotation * new Vector3(0f, 0f, half.z);
				Vector3 extents = new Vector3(
					Math.Abs(ax.x) + Math.Abs(ay.x) + Math.Abs(az.x),
					Math.Abs(ax.y) + Math.Abs(ay.y) + Math.Abs(az.y),
					Math.Abs(ax.z) + Math.Abs(ay.z) + Math.Abs(az.z));
				Bounds b = new Bounds(t.TransformPoint(center), Vector3.zero);
				b.extents = extents;
				return b;
			}
		}
	}
}
