/*
 * Splash screen sequence: plays an optional clip, fills the image from 0 to 1 over fadeInDuration,
 * pops it to 1.1 scale for a tenth of a second, then after delay fades its color from white to
 * black over fadeOutDuration.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class TitleScreen : MonoBehaviour
{
	[SerializeField] Image image;
	public float fadeInDuration;
	public float fadeOutDuration;
	public float delay;

	public AudioClip audioSplash;

	void Awake ()
	{
		if (!image) {
			image = GetComponent<Image> ();
		}
	}

	IEnumerator Start ()
	{
		if (audioSplash)
			AudioSource.PlayClipAtPoint (audioSplash, transform.position, 100f);

		float start = Time.time;
		while (image.fillAmount < 1f) {
			// The fill follows the time elapsed since start, and the loop ends once the lerp
			// clamps at 1.
			image.fillAmount = Mathf.Lerp (0f, 1f, (Time.time - start) / fadeInDuration);

			yield return null;
		}

		yield return new WaitForSeconds (.4f);

		image.transform.localScale = Vector2.one * 1.1f;
		yield return new WaitForSeconds (.1f);
		image.transform.localScale = Vector2.one;
		yield return null;

		yield return new WaitForSeconds (delay);
		yield return ColorUtility.Instance.LerpColors (c => image.color = c, Color.white, Color.black, fadeOutDuration);
	}
}
