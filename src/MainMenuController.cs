/*
 * Runs the main menu. Play either resumes a saved level or plays the intro sequence, in which the
 * menu hides, Otaktay casts and vanishes, and the game starts with Mika under run-attack control.
 * coPlay holds the running Play sequence, so repeated presses are ignored until it clears. The
 * hamburger button slides two controls in and out, and isHamburgerWorking blocks a toggle while
 * one is running.
 */
using System.Collections;
using GooglePlayGames;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class MainMenuController : Singleton<MainMenuController> {
	public RectTransform buttonHamburger;
	public RectTransform btnLeaderboard;
	public RectTransform togSound;

	public Button btnRestorePurchase;
	public Button btnNoAds;

	public Otaktay otaktay;
	
	public float disappearActivateTime = 2.5f;
	public float disappearSmokeTime = 1.5f;

	public GameObject content;
	public Animator animator;
	public AnimationClip animMenuHide;

	bool	isHamburgerMenuOpened;
	bool	isHamburgerWorking;

	Coroutine coPlay;

	void Start ()
	{
		// Places Otaktay at the right screen edge, shifted left by its collider width so it stays
		// fully visible.
		float rightBound = Camera.main.ScreenToWorldPoint (new Vector3 (Screen.width, 0f, 0f)).x;

		if (otaktay) {
			otaktay.transform.position = new Vector3(rightBound - otaktay.GetComponent<BoxCollider2D> ().bounds.size.x , otaktay.transform.position.y, otaktay.transform.position.z);
		}
	}

	public void Play ()
	{
		if (coPlay == null) {
			coPlay = StartCoroutine (CR_Play ());
		}
	}

	IEnumerator CR_Play ()
	{
		// Resume path: when a level other than the menu is saved, the loader closes and that level
		// is loaded.
		if (!string.IsNullOrEmpty (GameManager.LastActiveLevel) && GameManager.LastActiveLevel != "W1Level1") {

			GameManager.Instance.loader.Close (() => {
				SceneManager.LoadSceneAsync (GameManager.LastActiveLevel);
			});

			// The handler removes itself on its first run, so it reacts only to the next
			// active-scene change; it is declared before assignment so it can refer to itself.
			UnityEngine.Events.UnityAction<Scene, Scene> onChange = null;

			onChange = delegate (Scene o, Scene n) {
				SceneManager.activeSceneChanged -= onChange;
				
				GameManager.Instance.loader.Open ();

				GameManager.Instance.IsGameStarted = true;
				
				GameManager.Instance.gameCanv.UIScore.gameObject.SetActive (true);
				GameManager.Instance.gameCanv.UIScore.text = GameManager.PlayerScore.ToString ();
				
				GameManager.Instance.gameCanv.btnPause.gameObject.SetActive (true);
				GameManager.Instance.gameCanv.animatorTxtScore.Play ("statsLoop");
				
				content.SetActive (false);
				
				// After the fade, the game is left paused and the player resumes it by hand.
				Fader.Fade (false, () => {
					
					GameManager.Instance.IsPaused = true;
					
					Sound.FadeVolume (.2f, .5f);
					
					GameManager.Instance.Pause ();
					
					GameManager.Instance.IsPaused = true;
				});

				// coPlay clears only when this handler runs, so Play stays blocked until then.
				coPlay = null;
			};

			SceneManager.activeSceneChanged += onChange;

			yield break;
		}

		if (isHamburgerMenuOpened) {
			ToggleHamburgerButtonMenu ();
		}

		animator.SetTrigger ("Hide");

		Sound.Play ("otaktay-appear");

		Sound.StopMusic (true);

		// Waits a frame after the Hide trigger, then the hide clip length plus half a second,
		// before hiding the content.
		yield return new WaitForEndOfFrame ();
		yield return new WaitForSeconds(animMenuHide.length + .5f);

		content.SetActive(false);
		
		if (!otaktay)
			otaktay = FindObjectOfType<Otaktay> ();

		otaktay.animator.SetTrigger ("cast");

		// A frame passes after the cast trigger before the current clip's length is read as the
		// spell length.
		yield return new WaitForEndOfFrame ();
		
		float spellLength = otaktay.animator.GetCurrentAnimatorClipInfo (0) [0].clip.length;

		StartCoroutine (otaktay.CR_InvertColors(1f, spellLength));
		
		otaktay.deathBats.SetActive (true);

		// Timeline with a 2 s spell and the default times: the smoke appears at 1 + 2.5 = 3.5 s,
		// the body hides at 5 s, and Otaktay is destroyed at 6 s.
		yield return new WaitForSeconds (spellLength / 2f + disappearActivateTime);
		otaktay.disappearSmoke.SetActive (true);

		Camera.main.GetComponent<CameraShake> ().Shake (.1f, .08f, .4f);
		
		GameManager.Instance.mika.animator.SetTrigger ("sad");

		yield return new WaitForSeconds (disappearSmokeTime);
		
		otaktay.body.SetActive (false);
		
		yield return new WaitForSeconds (spellLength / 2f);
		Destroy (otaktay.gameObject);
		
		GameManager.Instance.StartGame ();
		
		GameManager.Instance.mika.controlType = MikaController.ControlTypes.RunAttack;
		GameManager.Instance.mika.InitializeControlType ();

		if (coPlay != null) {
			coPlay = null;
		}
	}

	public void ToggleHamburgerButtonMenu ()
	{
		if(!isHamburgerWorking)
			StartCoroutine (CR_ToggleHamburgerButtonMenu (.2f, btnLeaderboard, togSound));
	}

	/// <summary>
	/// On opening, each control in turn starts at the hamburger position and slides right; on
	/// closing they slide back in reverse order. Each control takes duration seconds, so two
	/// controls take about 0.4 s.
	/// </summary>
	IEnumerator CR_ToggleHamburgerButtonMenu (float duration, params RectTransform[] innerObjects)
	{
		isHamburgerWorking = true;

		RectTransform btnHam = buttonHamburger.transform.Find ("btnHam") as RectTransform;

		for (int i = 0; i < innerObjects.Length; i++) {
			if (!isHamburgerMenuOpened) {
				innerObjects [i].gameObject.SetActive (true);
				innerObjects [i].anchoredPosition = btnHam.anchoredPosition;
			}

			float time = 0;

			while (time < duration) {
				
				float t = time / duration;

				if (!isHamburgerMenuOpened) {
					float padding = 25f;

					// With padding 25 and a width of 80, i = 0 gives x = 25 + 25 + ham.x + 80,
					// which is ham.x + 130.
					var endPos = new Vector2 (padding + padding * (i + 1) + btnHam.anchoredPosition.x + (i + 1) * innerObjects [i].sizeDelta.x, innerObjects [i].anchoredPosition.y);
					// Each frame lerps from the current position toward endPos, so the motion
					// eases out rather than moving linearly.
					innerObjects [i].anchoredPosition = Vector2.Lerp (innerObjects [i].anchoredPosition, endPos, t);
				} else {
					var endPos = new Vector2 (btnHam.anchoredPosition.x, innerObjects [innerObjects.Length - (i + 1)].anchoredPosition.y);
					innerObjects [innerObjects.Length - (i+1)].anchoredPosition = Vector3.Lerp (innerObjects [innerObjects.Length - (i+1)].anchoredPosition, endPos, t);
				}

				// The hamburger icon spins a full turn per control, in the opposite direction when
				// closing.
				btnHam.rotation = Quaternion.Euler (Vector3.Lerp (Vector3.zero, new Vector3 (0f, 0f, isHamburgerMenuOpened ? 360 : -360), t));

				time += Time.deltaTime;

				yield return null;
			}
		}
		
		btnHam.rotation = Quaternion.Euler (Vector3.zero);
		// The open state flips only after every control has finished moving.
		isHamburgerMenuOpened = !isHamburgerMenuOpened;

		isHamburgerWorking = false;

		yield return null;
	}

	public void ShowLeaderboards ()
	{
		if (Social.localUser.authenticated)
			Social.ShowLeaderboardUI ();
	}
}
