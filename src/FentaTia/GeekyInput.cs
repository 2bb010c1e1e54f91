using UnityEngine;

namespace FentaTia.GeekyInput
{
	/// <summary>
	/// The touch screen as one pointer: Unity reports a touch as mouse button 0.
	/// </summary>
	public static class GeekyInput
	{
		/// <summary>The pointer went down this frame.</summary>
		public static bool TapOnce()
		{
			return Input.GetMouseButtonDown(0);
		}

		/// <summary>The pointer is down.</summary>
		public static bool TapHold()
		{
			return Input.GetMouseButton(0);
		}

		/// <summary>The pointer went up this frame.</summary>
		public static bool TapReleased()
		{
			return Input.GetMouseButtonUp(0);
		}
	}
}
