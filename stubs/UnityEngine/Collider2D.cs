// Stand-in for the engine's 2D colliders (UnityEngine): point tests in world space for mouse messages and gestures.
namespace UnityEngine
{
	public class Collider2D : Behaviour
	{
		public Vector2 offset;
		protected virtual Vector2 Size { get { return Vector2.zero; } }

		public Bounds bounds
		{
			get
			{
				Vector3 s = transform.lossyScale, c = transform.position + Vector3.Scale(offset, s);
				return new Bounds(new Vector3(c.x, c.y, transform.position.z), new Vector3(Mathf.Abs(Size.x * s.x), Mathf.Abs(Size.y * s.y), 0));
			}
		}

		public bool OverlapPoint(Vector2 point)
		{
			if (!isActiveAndEnabled) return false;
			Bounds b = bounds;
			return point.x >= b.min.x && point.x <= b.max.x && point.y >= b.min.y && point.y <= b.max.y;
		}

		// What the pointer lands on (mouse messages, gestures): the topmost enabled collider at a world point in front of
		// the main camera; smallest z, then the higher sorting order, then the last created.
		internal static Collider2D Topmost(Vector2 point)
		{
			Camera cam = Camera.main;
			Collider2D top = null;
			float bz = 0;
			int bo = 0;
			foreach (Collider2D k in FindObjectsOfType<Collider2D>())
			{
				float z = k.transform.position.z;
				if (!k.OverlapPoint(point) || cam != null && z <= cam.transform.position.z) continue;
				SpriteRenderer r = k.GetComponent<SpriteRenderer>();
				int o = r != null ? r.sortingOrder : 0;
				if (top == null || z < bz || z == bz && o >= bo) { top = k; bz = z; bo = o; }
			}
			return top;
		}
	}

	public class BoxCollider2D : Collider2D
	{
		public Vector2 size = Vector2.one;
		protected override Vector2 Size { get { return size; } }

		// Added to an object that shows a sprite, the box takes the sprite's bounds, as the engine does.
		internal void Fit()
		{
			SpriteRenderer r = GetComponent<SpriteRenderer>();
			if (r == null || r.sprite == null) return;
			size = r.sprite.bounds.size;
			offset = r.sprite.bounds.center;
		}
	}
}
