// Stand-in for Unity's Input: the mouse, touches, keys and the wheel axis, fed by the host or a test
// through the Feed* calls (not Unity's) and read by the game as Unity's Input.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TouchPhase
	{
		Began,
		Moved,
		Stationary,
		Ended,
		Canceled
	}

	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public TouchPhase phase { get; set; }
	}

	public enum KeyCode
	{
		None,
		Escape,
		A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		Space,
		Return
	}

	public static class Input
	{
		private static readonly bool[] MouseHeld = new bool[3];
		private static readonly bool[] MouseDown = new bool[3];
		private static readonly bool[] MouseUp = new bool[3];
		private static readonly HashSet<KeyCode> KeysDown = new HashSet<KeyCode>();
		private static readonly Dictionary<string, float> Axes = new Dictionary<string, float>();
		private static readonly List<Touch> TouchList = new List<Touch>();

		public static Vector3 mousePosition { get; set; }

		public static Touch[] touches
		{
			get { return TouchList.ToArray(); }
		}

		public static int touchCount
		{
			get { return TouchList.Count; }
		}

		public static bool GetMouseButtonDown(int button)
		{
			return MouseDown[button];
		}

		public static bool GetMouseButtonUp(int button)
		{
			return MouseUp[button];
		}

		public static bool GetKeyDown(KeyCode key)
		{
			return KeysDown.Contains(key);
		}

		public static float GetAxis(string axisName)
		{
			float value;
			// An axis name not fed this frame gives 0 in this stub, unlike Unity, which throws for
			// an axis that is not set up; EndFrame clears fed values, so each lasts one frame with
			// no smoothing.
			return Axes.TryGetValue(axisName, out value) ? value : 0;
		}

		public static void FeedMouseButton(int button, bool held)
		{
			if (held && !MouseHeld[button])
			{
				MouseDown[button] = true;
			}
			if (!held && MouseHeld[button])
			{
				MouseUp[button] = true;
			}
			MouseHeld[button] = held;
		}

		public static void FeedKey(KeyCode key)
		{
			KeysDown.Add(key);
		}

		public static void FeedAxis(string axisName, float value)
		{
			Axes[axisName] = value;
		}

		// One finger: Began on a new touch, Moved while it goes on, Ended when it is lifted.
		public static void FeedTouch(int fingerId, Vector2 position, TouchPhase phase)
		{
			TouchList.RemoveAll(t => t.fingerId == fingerId);
			Touch touch = new Touch();
			touch.fingerId = fingerId;
			touch.position = position;
			touch.phase = phase;
			TouchList.Add(touch);
		}

		public static void Reset()
		{
			for (int i = 0; i < MouseHeld.Length; i++)
			{
				MouseHeld[i] = false;
			}
			TouchList.Clear();
			EndFrame();
		}

		internal static void EndFrame()
		{
			for (int i = 0; i < MouseDown.Length; i++)
			{
				MouseDown[i] = false;
				MouseUp[i] = false;
			}
			KeysDown.Clear();
			Axes.Clear();
			TouchList.RemoveAll(t => t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled);
			for (int i = 0; i < TouchList.Count; i++)
			{
				Touch touch = TouchList[i];
				if (touch.phase == TouchPhase.Began)
				{
					touch.phase = TouchPhase.Stationary;
					TouchList[i] = touch;
				}
			}
		}
	}
}
