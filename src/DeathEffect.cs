using UnityEngine;

public class DeathEffect : MonoBehaviour
{
	[SerializeField]
	public Animator animator;

	// Use this for initialization
	void Awake()
	{
		if(animator != null)
		{
			// Lives for the length of the clip now on layer 0, which requires a clip to be
			// playing.
			Destroy(this.gameObject, animator.GetCurrentAnimatorClipInfo(0)[0].clip.length);
		}
	}
}
