/*
 * Persistent singleton that drives the game across scene loads: it counts launches, wires the
 * pause, sound and menu buttons, and on each scene change picks music by the world prefix of the
 * scene name, remembers the last level and unlocks achievements. Score, deaths, last level and the
 * audio setting live in PlayerPrefs, and score and deaths are cached in static nullable fields
 * after their first read. Pausing goes through IsPaused, which fades the volume and hands off to
 * Pause or UnPause; both ease Time.timeScale with a coroutine stored in coTimeScaler. Taps add
 * points once the game has started, Otaktay's death leads to the win screen, and RestartGame
 * resets everything inside the loader's close callback.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using FentaTia.GeekyInput;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.Video;
using UnityEngine.Advertisements;
using GooglePlayGames;

internal class GameManager : MonoBehaviour {
	/// <summary>
	/// Set by the first instance in Awake; any later duplicate destroys itself.
	/// </summary>
	public static GameManager Instance;

	public bool resetPrefs;

	public Store store;
	public Loader loader;

	public MikaController mika;

	public GameCanvasController gameCanv;

	public VideoPlayer video;

	public AnimationClip animOtaktayDeath;

	Animator animGameover;

	bool isPaused;
	bool didPlayVideo;

	GraphicRaycaster gRaycaster;
	Coroutine coTimeScaler;

	string lastWorldCode;

	int btnPauseAdsLimit = 2;
	int btnPauseAdsCount;

	/// <summary>
	/// Null until the first read, which loads the value from PlayerPrefs; the setters update both
	/// the cache and PlayerPrefs.
	/// </summary>
	static int? playerScore;
	static int? playerDeaths;

	[HideInInspector]
	public bool showAds = false;

	string previous;
	string current;

	public static event Action OnLevelRestart;
	public event Action OnGameStart;

	#region States
	public static string LastActiveLevel {
		get{
			return PlayerPrefs.GetString("LastActiveLevel");
		}

		set{
			PlayerPrefs.SetString("LastActiveLevel", value);
		}
	}

	public static int GameLaunches {
		get{
			return PlayerPrefs.GetInt("GameLaunches", 0);
		}

		set{
			PlayerPrefs.SetInt("GameLaunches", value);
		}
	}

	public static int PlayerScore {
		get{
			if (!playerScore.HasValue) {
				playerScore = PlayerPrefs.GetInt("playerScore", 0);
			}

			return playerScore.Value;
		}

		set{
			playerScore = value;
			PlayerPrefs.SetInt("playerScore", value);
		}
	}

	public static int PlayerDeaths {
		get{
			if (!playerDeaths.HasValue) {
				playerDeaths = PlayerPrefs.GetInt("playerDeaths", 0);
			}

			return playerDeaths.Value;
		}

		set{
			playerDeaths = value;
			PlayerPrefs.SetInt("playerDeaths", value);
		}
	}

	public bool IsGameStarted {
		get;
		set;
	}

	public bool IsGameover {
		get;
		set;
	}
	
	public bool IsPaused
	{
		get
		{
			return isPaused;
		}

		set
		{
			// While the fader runs the request is dropped entirely, so the flag, volume and
			// timeScale all stay unchanged.
			if (Fader.IsFading) return;
			isPaused = value;

			Sound.FadeVolume(value ? .2f : 1.0f, .5f);

			// Stopping any running time-scale ease first keeps a pause and an unpause from
			// fighting over Time.timeScale.
			if (coTimeScaler != null) {
				StopCoroutine (coTimeScaler);
				coTimeScaler = null;
			}

			// During game over a pause request still goes to UnPause, so the pause panel does not
			// open over the win screen.
			if (value && !IsGameover)
				Pause();
			else
				UnPause();
		}
	}
	
	/// <summary>Gets or sets a value indicating whether this <see cref="GameManager"/> is audio enabled.
	/// Value is stored in player's device preferences</summary>
	/// <value><c>true</c> if is audio enabled; otherwise, <c>false</c>.</value>
	public bool IsAudioEnabled
	{
		get
		{
			// A missing key defaults to 1, so audio counts as enabled on a fresh install.
			return(PlayerPrefs.GetInt("IsAudioEnabled", 1) > 0) ? true : false;
		}
		
		set
		{
			// In the editor, enabled audio is capped at 0.2, the same value Awake sets.
			AudioListener.volume = (value ? (Application.isEditor ? .2f : 1f) : 0f);
			PlayerPrefs.SetInt("IsAudioEnabled", (value ? 1 : 0));
		}
	}
	#endregion
	
	void Awake()
	{
		if (resetPrefs && Application.isEditor) {
			PlayerPrefs.DeleteAll ();
		}

		// Only the first instance survives scene loads; a duplicate returns before registering any
		// handlers, so the events are hooked once.
		if (Instance == null) {
			Instance = this;
			DontDestroyOnLoad (gameObject);
		} else if (Instance != this) {
			Destroy (gameObject);
			return;
		}

		// A value of 1 marks the first launch, which plays the intro video in OnSceneLoaded and
		// skips the world music in OnSceneChanged.
		GameLaunches += 1;

		InitSocial ();

		AudioListener.volume = Application.isEditor ? .2f : 1f;

		if (store && store.products != null && gameCanv.mainMenuController) {
			// Once the store is ready, a receipt on the first product removes the no-ads button.
			Store.OnStoreInitialized = delegate {
				if(store.products.all[0].hasReceipt)
					Destroy(gameCanv.mainMenuController.btnNoAds.gameObject);
			};
		}

		SceneManager.activeSceneChanged += OnSceneChanged;
		SceneManager.sceneLoaded += OnSceneLoaded;

		gameCanv.btnPause.onClick.AddListener (delegate {

			IsPaused = true;

			// Every second press of the pause button shows an ad when ads are not disabled; the
			// counter resets only when that branch runs.
			++btnPauseAdsCount;

			if (btnPauseAdsCount >= btnPauseAdsLimit && !Store.IsAdsDisabled)
			{
				btnPauseAdsCount = 0;
				
				if (Advertisement.IsReady()) Advertisement.Show();
			}
		});

		gameCanv.btnUnpause.onClick.AddListener (delegate {
			IsPaused = false;
		});

		gameCanv.togSound.onValueChanged.AddListener (delegate (bool v) {
			IsAudioEnabled = v;
		});

		gameCanv.togSoundPause.onValueChanged.AddListener (delegate (bool v) {
			IsAudioEnabled = v;
		});

		gameCanv.btnMenuPause.onClick.AddListener (delegate {
			gameCanv.goPauseConfirm.SetActive(true);
		});

		Physics2D.IgnoreLayerCollision (LayerMask.NameToLayer ("Player"), LayerMask.NameToLayer ("IgnorePlayer"));

		Otaktay.OnDie += OnGameOver;

		Application.targetFrameRate = 30;
	}

	void InitSocial ()
	{
		// On a device this activates Play Games, and after a successful sign-in it reports the
		// welcome achievement at 100 percent.
		if (Application.isEditor)
			return;
		
		PlayGamesPlatform.Activate();

		Social.localUser.Authenticate((bool success) => {
			if(success)
				Social.ReportProgress(IsAndroid() ? "ACHIEVEMENT_WELCOME_ID" : "welcome", 100.0d, null);
		});
	}

	void OnEnable()
	{
		if (Store.IsAdsDisabled)
			Destroy (gameCanv.mainMenuController.btnNoAds.gameObject);

		// The restore-purchase button is removed in every case.
		Destroy (gameCanv.mainMenuController.btnRestorePurchase.gameObject);
	}

	void OnSceneLoaded (Scene scene, LoadSceneMode mode)
	{
		// Only the menu level gets this handling: later launches start the main music, and the
		// first launch plays the intro video once, restoring the menu and music when the video
		// reaches its end.
		if (SceneManager.GetActiveScene ().name == "W1Level1") {
			if (GameLaunches > 1) {
				Sound.PlayMusic ("Main");
			} else if (!didPlayVideo) {
				Sound.StopMusic ();
			}

			// The first-launch branch below returns after this, so the ad check is skipped on that
			// load.
			Invoke ("OpenLoader", 1f);

			if (GameLaunches == 1 && !didPlayVideo) {
				didPlayVideo = true;
				Sound.StopMusic ();
				gameCanv.mainMenuController.gameObject.SetActive (false);
				video.loopPointReached += (VideoPlayer obj) => {
					gameCanv.mainMenuController.gameObject.SetActive (true);

					if (SceneManager.GetActiveScene ().name == "W1Level1") {
						Sound.PlayMusic ("Main");
					}

					IsGameStarted = false;

					bool isLevel1 = SceneManager.GetActiveScene ().name == "W1Level1";
					gameCanv.mainMenuController.animator.Play ("Idle");
					gameCanv.mainMenuController.gameObject.SetActive (isLevel1);
					Destroy (video.gameObject);
				};
				return;
			} else if (FindObjectOfType<VideoPlayer> ()) {
				Destroy (FindObjectOfType<VideoPlayer> ().gameObject);

				bool isLevel1 = SceneManager.GetActiveScene ().name == "W1Level1";
				gameCanv.mainMenuController.animator.Play("Idle");
				gameCanv.mainMenuController.gameObject.SetActive (isLevel1);
			}
		}

		// showAds is a one-shot flag consumed on the next scene load; once the ad finishes, the
		// game is left paused with the remove-ads prompt visible.
		if (showAds) {
			showAds = false;

			if (Advertisement.IsReady ()) {

				ShowOptions options = new ShowOptions {

					resultCallback = (ShowResult result) => {

						Time.timeScale = 0f;
						isPaused = true;
						gameCanv.IsRemoveAdsVisible = true;
						isPaused = true;
						IsPaused = true;
					}
				};

				Advertisement.Show (options);
			}
		}
	}

	void OnApplicationPause (bool isPaused)
	{
		if (isPaused) {
			// When the app is backgrounded mid-level, the level name is saved so Play can resume
			// it; the menu level and game over are excluded.
			if (SceneManager.GetActiveScene ().name != "W1Level1" && !IsGameover) {
				LastActiveLevel = SceneManager.GetActiveScene ().name;
			}
		}
	}

	public void Pause ()
	{
		isPaused = true;

		// Skips the ease when time is already stopped, as after the ad callback sets timeScale to
		// 0.
		if(Time.timeScale != 0f)
			coTimeScaler = StartCoroutine(CR_TimeScaler(0f, .5f));

		gameCanv.goPause.SetActive (true);
		gameCanv.txtPauseScore.text = PlayerScore.ToString ();
		gameCanv.txtPauseDeaths.text = PlayerDeaths.ToString ();
	}

	void UnPause ()
	{
		coTimeScaler = StartCoroutine(CR_TimeScaler(1f, .5f));

		gameCanv.goPause.SetActive (false);
	}

	/// <summary>
	/// Uses unscaled time because scaled delta shrinks toward zero as the scale falls. Easing from
	/// 1 to 0 over 0.5 s gives a scale of 0.5 after 0.25 s, and the end value is set exactly after
	/// the loop.
	/// </summary>
	IEnumerator CR_TimeScaler (float endValue, float duration = .5f)
	{
		float t = 0f;

		float startValue = Time.timeScale;

		while (t < duration) {
			
			float time = t/duration;

			Time.timeScale = Mathf.Lerp (startValue, endValue, time);
			
			t += Time.unscaledDeltaTime;
			
			yield return null;
		}

		Time.timeScale = endValue;
		coTimeScaler = null;
	}

	/// <summary>
	/// True when the pointer position hits any UI graphic under the cached GraphicRaycaster, so
	/// taps on buttons do not count as score taps.
	/// </summary>
	public bool IsHittingControls ()
	{
		PointerEventData ped = new PointerEventData (null) {
			position = Input.mousePosition
		};

		if (!gRaycaster)
			gRaycaster = FindObjectOfType<GraphicRaycaster> ();

		if (gRaycaster) {
			var res = new List<RaycastResult> ();

			gRaycaster.Raycast (ped, res);

			if (res.Count > 0) {
				return true;
			}
		}

		return false;
	}

	void OnGameOver ()
	{
		// Achievements and leaderboard scores are reported only for a signed-in user.
		if(Social.localUser.authenticated)
		{
			Social.ReportProgress(IsAndroid() ? "ACHIEVEMENT_SAVE_ID" : "save", 100.0d, null);

			Social.ReportScore(PlayerScore, "LEADERBOARD_SCORE_ID", null);
			Social.ReportScore(PlayerDeaths, "LEADERBOARD_DEATHS_ID", null);
		}

		// Set before the delayed win screen appears; from now on pause requests unpause.
		IsGameover = true;

		StartCoroutine (CR_DelayedGameover ());

		Destroy (GameObject.Find ("Chains-Loop"));

		mika.controlType = MikaController.ControlTypes.Idle;

		// Clearing the saved level makes the next Play start the intro instead of resuming a
		// finished run.
		LastActiveLevel = string.Empty;
		mika.InitializeControlType ();
	}

	IEnumerator CR_DelayedGameover ()
	{
		// The win screen waits for the full length of Otaktay's death animation.
		yield return new WaitForSeconds (animOtaktayDeath.length);

		GameObject win = gameCanv.goWin;
		win.SetActive (true);
		gameCanv.txtWinScore.text = PlayerScore.ToString ();
		gameCanv.txtWinDeaths.text = PlayerDeaths.ToString ();

		Sound.PlayMusic("Main");
	}

	void OnSceneChanged (Scene scenePrevious, Scene sceneCurrent)
	{
		// An empty previous name, as on the first load, is treated as the menu level.
		previous = string.IsNullOrEmpty(scenePrevious.name) ? "W1Level1" : scenePrevious.name;
		current = sceneCurrent.name;

		Fader.Fade (false);

		if (!string.IsNullOrEmpty (current) && current != "W1Level1") {
			LastActiveLevel = current;
		}

		gameCanv.btnPause.gameObject.SetActive (current != "W1Level1");
		gameCanv.UIScore.gameObject.SetActive (current != "W1Level1");

		// Scene names must begin with a two-character world code such as W1; a name shorter than
		// two characters makes Substring throw.
		string worldCode = current.Substring (0, 2);

		// Music restarts only when the world changes: W4 plays at 0.4 volume and every other world
		// at 1, and W1 uses the Main track.
		if (worldCode != lastWorldCode) {
			float volume = 1f;

			switch(worldCode) {
			case "W1":
				volume = 1f;
				break;

			case "W4":
				volume = .4f;
				break;

			default:
				volume = 1f;
				break;
			}

			lastWorldCode = worldCode;

			string musicName = worldCode;
			if (worldCode == "W1")
				musicName = "Main";
			
			if (GameLaunches > 1)
				Sound.PlayMusic (musicName, true, volume);
		}

		// The final level switches to the drum track and unlocks no achievement.
		if (current == "W5Level9") {
			Sound.PlayMusic("Final-Drums", true, .5f);
		} else {
			UnlockAchievement (worldCode);
		}
	}

	bool IsAndroid()
	{
		return true;
	}

	/// <summary>
	/// Maps the world codes W1 to W5 to achievement IDs; nothing is reported unless the local user
	/// is signed in.
	/// </summary>
	public void UnlockAchievement (string id)
	{
		if (!Social.localUser.authenticated)
			return;
		
		string achievement = string.Empty;

		switch (id) {
		case "W1":
			achievement = IsAndroid() ? "ACHIEVEMENT_W1_ID" : "w1";
			break;

		case "W2":
			achievement = IsAndroid() ? "ACHIEVEMENT_W2_ID" : "w2";
			break;

		case "W3":
			achievement = IsAndroid() ? "ACHIEVEMENT_W3_ID" : "w3";
			break;

		case "W4":
			achievement = IsAndroid() ? "ACHIEVEMENT_W4_ID" : "w4";
			break;

		case "W5":
			achievement = IsAndroid() ? "ACHIEVEMENT_W5_ID" : "w5";
			break;

		default:
			break;
		}

		Social.ReportProgress(achievement, 100.0d, null);
	}

	void Update ()
	{
		// Each tap outside the UI adds a point; SetScore ignores it until the game has started.
		if (GeekyInput.TapOnce () && !IsHittingControls ()) {
			SetScore (PlayerScore + 1);
		}
	}

	public void StartGame ()
	{
		IsGameStarted = true;

		gameCanv.UIScore.gameObject.SetActive (true);
		gameCanv.btnPause.gameObject.SetActive (true);

		Sound.PlayMusic ("W1", false);

		gameCanv.animatorTxtScore.Play ("statsLoop");

		if (OnGameStart != null)
			OnGameStart ();
	}

	public void RestartGame ()
	{
		loader.Close (() => {
			UnPause ();

			Sound.instance.sourceMusic.volume = 1f;
			Sound.PlayMusic("Main");

			PlayerScore = 0;

			isPaused = false;

			SceneManager.LoadSceneAsync ("W1Level1");

			gameCanv.goPause.SetActive(false);
			gameCanv.mainMenuController.gameObject.SetActive (true);
			gameCanv.mainMenuController.content.SetActive (true);
			gameCanv.mainMenuController.animator.Play ("Idle", 0, 0);

			IsGameStarted = false;
			IsGameover = false;

			// SoftRestart increments the death count, so deaths are zeroed after it.
			SoftRestart ();
			PlayerDeaths = 0;

			Invoke("OpenLoader", 1.5f);
		});
	}

	void OpenLoader ()
	{
		if (loader != null) {
			loader.Open ();
		}
	}

	/// <summary>
	/// Counts a death, returns every BaseCharacter to its base position and raises OnLevelRestart
	/// for other listeners.
	/// </summary>
	public void SoftRestart ()
	{
		++PlayerDeaths;

		foreach (BaseCharacter o in FindObjectsOfType<BaseCharacter>()) {
			o.RestartToBasePos ();
		}

		if (OnLevelRestart != null)
			OnLevelRestart ();
	}

	public static void SetScore (int newScore)
	{
		// Needs Instance to exist; before StartGame the score is neither stored nor shown.
		if(!Instance.IsGameStarted) return;
		PlayerScore = newScore;
		Instance.gameCanv.UIScore.text = newScore.ToString ();
	}
}
