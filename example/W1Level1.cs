// The host's part: scene W1Level1 made as the scene file would hold it (objects, components and
// the inspector's values and wiring). The level's art is not part of this code: sprites, clips and
// sounds are blank placeholders with a name and a length.
using System;
using FentaTia;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;

public static class W1Level1
{
	public const float Width = 1920, Height = 1080;

	public static readonly string[] SoundNames = {
		"jump1", "jump2", "jump3", "mika-death-drums", "mika-death-voice1", "mika-death-voice2", "mika-death-voice3",
		"snake-attack", "bats-1", "bats-2", "bats-3", "otaktay-spell-cast", "otaktay-death", "otaktay-appear", "punch",
		"ghost", "stone-small-hit", "stone-big-hit", "crow", "spider", "crocodile-roar-1", "crocodile-roar-2",
		"crocodile-attack", "water-splash-1", "water-splash-2", "loader-close", "loader-open", "loader-ready"
	};

	public static readonly string[] MusicNames = { "Main", "W1", "W2", "W3", "W4", "W5", "Final-Drums" };

	public static GameObject Make(string name, Transform parent, params Type[] components)
	{
		var go = new GameObject(name, components);
		go.transform.SetParent(parent, false);
		return go;
	}

	public static GameObject Make(string name, Transform parent, Vector3 position, params Type[] components)
	{
		GameObject go = Make(name, parent, components);
		go.transform.position = position;
		return go;
	}

	/// <summary>A UI element: its rectangle is centred at x, y on the screen.</summary>
	public static GameObject Ui(string name, Transform parent, float x, float y, float w, float h, params Type[] components)
	{
		GameObject go = Make(name, parent, typeof(RectTransform));
		foreach (Type type in components)
			go.AddComponent(type);
		var rt = (RectTransform)go.transform;
		rt.anchoredPosition = new Vector2(x, y);
		rt.sizeDelta = new Vector2(w, h);
		return go;
	}

	public static Button Button(string name, Transform parent, float x, float y)
	{
		return Ui(name, parent, x, y, 100, 100, typeof(Image), typeof(Button)).GetComponent<Button>();
	}

	public static Toggle Toggle(string name, Transform parent, float x, float y)
	{
		return Ui(name, parent, x, y, 100, 100, typeof(Image), typeof(Toggle)).GetComponent<Toggle>();
	}

	public static Text Text(string name, Transform parent, float x, float y)
	{
		Text text = Ui(name, parent, x, y, 200, 80, typeof(Text)).GetComponent<Text>();
		text.text = "0";
		return text;
	}

	public static GameObject Panel(string name, Transform parent)
	{
		GameObject go = Ui(name, parent, Width / 2, Height / 2, Width, Height, typeof(Image));
		go.SetActive(false);
		return go;
	}

	public static AnimationClip Clip(string name, float length)
	{
		return new AnimationClip { name = name, length = length };
	}

	public static Animator Animator(GameObject go, params string[] clips)
	{
		Animator animator = go.AddComponent<Animator>();
		animator.clips = Array.ConvertAll(clips, c => Clip(c, 1f));
		return animator;
	}

	public static AudioClip Sound(string name, float length = 1f)
	{
		return AudioClip.Create(name, (int)(44100 * length), 1, 44100, false);
	}

	public static void Build()
	{
		GameManager gm = BuildGameManager();
		MikaController mika = BuildMika(Vector3.zero);

		GameObject ground = Make("Ground", null, new Vector3(0, -1, 0), typeof(BoxCollider2D));
		ground.layer = LayerMask.NameToLayer("Ground");
		ground.GetComponent<BoxCollider2D>().size = new Vector2(400, 1);

		VideoPlayer video = Make("Intro", null, typeof(VideoPlayer)).GetComponent<VideoPlayer>();
		video.clip = new VideoClip { name = "Intro", length = 4 };
		gm.video = video;

		Otaktay otaktay = BuildOtaktay(new Vector3(4, 0.5f, 0), true);
		gm.gameCanv.mainMenuController.otaktay = otaktay;

		BuildCamera(mika.transform);

		GameObject portal = Make("LevelPortal", null, new Vector3(30, 0, 0), typeof(BoxCollider2D), typeof(LevelPortal));
		portal.GetComponent<BoxCollider2D>().isTrigger = true;
		portal.GetComponent<BoxCollider2D>().size = new Vector2(1, 4);
		portal.GetComponent<LevelPortal>().nextLevelName = "W1Level2";
	}

