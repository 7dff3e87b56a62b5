// Engine stand-in: input as the example sets it. Keys and the mouse button are held until released;
// the "Down" forms are true in the first frame that they are held.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum KeyCode { N = 110, X = 120, Z = 122, UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276 }

	public static partial class Input
	{
		static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), heldBefore = new HashSet<KeyCode>();
		static bool mouseHeld, mouseHeldBefore;
		public static Vector3 mousePosition;
		public static Vector3 acceleration = new Vector3(0f, 0f, -1f);

		internal static void Reset() { held.Clear(); heldBefore.Clear(); mouseHeld = mouseHeldBefore = false; acceleration = new Vector3(0f, 0f, -1f); }
		internal static void EndFrame() { heldBefore.Clear(); heldBefore.UnionWith(held); mouseHeldBefore = mouseHeld; }

		/// <summary>Holds or releases a key, as the example's key step does.</summary>
		public static void SetKey(KeyCode key, bool down) { if (down) held.Add(key); else held.Remove(key); }
		/// <summary>Moves the mouse and holds or releases its left button, as the example's touch step does.</summary>
		public static void SetMouse(Vector3 position, bool down) { mousePosition = position; mouseHeld = down; }

		public static bool GetKey(KeyCode key) { return held.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return held.Contains(key) && !heldBefore.Contains(key); }
		public static bool GetMouseButton(int button) { return button == 0 && mouseHeld; }
		public static bool GetMouseButtonDown(int button) { return button == 0 && mouseHeld && !mouseHeldBefore; }
	}
}
