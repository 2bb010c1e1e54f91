using System;
using System.Collections;
using UnityEngine;

namespace FentaTia.GeekyMath
{
	public static class GeekyMath
	{
		/// <summary>
		/// The quadratic Bezier point at t from start to end, bent towards control. t is clamped to
		/// 0..1, so the point stops at end.
		/// </summary>
		public static Vector3 CalculateBezierPoint(float t, Vector3 start, Vector3 end, Vector3 control)
		{
			t = Mathf.Clamp01(t);
			float u = 1 - t;

			return u * u * start + 2 * u * t * control + t * t * end;
		}

		public static class Lerp
		{
			public enum LerpType
			{
				Smoothstep
			}

			/// <summary>
			/// Sets from..to over duration seconds, one step a frame, and ends at to. Yield it from a
			/// coroutine to wait for it.
			/// </summary>
			public static IEnumerator Vector3(Action<Vector3> set, Vector3 from, Vector3 to, float duration)
			{
				float t = 0;

				while (t < duration)
				{
					set(UnityEngine.Vector3.Lerp(from, to, t / duration));
					t += Time.deltaTime;
					yield return null;
				}

				set(to);
			}

			public static float ModifiedLerpTime(float t, LerpType type)
			{
				return t * t * (3f - 2f * t);
			}
		}
	}
}
