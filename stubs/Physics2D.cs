// Stand-in for Unity's 2D physics, plainly: a Rigidbody2D's velocity moves its object each fixed step
// (no forces, no gravity on bodies); enabled circle and box colliders of different objects that overlap
// send OnTriggerEnter2D / OnTriggerStay2D / OnTriggerExit2D to the behaviours of both objects.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Rigidbody2D : Component
	{
		private bool _isKinematic;

		public Vector2 velocity;

		// Made kinematic, a body stops; given a velocity afterwards, it still moves.
		public bool isKinematic
		{
			get { return _isKinematic; }
			set
			{
				_isKinematic = value;
				if (value)
				{
					velocity = Vector2.zero;
				}
			}
		}
	}

	public abstract class Collider2D : Behaviour
	{
		public Vector2 offset;

		internal Vector2 Center
		{
			get { return transform.TransformPoint(offset); }
		}

		internal Vector2 Scale
		{
			get
			{
				Vector3 scale = transform.lossyScale;
				return new Vector2(Math.Abs(scale.x), Math.Abs(scale.y));
			}
		}

		internal abstract bool Overlaps(Collider2D other);

		internal static bool CircleBox(CircleCollider2D circle, BoxCollider2D box)
		{
			Vector2 center = circle.Center;
			Vector2 boxCenter = box.Center;
			Vector2 half = box.HalfSize;
			float x = Mathf.Clamp(center.x, boxCenter.x - half.x, boxCenter.x + half.x);
			float y = Mathf.Clamp(center.y, boxCenter.y - half.y, boxCenter.y + half.y);
			return Vector2.Distance(center, new Vector2(x, y)) <= circle.WorldRadius;
		}
	}

	public class CircleCollider2D : Collider2D
	{
		public float radius = 0.5f;

		internal float WorldRadius
		{
			get { return radius * Math.Max(Scale.x, Scale.y); }
		}

		internal override bool Overlaps(Collider2D other)
		{
			CircleCollider2D circle = other as CircleCollider2D;
			if (circle != null)
			{
				return Vector2.Distance(Center, circle.Center) <= WorldRadius + circle.WorldRadius;
			}
			return CircleBox(this, (BoxCollider2D)other);
		}
	}

	public class BoxCollider2D : Collider2D
	{
		public Vector2 size = new Vector2(1, 1);

		internal Vector2 HalfSize
		{
			get { return new Vector2(size.x * Scale.x * 0.5f, size.y * Scale.y * 0.5f); }
		}

		internal override bool Overlaps(Collider2D other)
		{
			BoxCollider2D box = other as BoxCollider2D;
			if (box == null)
			{
				return CircleBox((CircleCollider2D)other, this);
			}
			// Both boxes are treated as axis-aligned in this stub, whatever the transform's
			// rotation, unlike Unity, which turns a rotated box.
			Vector2 distance = Center - box.Center;
			return Math.Abs(distance.x) <= HalfSize.x + box.HalfSize.x && Math.Abs(distance.y) <= HalfSize.y + box.HalfSize.y;
		}
	}

	public static class Physics2D
	{
		public static Vector2 gravity = new Vector2(0, -9.81f);
		internal static readonly HashSet<KeyValuePair<Collider2D, Collider2D>> Contacts = new HashSet<KeyValuePair<Collider2D, Collider2D>>();

		internal static void Step(float deltaTime)
		{
			List<Collider2D> colliders = new List<Collider2D>();
			foreach (GameObject obj in PlayerLoop.Objects.ToArray())
			{
				if (obj.Destroyed || !obj.activeInHierarchy)
				{
					continue;
				}
				foreach (Component component in obj.components.ToArray())
				{
					if (component is Rigidbody2D)
					{
						Vector2 velocity = ((Rigidbody2D)component).velocity;
						obj.transform.position += new Vector3(velocity.x, velocity.y, 0) * deltaTime;
					}
					else if (component is Collider2D && ((Collider2D)component).enabled)
					{
						colliders.Add((Collider2D)component);
					}
				}
			}

			HashSet<KeyValuePair<Collider2D, Collider2D>> touching = new HashSet<KeyValuePair<Collider2D, Collider2D>>();
			for (int i = 0; i < colliders.Count; i++)
			{
				for (int j = i + 1; j < colliders.Count; j++)
				{
					Collider2D a = colliders[i];
					Collider2D b = colliders[j];
					// This stub needs no Rigidbody2D and no trigger flag for a pair, unlike Unity,
					// where one side needs a Rigidbody2D and a collider must be a trigger.
					if (a.transform.root != b.transform.root && a.Overlaps(b))
					{
						touching.Add(new KeyValuePair<Collider2D, Collider2D>(a, b));
					}
				}
			}

			foreach (KeyValuePair<Collider2D, Collider2D> pair in touching)
			{
				Send(pair, Contacts.Contains(pair) ? "OnTriggerStay2D" : "OnTriggerEnter2D");
			}
			foreach (KeyValuePair<Collider2D, Collider2D> pair in Contacts)
			{
				// A pair with a destroyed collider gets no OnTriggerExit2D in this stub; Unity
				// sends one while Physics2D.callbacksOnDisable is on, which is its default.
				if (!touching.Contains(pair) && !pair.Key.Destroyed && !pair.Value.Destroyed)
				{
					Send(pair, "OnTriggerExit2D");
				}
			}
			Contacts.Clear();
			Contacts.UnionWith(touching);
		}

		private static void Send(KeyValuePair<Collider2D, Collider2D> pair, string message)
		{
			SendTo(pair.Key, pair.Value, message);
			SendTo(pair.Value, pair.Key, message);
		}

		private static void SendTo(Collider2D receiver, Collider2D other, string message)
		{
			if (receiver.Destroyed || other.Destroyed || !receiver.gameObject.activeInHierarchy)
			{
				return;
			}
			foreach (Component component in receiver.gameObject.components.ToArray())
			{
				if (component is MonoBehaviour && ((MonoBehaviour)component).enabled)
				{
					((MonoBehaviour)component).Call(message, other);
				}
			}
		}
	}
}
