// Stand-in for the Unity engine (UnityEngine): cameras, renderers, colliders and the other scene
// components. Nothing is drawn; each keeps what it is given so the host can show it.
using System;
using System.Linq;

namespace UnityEngine
{
	public class Texture2D : Object
	{
		public int width, height;
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
	}

	public class Material : Object
	{
		public Color color = Color.white;
		public Vector2 mainTextureScale = new Vector2(1, 1);
		public Vector2 mainTextureOffset;
	}

	public class Renderer : Component
	{
		public Material material = new Material();
		public string sortingLayerName;
		public int sortingOrder;
		/// <summary>A unit cube at the object, scaled by its lossy scale.</summary>
		public Bounds bounds { get { return new Bounds(transform.position, transform.lossyScale); } }

		internal override Component CopyFor(GameObject go)
		{
			Renderer r = (Renderer)base.CopyFor(go);
			r.material = new Material { name = material.name, color = material.color, mainTextureScale = material.mainTextureScale, mainTextureOffset = material.mainTextureOffset };
			return r;
		}
	}

	public class TextMesh : Component
	{
		public string text;
	}

	public class ParticleSystem : Component
	{
		public float startLifetime = 5f;
	}

	public class LineRenderer : Component
	{
		public Vector3[] positions = new Vector3[0];
		public float startWidth, endWidth;
		public void SetVertexCount(int count) { positions = new Vector3[count]; }
		public void SetWidth(float start, float end) { startWidth = start; endWidth = end; }
		public void SetPosition(int index, Vector3 position) { positions[index] = position; }

		internal override Component CopyFor(GameObject go)
		{
			LineRenderer l = (LineRenderer)base.CopyFor(go);
			l.positions = (Vector3[])positions.Clone();
			return l;
		}
	}

	public class Collider : Component { }

	public class BoxCollider : Collider
	{
		public Vector3 size = Vector3.one;
	}

	public struct RaycastHit
	{
		public Collider collider { get; internal set; }
		public float distance { get; internal set; }
	}

	public static class Physics
	{
		/// <summary>The nearest active box that the ray enters within maxDistance.</summary>
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
		{
			// Only BoxColliders are tested, as axis-aligned boxes that ignore rotation and the
			// collider's center, and a ray starting inside a box hits it at distance 0. Unity
			// tests every collider type with its rotation and does not report colliders that
			// contain the ray's origin.
			hitInfo = new RaycastHit();
			float best = float.MaxValue;
			foreach (GameObject go in Engine.AllObjects().Where(g => g.activeInHierarchy))
			{
				BoxCollider box = go.GetComponent<BoxCollider>();
				if (box == null) continue;
				Vector3 c = go.transform.position, s = go.transform.lossyScale;
				float[] o = { ray.origin.x, ray.origin.y, ray.origin.z }, d = { ray.direction.x, ray.direction.y, ray.direction.z };
				float[] mid = { c.x, c.y, c.z }, half = { Math.Abs(box.size.x * s.x) / 2, Math.Abs(box.size.y * s.y) / 2, Math.Abs(box.size.z * s.z) / 2 };
				float near = 0, far = maxDistance;
				for (int i = 0; i < 3 && near <= far; i++)
				{
					if (d[i] == 0)
					{
						if (Math.Abs(o[i] - mid[i]) > half[i]) far = -1;
						continue;
					}
					float t1 = (mid[i] - half[i] - o[i]) / d[i], t2 = (mid[i] + half[i] - o[i]) / d[i];
					near = Math.Max(near, Math.Min(t1, t2));
					far = Math.Min(far, Math.Max(t1, t2));
				}
				if (near <= far && near < best)
				{
					best = near;
					hitInfo = new RaycastHit { collider = box, distance = near };
				}
			}
			return hitInfo.collider != null;
		}
	}

	/// <summary>An orthographic camera; its axes come from its transform's Euler angles, applied
	/// in Unity's order: Z, then X, then Y.</summary>
	public class Camera : Behaviour
	{
		public bool orthographic = true;
		public float orthographicSize = 5f;
		public float nearClipPlane = 0.3f, farClipPlane = 1000f;
		public float aspect { get { return (float)Screen.width / Screen.height; } }

