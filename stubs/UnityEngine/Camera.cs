// Stand-in for Unity's Camera (UnityEngine), written for this project: view state and screen/world conversions on a 960x640 screen.
using System;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public float fieldOfView = 60f;
		public float farClipPlane = 1000f;
		public Rect rect = new Rect(0f, 0f, 1f, 1f);
		public bool orthographic;
		public float orthographicSize = 5f;
		public int cullingMask = -1;

		// The old name of fieldOfView.
		public float fov { get { return fieldOfView; } set { fieldOfView = value; } }

		// The first enabled camera tagged "MainCamera".
		public static Camera main
		{
			get
			{
				foreach (Object o in FindObjectsOfType(typeof(Camera))) {
					Camera c = (Camera)o;
					if (c.enabled && c.gameObject.active && c.gameObject.tag == "MainCamera")
						return c;
				}
				return null;
			}
		}

		public Rect pixelRect
		{
			get { return new Rect(rect.x * Screen.width, rect.y * Screen.height, rect.width * Screen.width, rect.height * Screen.height); }
		}

		// Half the view's height and width at distance z in front of the camera.
		void HalfSize(float z, out float halfWidth, out float halfHeight)
		{
			Rect r = pixelRect;
			halfHeight = orthographic ? orthographicSize : z * (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
			halfWidth = r.height > 0f ? halfHeight * r.width / r.height : halfHeight;
		}

		// Screen pixels with z the distance in front of the camera.
		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			float hw, hh;
			HalfSize(local.z, out hw, out hh);
			Rect r = pixelRect;
			return new Vector3(r.x + (local.x / hw + 1f) * 0.5f * r.width, r.y + (local.y / hh + 1f) * 0.5f * r.height, local.z);
		}

		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			float hw, hh;
			HalfSize(position.z, out hw, out hh);
			Rect r = pixelRect;
			Vector3 local = new Vector3(((position.x - r.x) / r.width * 2f - 1f) * hw, ((position.y - r.y) / r.height * 2f - 1f) * hh, position.z);
			return transform.position + transform.rotation * local;
		}
	}
}
