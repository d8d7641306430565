// Stand-in for Unity's engine API: Camera (view maths real, nothing drawn), Light and QualitySettings (data holders).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Nothing is rendered: depth and cullingMask are only stored, and rect only feeds the view
	/// maths below, while Unity draws the scene from each enabled camera.
	/// </summary>
	public class Camera : Behaviour
	{
		public float fieldOfView = 60f;
		public float nearClipPlane = 0.3f;
		public float farClipPlane = 1000f;
		public bool orthographic;
		public float orthographicSize = 5f;
		public float depth;
		public int cullingMask = -1;
		public Rect rect = new Rect(0f, 0f, 1f, 1f);

		// The first enabled camera tagged "MainCamera" (a scene's camera counts from its load, before the scripts' Awake).
		public static Camera main
		{
			get
			{
				foreach (Camera c in Engine.FindObjects(typeof(Camera), false))
					if (c.enabled && c.gameObject.CompareTag("MainCamera")) return c;
				return null;
			}
		}

		public bool isOrthoGraphic { get { return orthographic; } set { orthographic = value; } }

		public Rect pixelRect { get { return new Rect(rect.x * Screen.width, rect.y * Screen.height, rect.width * Screen.width, rect.height * Screen.height); } }

		public float aspect { get { return pixelRect.height > 0f ? pixelRect.width / pixelRect.height : 1f; } }

		public Matrix4x4 projectionMatrix
		{
			get
			{
				if (orthographic)
				{
					float hw = orthographicSize * aspect;
					return Matrix4x4.Ortho(-hw, hw, -orthographicSize, orthographicSize, nearClipPlane, farClipPlane);
				}
				return Matrix4x4.Perspective(fieldOfView, aspect, nearClipPlane, farClipPlane);
			}
		}

		// View space looks down -z, as in Unity; the camera's place and turn make it, not its scale.
		public Matrix4x4 worldToCameraMatrix { get { return Matrix4x4.Scale(new Vector3(1f, 1f, -1f)) * Matrix4x4.TRS(transform.position, transform.rotation, Vector3.one).inverse; } }

		public Matrix4x4 cameraToWorldMatrix { get { return worldToCameraMatrix.inverse; } }

		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Vector3 v = worldToCameraMatrix.MultiplyPoint3x4(position);
			Vector4 clip = projectionMatrix * new Vector4(v.x, v.y, v.z, 1f);
			float w = clip.w == 0f ? 1f : clip.w;
			return new Vector3((clip.x / w + 1f) * 0.5f, (clip.y / w + 1f) * 0.5f, -v.z);
		}

		public Vector3 ViewportToWorldPoint(Vector3 position)
		{
			float nx = position.x * 2f - 1f, ny = position.y * 2f - 1f, d = position.z;
			Vector3 view;
			if (orthographic) view = new Vector3(nx * orthographicSize * aspect, ny * orthographicSize, -d);
			else
			{
				float t = (float)Math.Tan(fieldOfView * Mathf.Deg2Rad * 0.5f);
				view = new Vector3(nx * d * t * aspect, ny * d * t, -d);
			}
			return cameraToWorldMatrix.MultiplyPoint3x4(view);
		}

		public Vector3 WorldToScreenPoint(Vector3 position) { return ViewportToScreenPoint(WorldToViewportPoint(position)); }

		public Vector3 ScreenToWorldPoint(Vector3 position) { return ViewportToWorldPoint(ScreenToViewportPoint(position)); }

		public Vector3 ViewportToScreenPoint(Vector3 position)
		{
			Rect r = pixelRect;
			return new Vector3(r.x + position.x * r.width, r.y + position.y * r.height, position.z);
		}

		public Vector3 ScreenToViewportPoint(Vector3 position)
		{
			Rect r = pixelRect;
			return new Vector3(r.width > 0f ? (position.x - r.x) / r.width : 0f, r.height > 0f ? (position.y - r.y) / r.height : 0f, position.z);
		}

		public Ray ScreenPointToRay(Vector3 position)
		{
			Vector3 v = ScreenToViewportPoint(position);
			Vector3 near = ViewportToWorldPoint(new Vector3(v.x, v.y, nearClipPlane));
			Vector3 far = ViewportToWorldPoint(new Vector3(v.x, v.y, nearClipPlane + 1f));
			return new Ray(near, far - near);
		}
	}

	public enum LightType { Spot = 0, Directional = 1, Point = 2, Area = 3 }

	/// <summary>
	/// A Light here only keeps its settings and lights nothing, unlike Unity.
	/// </summary>
	public class Light : Behaviour
	{
		public LightType type = LightType.Point;
		public Color color = Color.white;
		public float intensity = 1f;
		public float range = 10f;
	}

	public sealed class QualitySettings : Object
	{
		/// <summary>
		/// The value is only stored here, while in Unity it sets how many vertical blanks each
		/// frame waits for.
		/// </summary>
		public static int vSyncCount { get; set; }
	}
}
