using System.Collections;
using UnityEngine;

public class DeathEffect : MonoBehaviour
{
	[SerializeField]
	public Animator animator;

	// Use this for initialization
	IEnumerator Start()
	{
		if(animator != null)
		{
			// Waits a frame, so the animator has evaluated and a clip is playing on layer 0; the
			// effect lives for that clip's length.
			yield return null;
			Destroy(this.gameObject, animator.GetCurrentAnimatorClipInfo(0)[0].clip.length);
		}
	}
}