	static GameManager BuildGameManager()
	{
		GameObject root = Make("GameManager", null, typeof(GameManager));
		GameManager gm = root.GetComponent<GameManager>();
		gm.animOtaktayDeath = Clip("die", 2f);
		gm.store = Make("Store", root.transform, typeof(Store)).GetComponent<Store>();

		GameObject loaderGo = Make("Loader", root.transform, typeof(Loader));
		Loader loader = loaderGo.GetComponent<Loader>();
		loader.animator = Animator(loaderGo, "idleClosed", "open", "close");
		loader.sndClose = Sound("loader-close", 0.5f);
		loader.content = Make("content", loaderGo.transform);
		GameObject title = Ui("TitleScreen", loader.content.transform, Width / 2, Height / 2, 600, 300, typeof(Image), typeof(TitleScreen));
		Image logo = title.GetComponent<Image>();
		logo.fillAmount = 0;
		logo.raycastTarget = false;
		title.GetComponent<TitleScreen>().fadeInDuration = 4f / 3;
		title.GetComponent<TitleScreen>().delay = 0.5f;
		title.GetComponent<TitleScreen>().fadeOutDuration = 0.5f;
		gm.loader = loader;

		Sound sound = Make("Sound", root.transform, typeof(Sound)).GetComponent<Sound>();
		sound.sounds = Array.ConvertAll(SoundNames, n => Sound(n));
		sound.music = Array.ConvertAll(MusicNames, n => Sound(n, 60f));

		gm.gameCanv = BuildCanvas(root.transform, gm);
		return gm;
	}

	static GameCanvasController BuildCanvas(Transform root, GameManager gm)
	{
		GameObject canvasGo = Ui("Canvas", root, Width / 2, Height / 2, Width, Height, typeof(Canvas), typeof(GraphicRaycaster));
		Transform c = canvasGo.transform;
		GameCanvasController gc = canvasGo.AddComponent<GameCanvasController>();
		gc.canvas = canvasGo.GetComponent<Canvas>();

		gc.UIScore = Text("UIScore", c, Width / 2, 1000);
		gc.animatorTxtScore = Animator(gc.UIScore.gameObject, "statsLoop");
		gc.btnPause = Button("btnPause", c, 1820, 980);

		gc.goPause = Panel("goPause", c);
		Transform p = gc.goPause.transform;
		gc.txtPauseScore = Text("txtPauseScore", p, 860, 700);
		gc.txtPauseDeaths = Text("txtPauseDeaths", p, 1060, 700);
		gc.btnUnpause = Button("btnUnpause", p, 960, 400);
		gc.btnMenuPause = Button("btnMenuPause", p, 760, 400);
		gc.togSoundPause = Toggle("togSoundPause", p, 1160, 400);
		gc.goPauseConfirm = Panel("goPauseConfirm", p);
		gc.btnPauseConfirmYes = Button("btnPauseConfirmYes", gc.goPauseConfirm.transform, 860, 400);
		gc.btnPauseConfirmNo = Button("btnPauseConfirmNo", gc.goPauseConfirm.transform, 1060, 400);
		gc.btnPauseConfirmClose = Button("btnPauseConfirmClose", gc.goPauseConfirm.transform, 1500, 900);

		gc.goWin = Panel("goWin", c);
		gc.txtWinScore = Text("txtWinScore", gc.goWin.transform, 860, 700);
		gc.txtWinDeaths = Text("txtWinDeaths", gc.goWin.transform, 1060, 700);
		gc.btnWinRestart = Button("btnWinRestart", gc.goWin.transform, 760, 400);
		gc.btnWinShare = Button("btnWinShare", gc.goWin.transform, 960, 400);
		gc.btnWinRate = Button("btnWinRate", gc.goWin.transform, 1160, 400);

		gc.goRemoveAds = Panel("goRemoveAds", c);
		gc.goRemoveAds.SetActive(true);
		Button buy = Button("btnRemoveAdsBuy", gc.goRemoveAds.transform, 960, 400);
		buy.onClick.AddListener(gm.store.RemoveAds);
		Button close = Button("btnRemoveAdsClose", gc.goRemoveAds.transform, 1500, 900);
		close.onClick.AddListener(gc.HideNoAds);

		GameObject hp = Ui("bossHP", c, Width / 2, 900, 400, 40, typeof(ProgressBar));
		hp.GetComponent<ProgressBar>().fill = (RectTransform)Ui("fill", hp.transform, Width / 2, 900, 400, 40, typeof(Image)).transform;
		hp.SetActive(false);
		gc.bossHP = hp.GetComponent<ProgressBar>();

		gc.mainMenuController = BuildMenu(c);
		gc.togSound = gc.mainMenuController.togSound.GetComponent<Toggle>();

		GameObject fader = Ui("Fader", c, Width / 2, Height / 2, Width, Height, typeof(Image), typeof(Fader));
		fader.GetComponent<Fader>().imgFade = fader.GetComponent<Image>();
		fader.GetComponent<Image>().color = Color.black;
		return gc;
	}

