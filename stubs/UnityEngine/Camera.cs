// Stand-in for UnityEngine.Camera: perspective/orthographic projection between world and the simulated screen.
using System;

namespace UnityEngine
{
	public enum CameraClearFlags { Skybox = 1, SolidColor = 2, Depth = 3, Nothing = 4 }

	public class Camera : Behaviour
	{
		public float fieldOfView = 60f;
		public float nearClipPlane = 0.3f;
		public float farClipPlane = 1000f;
		public bool orthographic;
		public float orthographicSize = 5f;
		public float depth;
		public int cullingMask = -1;
		public Color backgroundColor = Color.black;
		public CameraClearFlags clearFlags = CameraClearFlags.Skybox;

		// The enabled camera on an active object tagged "MainCamera".
		public static Camera main
		{
			get
			{
				foreach (GameObject g in Engine.objects)
					if (g.tag == "MainCamera" && g.activeInHierarchy)
						foreach (Component c in g.components) if (c is Camera cam && cam.enabled && !cam.destroyed) return cam;
				return null;
			}
		}
		public static Camera[] allCameras => Array.ConvertAll(FindObjectsOfType(typeof(Camera)), o => (Camera)o);

		/// <summary>
		/// Pixel sizes always equal the whole Screen. Unity scales them by the camera's viewport
		/// rect and target texture, neither of which this stub has.
		/// </summary>
		public int pixelWidth => Screen.width;
		public int pixelHeight => Screen.height;
		/// <summary>
		/// Read-only here and always the screen ratio; in Unity aspect can be set, overriding that
		/// ratio.
		/// </summary>
		public float aspect => (float)Screen.width / Screen.height;
		public Rect pixelRect => new Rect(0, 0, Screen.width, Screen.height);
		float HalfH => orthographic ? orthographicSize : (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);

		public Vector3 WorldToViewportPoint(Vector3 p)
		{
			Vector3 v = Quaternion.Inverse(transform.rotation) * (p - transform.position);
			float s = orthographic ? 1f : v.z;
			if (Math.Abs(s) < 1e-6f) s = 1e-6f;
			return new Vector3(v.x / (s * HalfH * aspect) * 0.5f + 0.5f, v.y / (s * HalfH) * 0.5f + 0.5f, v.z);
		}
		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			Vector3 v = WorldToViewportPoint(p);
			return new Vector3(v.x * Screen.width, v.y * Screen.height, v.z);
		}
		public Vector3 ViewportToWorldPoint(Vector3 v)
		{
			float nx = v.x * 2f - 1f, ny = v.y * 2f - 1f;
			Vector3 local = orthographic ? new Vector3(nx * HalfH * aspect, ny * HalfH, v.z) : new Vector3(nx * HalfH * aspect, ny * HalfH, 1f) * v.z;
			return transform.position + transform.rotation * local;
		}
		public Vector3 ScreenToWorldPoint(Vector3 p) => ViewportToWorldPoint(new Vector3(p.x / Screen.width, p.y / Screen.height, p.z));
		public Vector3 ScreenToViewportPoint(Vector3 p) => new Vector3(p.x / Screen.width, p.y / Screen.height, p.z);
		public Vector3 ViewportToScreenPoint(Vector3 v) => new Vector3(v.x * Screen.width, v.y * Screen.height, v.z);
		public Ray ViewportPointToRay(Vector3 v)
		{
			float nx = v.x * 2f - 1f, ny = v.y * 2f - 1f;
			if (orthographic)
				return new Ray(transform.position + transform.rotation * new Vector3(nx * HalfH * aspect, ny * HalfH, nearClipPlane), transform.forward);
			Vector3 dir = transform.rotation * new Vector3(nx * HalfH * aspect, ny * HalfH, 1f);
			return new Ray(transform.position + dir * nearClipPlane, dir);
		}
		public Ray ScreenPointToRay(Vector3 p) => ViewportPointToRay(ScreenToViewportPoint(p));
	}
}
