using System.Collections;
using UnityEngine;

namespace FentaTia.GeekyAnimation
{
	public static class GeekyAnimation
	{
		/// <summary>Sets the trigger after delay seconds, on the shared GeekyExtensions object.</summary>
		public static void SetTriggerWithDelay(this Animator animator, string name, float delay)
		{
			Singleton<GeekyExtensions>.Instance.StartCoroutine(CR_SetTrigger(animator, name, delay));
		}

		static IEnumerator CR_SetTrigger(Animator animator, string name, float delay)
		{
			yield return new WaitForSeconds(delay);

			if (animator != null)
				animator.SetTrigger(name);
		}
	}
}