	static MainMenuController BuildMenu(Transform canvas)
	{
		GameObject menuGo = Ui("MainMenu", canvas, Width / 2, Height / 2, 0, 0, typeof(MainMenuController));
		MainMenuController menu = menuGo.GetComponent<MainMenuController>();
		menu.animator = Animator(menuGo, "Idle", "Hide");
		menu.animMenuHide = menu.animator.clips[1];
		menu.content = Ui("content", menuGo.transform, Width / 2, Height / 2, 0, 0);
		Transform m = menu.content.transform;

		Button play = Button("btnPlay", m, Width / 2, 250);
		play.onClick.AddListener(menu.Play);
		menu.buttonHamburger = (RectTransform)Ui("hamburger", m, 100, 980, 0, 0).transform;
		Button ham = Button("btnHam", menu.buttonHamburger, 100, 980);
		ham.onClick.AddListener(menu.ToggleHamburgerButtonMenu);
		Button leaderboard = Button("btnLeaderboard", m, 100, 980);
		leaderboard.onClick.AddListener(menu.ShowLeaderboards);
		leaderboard.gameObject.SetActive(false);
		menu.btnLeaderboard = (RectTransform)leaderboard.transform;
		Toggle sound = Toggle("togSound", m, 100, 980);
		sound.gameObject.SetActive(false);
		menu.togSound = (RectTransform)sound.transform;
		menu.btnNoAds = Button("btnNoAds", m, 1650, 980);
		menu.btnRestorePurchase = Button("btnRestorePurchase", m, 1500, 980);

		// The hamburger's own button is last, so it is drawn over the buttons that hide under it.
		menu.buttonHamburger.SetParent(m, false);
		return menu;
	}

