/*
 * Any trigger contact plays the optional clip and named sound and fires the animator's Trigger
 * parameter, but only while layer 0 plays a clip named Idle outside a transition.
 */
using UnityEngine;

public class ForegroundDetailObject : MonoBehaviour {

	public AudioClip sound;
	public string soundName;

	Animator animator;

	void Awake ()
	{
		animator = GetComponent<Animator> ();
	}

	public void OnTriggerEnter2D (Collider2D collision)
	{
		Trigger ();
	}

	public void Trigger ()
	{
		if (animator.GetCurrentAnimatorClipInfo (0) [0].clip.name != "Idle" || animator.IsInTransition (0))
			return;
		
		if (sound != null)
			AudioSource.PlayClipAtPoint (sound, Vector3.zero);
		
		if(!string.IsNullOrEmpty(soundName))
			Sound.Play(soundName);
			
		animator.SetTrigger ("Trigger");
	}
}