		public static Camera main
		{
			get
			{
				// Unity returns the first enabled camera tagged MainCamera, or null if there is
				// none. This stub instead matches the name "Main Camera" and otherwise falls back
				// to any active camera.
				Camera[] cams = Engine.AllObjects().Where(g => g.activeInHierarchy).Select(g => g.GetComponent<Camera>()).Where(c => c != null).ToArray();
				return cams.FirstOrDefault(c => c.name == "Main Camera" || c.gameObject.name == "Main Camera") ?? cams.FirstOrDefault();
			}
		}

		Vector3 Axis(Vector3 v)
		{
			Vector3 e = transform.eulerAngles * (float)(Math.PI / 180);
			v = new Vector3(v.x * (float)Math.Cos(e.z) - v.y * (float)Math.Sin(e.z), v.x * (float)Math.Sin(e.z) + v.y * (float)Math.Cos(e.z), v.z);
			v = new Vector3(v.x, v.y * (float)Math.Cos(e.x) - v.z * (float)Math.Sin(e.x), v.y * (float)Math.Sin(e.x) + v.z * (float)Math.Cos(e.x));
			return new Vector3(v.x * (float)Math.Cos(e.y) + v.z * (float)Math.Sin(e.y), v.y, -v.x * (float)Math.Sin(e.y) + v.z * (float)Math.Cos(e.y));
		}
		internal Vector3 right { get { return Axis(Vector3.right); } }
		internal Vector3 up { get { return Axis(Vector3.up); } }
		internal Vector3 forward { get { return Axis(Vector3.forward); } }

		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			// Always projects orthographically, even when orthographic is false, whereas Unity
			// then uses a perspective projection.
			return transform.position
				+ right * ((p.x / Screen.width * 2 - 1) * orthographicSize * aspect)
				+ up * ((p.y / Screen.height * 2 - 1) * orthographicSize)
				+ forward * p.z;
		}

		public Ray ScreenPointToRay(Vector3 p)
		{
			return new Ray(ScreenToWorldPoint(new Vector3(p.x, p.y, nearClipPlane)), forward);
		}

		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			Vector3 d = p - transform.position;
			return new Vector3(
				(Vector3.Dot(d, right) / (orthographicSize * aspect) + 1) / 2 * Screen.width,
				(Vector3.Dot(d, up) / orthographicSize + 1) / 2 * Screen.height,
				Vector3.Dot(d, forward));
		}
	}

	public static class GeometryUtility
	{
		/// <summary>The six planes of the camera's view box (left, right, bottom, top, near, far),
		/// normals pointing inside.</summary>
		public static Plane[] CalculateFrustumPlanes(Camera camera)
		{
			Vector3 p = camera.transform.position, r = camera.right, u = camera.up, f = camera.forward;
			float w = camera.orthographicSize * camera.aspect, h = camera.orthographicSize;
			return new[] {
				new Plane(r, p - r * w), new Plane(-r, p + r * w),
				new Plane(u, p - u * h), new Plane(-u, p + u * h),
				new Plane(f, p + f * camera.nearClipPlane), new Plane(-f, p + f * camera.farClipPlane),
			};
		}

		/// <summary>False when the box lies wholly outside one of the planes.</summary>
		public static bool TestPlanesAABB(Plane[] planes, Bounds bounds)
		{
			Vector3 e = bounds.extents;
			foreach (Plane pl in planes)
			{
				float reach = Math.Abs(pl.normal.x) * e.x + Math.Abs(pl.normal.y) * e.y + Math.Abs(pl.normal.z) * e.z;
				if (Vector3.Dot(pl.normal, bounds.center) + pl.distance + reach < 0) return false;
			}
			return true;
		}
	}

	/// <summary>
	/// Unity's Resources.Load returns null for a path with no asset.
	/// </summary>
	public static class Resources
	{
		/// <summary>The prefab the host registered for path, else a blank placeholder.</summary>
		public static Object Load(string path) { return Engine.Prefab(path); }
	}
}
