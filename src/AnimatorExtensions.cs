/*
 * Pushes cycleOffset and speedMultiplier into the Animator's float parameters of the same names,
 * once, at Awake.
 */
using UnityEngine;

public class AnimatorExtensions : MonoBehaviour
{
    public Animator animator;
    public float cycleOffset;
    public float speedMultiplier = 1;

	void Awake ()
    {
        animator.SetFloat("cycleOffset", cycleOffset);
        animator.SetFloat("speedMultiplier", speedMultiplier);
	}
}
