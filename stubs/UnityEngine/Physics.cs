// Stand-in for the Unity engine (not Unity itself): vectors, random numbers, the camera's ray and
// the box colliders it hits, as a plain orthographic 2D mapping.
using System;

namespace UnityEngine
{
	public struct Vector3
	{
		public float x;
		public float y;
		public float z;

		public Vector3(float x, float y, float z)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static Vector3 zero
		{
			get { return new Vector3(0, 0, 0); }
		}

		public static Vector3 one
		{
			get { return new Vector3(1, 1, 1); }
		}

		public static Vector3 operator +(Vector3 a, Vector3 b)
		{
			return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		}

		public static Vector3 operator -(Vector3 a, Vector3 b)
		{
			return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
		}

		public static Vector3 operator *(Vector3 a, float d)
		{
			return new Vector3(a.x * d, a.y * d, a.z * d);
		}

		public static float Distance(Vector3 a, Vector3 b)
		{
			Vector3 d = a - b;
			return (float)Math.Sqrt(d.x * d.x + d.y * d.y + d.z * d.z);
		}

		public static Vector3 MoveTowards(Vector3 current, Vector3 target, float maxDistanceDelta)
		{
			float distance = Distance(current, target);
			if (distance <= maxDistanceDelta)
				return target;
			return current + (target - current) * (maxDistanceDelta / distance);
		}
	}

	public static class Mathf
	{
		public static float Abs(float f)
		{
			return Math.Abs(f);
		}
	}

	public static class Random
	{
		private static System.Random generator = new System.Random();

		public static void InitState(int seed)
		{
			generator = new System.Random(seed);
		}

		// The maximum is excluded.
		public static int Range(int min, int max)
		{
			return generator.Next(min, max);
		}

		// Both ends are included.
		public static float Range(float min, float max)
		{
			return min + (max - min) * (generator.Next(0, (1 << 24) + 1) / (float)(1 << 24));
		}
	}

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
		public Transform transform;
		public Vector3 point;
	}

	// Screen x/y map onto world x/y from the camera's position; the ray runs along +z.
	public sealed class Camera : Behaviour
	{
		public Ray ScreenPointToRay(Vector3 position)
		{
			return new Ray(transform.position + new Vector3(position.x, position.y, 0), new Vector3(0, 0, 1));
		}
	}

	// A box of this size centred on its object.
	public sealed class BoxCollider : Behaviour
	{
		public Vector3 size;
	}

	public static class Physics
	{
		// The nearest enabled box on an active object whose x/y extent holds the ray.
		public static bool Raycast(Ray ray, out RaycastHit hitInfo)
		{
			hitInfo = new RaycastHit();
			float nearest = float.MaxValue;
			foreach (GameObject obj in Engine.objects)
			{
				BoxCollider box = obj.GetComponent<BoxCollider>();
				if (box == null || !box.enabled || !obj.activeInHierarchy)
					continue;
				Vector3 centre = obj.transform.position;
				float distance = centre.z - ray.origin.z;
				if (distance >= 0 && distance < nearest
					&& Math.Abs(ray.origin.x - centre.x) <= box.size.x / 2
					&& Math.Abs(ray.origin.y - centre.y) <= box.size.y / 2)
				{
					nearest = distance;
					hitInfo.transform = obj.transform;
					hitInfo.point = new Vector3(ray.origin.x, ray.origin.y, centre.z);
				}
			}
			return hitInfo.transform != null;
		}
	}
}