	public static MikaController BuildMika(Vector3 position)
	{
		GameObject go = Make("Mika", null, position, typeof(Rigidbody2D), typeof(BoxCollider2D), typeof(AudioSource), typeof(SpriteRenderer), typeof(MikaController));
		go.tag = "Player";
		go.layer = LayerMask.NameToLayer("Player");
		go.GetComponent<BoxCollider2D>().size = new Vector2(0.5f, 1f);
		go.GetComponent<SpriteRenderer>().sprite = new Sprite(new Vector2(0.6f, 1.1f));
		go.GetComponent<AudioSource>().clip = Sound("steps");
		go.GetComponent<AudioSource>().loop = true;

		MikaController mika = go.GetComponent<MikaController>();
		mika.respawnDelay = 1f;
		mika.animator = Animator(go, "Idle", "Run", "Jump", "JumpLow", "sad");
		mika.jumpAnimation = mika.animator.clips[2];
		mika.whatIsGround = 1 << LayerMask.NameToLayer("Ground");

		GameObject legs = Make("legs", go.transform, position + new Vector3(0, -0.35f, 0), typeof(CircleCollider2D));
		legs.layer = go.layer;
		legs.GetComponent<CircleCollider2D>().radius = 0.15f;
		mika.legsColliders = new[] { legs.GetComponent<CircleCollider2D>() };

		mika.JumpCanvas = Make("JumpCanvas", go.transform, typeof(Canvas));
		Make("JumpBar", mika.JumpCanvas.transform, typeof(Scrollbar));
		mika.platformPart = Make("platformPart", go.transform);
		mika.boomerangBodyPart = Make("boomerang", go.transform, typeof(SpriteRenderer));
		mika.sourceAxe = Make("axe", go.transform, typeof(AudioSource)).GetComponent<AudioSource>();
		mika.sourceAxe.clip = Sound("axe");
		mika.sourceAxe.loop = true;

		mika.rebornEffect = Engine.Prefab("RebornEffect");
		mika.rebornEffect.AddComponent<SpriteRenderer>();

		GameObject weapon = Engine.Prefab("Boomerang");
		weapon.AddComponent<Rigidbody2D>();
		weapon.GetComponent<Rigidbody2D>().gravityScale = 0;
		weapon.GetComponent<Rigidbody2D>().mass = 0.02f;
		weapon.GetComponent<Rigidbody2D>().drag = 1;
		weapon.AddComponent<CircleCollider2D>().isTrigger = true;
		weapon.GetComponent<CircleCollider2D>().radius = 0.04f;
		weapon.AddComponent<SpriteRenderer>();
		weapon.AddComponent<WeaponBoomerang>();
		mika.weaponPrefab = weapon;
		return mika;
	}

	public static Otaktay BuildOtaktay(Vector3 position, bool idle)
	{
		GameObject go = Make("Otaktay", null, position, typeof(BoxCollider2D), typeof(SpriteRenderer), typeof(Otaktay));
		Otaktay o = go.GetComponent<Otaktay>();
		o.isIdle = idle;
		o.collider = go.GetComponent<BoxCollider2D>();
		o.collider.isTrigger = true;
		o.collider.size = new Vector2(1.5f, 3f);
		o.animator = Animator(go, "idle", "cast", "die");
		o.animator.clips[1].length = 2f;
		o.body = Make("body", go.transform, typeof(SpriteRenderer));
		o.sr = go.GetComponent<SpriteRenderer>();
		o.srCage = Make("cage", go.transform, typeof(SpriteRenderer)).GetComponent<SpriteRenderer>();
		o.srBodyParts = new[] { o.body.GetComponent<SpriteRenderer>() };
		o.bodyParts = o.srBodyParts;
		o.dissolveMat = new Material("Dissolve");
		o.curveShieldOn = AnimationCurve.Linear(0, 0, 1, 1);
		o.curveShieldOff = AnimationCurve.Linear(0, 0, 1, 1);
		o.batShield = Make("batShield", go.transform, typeof(ParticleSystem)).GetComponent<ParticleSystem>();
		o.disappearSmoke = Make("disappearSmoke", go.transform);
		o.disappearSmoke.SetActive(false);
		o.deathBats = Make("deathBats", go.transform);
		o.deathBats.SetActive(false);
		o.animMongwau = Animator(Make("Mongwau", null, position + new Vector3(2, 1, 0)), "idle", "flight");
		return o;
	}

	public static Camera BuildCamera(Transform target)
	{
		GameObject go = Make("Main Camera", null, new Vector3(0, 0.5f, -10), typeof(Camera), typeof(CameraShake), typeof(CameraZoom), typeof(ControllingCameraAspectScript), typeof(CameraFollow));
		go.tag = "MainCamera";
		Camera camera = go.GetComponent<Camera>();
		camera.orthographicSize = 2.663422f;
		CameraFollow follow = go.GetComponent<CameraFollow>();
		follow.target = target;
		follow.bounds = new CameraFollow.CamBounds(-10, 400);
		return camera;
	}
}
