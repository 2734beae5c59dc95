// Stand-in for the Unity engine's orthographic camera and box collider. The camera looks along +z;
// screen pixel (0, 0) is the bottom left of a Screen.width x Screen.height view that spans
// 2 * orthographicSize world units in height and aspect times that in width.
namespace UnityEngine
{
	public struct Ray
	{
		public Vector3 origin;
		public Vector3 direction;

		public Ray(Vector3 origin, Vector3 direction)
		{
			this.origin = origin;
			this.direction = direction;
		}
	}

	public struct RaycastHit
	{
	}

	public class Camera : Behaviour
	{
		public float orthographicSize = 5f;
		private float aspectRatio;

		public float aspect
		{
			get { return aspectRatio > 0f ? aspectRatio : Screen.width / (float)Screen.height; }
			set { aspectRatio = value; }
		}

		public static Camera main
		{
			get
			{
				GameObject go = GameObject.FindGameObjectWithTag("MainCamera");
				return go == null ? null : go.GetComponent<Camera>();
			}
		}

		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			Vector3 c = transform.position;
			return new Vector3(c.x + (p.x / Screen.width * 2f - 1f) * orthographicSize * aspect, c.y + (p.y / Screen.height * 2f - 1f) * orthographicSize, c.z + p.z);
		}

		public Vector3 WorldToScreenPoint(Vector3 w)
		{
			Vector3 c = transform.position;
			return new Vector3(((w.x - c.x) / (orthographicSize * aspect) + 1f) / 2f * Screen.width, ((w.y - c.y) / orthographicSize + 1f) / 2f * Screen.height, w.z - c.z);
		}

		public Ray ScreenPointToRay(Vector3 p)
		{
			Vector3 w = ScreenToWorldPoint(new Vector3(p.x, p.y, 0f));
			return new Ray(w, new Vector3(0f, 0f, 1f));
		}
	}

	// An axis-aligned box of the given size around its object's position.
	public class BoxCollider : Component
	{
		public Vector3 size = Vector3.one;

		public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
		{
			hitInfo = new RaycastHit();
			Vector3 c = transform.position;
			float[] o = { ray.origin.x, ray.origin.y, ray.origin.z };
			float[] d = { ray.direction.x, ray.direction.y, ray.direction.z };
			float[] lo = { c.x - size.x / 2f, c.y - size.y / 2f, c.z - size.z / 2f };
			float[] hi = { c.x + size.x / 2f, c.y + size.y / 2f, c.z + size.z / 2f };
			float near = 0f;
			float far = maxDistance;
			for (int i = 0; i < 3; i++)
			{
				if (d[i] == 0f)
				{
					if (o[i] < lo[i] || o[i] > hi[i]) return false;
					continue;
				}
				float t1 = (lo[i] - o[i]) / d[i];
				float t2 = (hi[i] - o[i]) / d[i];
				if (t1 > t2)
				{
					float t = t1;
					t1 = t2;
					t2 = t;
				}
				if (t1 > near) near = t1;
				if (t2 < far) far = t2;
				if (near > far) return false;
			}
			return true;
		}
	}
}
