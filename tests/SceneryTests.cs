/*
 * Tests that build small levels in code, run the engine forward and check positions, printed sound
 * lines and logged errors. Level launches the game and loads "W2Level1" with a callback that
 * places Mika and then the test's own scenery. Box, Stage, Float, Platform, Bush and Add assemble
 * that scenery. Engine.Run and Engine.Step advance time, and Count and Game.Printed read
 * Engine.Printed. The static mika field is set only inside Level's callback, so a test reads it
 * after Level returns.
 */
using System;
using FentaTia;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class SceneryTests
{
	/// <summary>
	/// Reassigned by every Level call, so it always holds the Mika of the most recent level;
	/// helpers such as Stage read it during the build.
	/// </summary>
	static MikaController mika;

	/// <summary>Launches, then loads a level of the test's own: Mika at `at`, then what `build` makes.</summary>
	static void Level(Vector3 at, Action build)
	{
		Game.Launch();
		// Mika is built before build() runs because Stage passes her transform to the camera.
		Game.Level("W2Level1", () =>
		{
			mika = W1Level1.BuildMika(at);
			build();
		});
	}

	static GameObject Box(string name, float x, float y, float w, float h, bool trigger, params Type[] components)
	{
		// BoxCollider2D always comes first and the extra types follow, so GetComponent below finds
		// this collider even when a later component brings another.
		GameObject go = W1Level1.Make(name, null, new Vector3(x, y, 0), [typeof(BoxCollider2D), .. components]);
		go.GetComponent<BoxCollider2D>().size = new Vector2(w, h);
		go.GetComponent<BoxCollider2D>().isTrigger = trigger;
		return go;
	}

	/// <summary>Ground under Mika and the main camera following her.</summary>
	static Camera Stage()
	{
		// Ground is centred at y -1 with height 1, so its top is at -0.5 and it spans x -50 to 50.
		Box("Ground", 0, -1, 100, 1, false).layer = LayerMask.NameToLayer("Ground");
		return W1Level1.BuildCamera(mika.transform);
	}

	static int Count(string printed)
	{
		// Matches by prefix, so a line counts whatever follows the given text.
		return Engine.Printed.FindAll(l => l.StartsWith(printed)).Count;
	}

	static SpringJoint2D Float()
	{
		GameObject p = Box("Float", 0, -1, 2, 1, false, typeof(SpringJoint2D), typeof(FloatingPlatform));
		// Only the joint was listed, yet a Rigidbody2D is found; Unity's 2D joints require one.
		p.GetComponent<Rigidbody2D>().isKinematic = true;
		// Set by field name; the 0.5 matches the sink from -1 to about -1.5 checked later.
		Engine.Set(p.GetComponent<FloatingPlatform>(), "diveValue", 0.5f);
		return p.GetComponent<SpringJoint2D>();
	}

	[Fact]
	public void FloatingPlatformSinksAWhileAfterMikaLandsThenRises()
	{
		SpringJoint2D spring = null;
		Level(Vector3.zero, () => spring = Float());
		// Mika falls from the origin onto the float. After 2.9 s she has splashed once, but the
		// float has not yet left -1.
		Engine.Run(2.9f);
		Assert.Equal(1, Count("[sound] water-splash-"));
		Assert.Equal(-1f, spring.transform.position.y);
		Engine.Run(0.7f);
		Assert.InRange(spring.transform.position.y, -1.5f, -1.4f);
		Engine.Run(5.5f);
		Assert.InRange(spring.transform.position.y, -1.1f, -1f);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void FloatingPlatformDivesOnlyForMikaAndNotAgainWhileDiving()
	{
		Level(new Vector3(5, 0, 0), () =>
		{
			Float();
			// A rigid crate on the float shows that bodies other than Mika never make it splash.
			Box("Crate", -0.6f, 0, 0.5f, 1, false, typeof(Rigidbody2D));
		});
		Engine.Run(1);
		Assert.Equal(0, Count("[sound] water-splash-"));
		foreach (float stay in new[] { 1f, 9f, 1f })	// Mika lands, lands again while it dives, and after
		{
			mika.transform.position = new Vector3(0.5f, 0, 0);
			Engine.Run(stay);
			mika.transform.position = new Vector3(5, 0, 0);
			// One step after Mika moves away lets the float register her leaving before the next
			// landing. Of the three landings, the middle one falls while it is still diving, so
			// only two splashes are expected.
			Engine.Step();
		}
		Assert.Equal(2, Count("[sound] water-splash-"));
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void MovablePlatformCarriesMikaToItsDestinationAndBack()
	{
		Transform platform = Platform();
		// Going out takes under 4.6 s, and Mika is carried to x 4 within two decimals; the return
		// takes the same.
		Engine.Run(4.6f);
		Assert.Equal(4f, platform.position.x);
		Assert.Equal(4f, mika.transform.position.x, 2);
		Engine.Run(4.6f);
		Assert.Equal(0f, platform.position.x);
		Assert.Equal(0f, mika.transform.position.x, 2);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void MovablePlatformLetsMikaGoWhenSheLeavesIt()
	{
		Transform platform = Platform();
		Engine.Run(2);
		// Lifting Mika by 2 puts her above the trigger zone's top at -0.2, so the platform moves
		// on without her and her x stays fixed.
		mika.transform.position += new Vector3(0, 2, 0);
		Engine.Step();
		float x = mika.transform.position.x;
		Engine.Run(1);
		Assert.Equal(x, mika.transform.position.x);
		Assert.True(platform.position.x > x + 0.5f);
	}

	/// <summary>Mika on a platform, solid and with a trigger zone, that goes 4 to the right and back.</summary>
	static Transform Platform()
	{
		Transform platform = null;
		Level(Vector3.zero, () =>
		{
			platform = Box("Platform", 0, -1, 2, 1, false).transform;
			// The solid box stays 1 tall. This second, 1.6-tall trigger on the same object reaches
			// 0.3 above its top and senses Mika standing on it.
			BoxCollider2D zone = platform.gameObject.AddComponent<BoxCollider2D>();
			zone.size = new Vector2(2, 1.6f);
			zone.isTrigger = true;
			platform.gameObject.AddComponent<MovablePlatform>().destinationTransform = W1Level1.Make("End", null, new Vector3(4, -1, 0)).transform;
		});
		return platform;
	}

	[Fact]
	public void ForegroundDetailPlaysItsAnimationAndSoundWhenTouched()
	{
		Animator animator = Bush();
		// Running, Mika reaches the bush at x 3 between 0.5 and 1.5 s.
		mika.controlType = MikaController.ControlTypes.RunAttack;
		Engine.Run(0.5f);
		Assert.False(Game.Printed("[sound] rustle"));
		Engine.Run(1);
		Assert.True(Game.Printed("[sound] rustle"));
		Assert.True(Game.Printed("[sound] crow"));
		Assert.Equal("Trigger", animator.GetCurrentAnimatorClipInfo(0)[0].clip.name);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void ForegroundDetailReactsOnlyFromIdle()
	{
		Animator animator = Bush();
		ForegroundDetailObject bush = animator.GetComponent<ForegroundDetailObject>();
		bush.Trigger();
		// The second call comes while the animator is in Trigger, so it adds no rustle. Playing
		// Idle makes the next call count again.
		bush.Trigger();
		Assert.Equal(1, Count("[sound] rustle"));
		animator.Play("Idle");
		bush.Trigger();
		Assert.Equal(2, Count("[sound] rustle"));
	}

	static Animator Bush()
	{
		Animator animator = null;
		Level(Vector3.zero, () =>
		{
			Stage();
			GameObject bush = Box("Bush", 3, 0, 1, 1, true, typeof(ForegroundDetailObject));
			animator = W1Level1.Animator(bush, "Idle", "Trigger");
			bush.GetComponent<ForegroundDetailObject>().sound = W1Level1.Sound("rustle");
			bush.GetComponent<ForegroundDetailObject>().soundName = "crow";
		});
		return animator;
	}

	static T Add<T>() where T : Component
	{
		// The new object is named after the type and carries that one component.
		return W1Level1.Make(typeof(T).Name, null, typeof(T)).GetComponent<T>();
	}

	[Fact]
	public void SceneryHelpersScrollSetTheAnimatorAndGoInTime()
	{
		Renderer water = null;
		Animator tree = null;
		Component sparks = null, smoke = null, lamp = null;
		DeathEffect effect = null;
		Level(Vector3.zero, () =>
		{
			RendererOffsetUpdater scroller = Add<RendererOffsetUpdater>();
			scroller.offsetValue = new Vector2(2, 0);
			water = W1Level1.Make("surface", scroller.transform, typeof(SpriteRenderer)).GetComponent<Renderer>();
			AnimatorExtensions sway = Add<AnimatorExtensions>();
			sway.animator = tree = W1Level1.Animator(sway.gameObject, "sway");
			sway.cycleOffset = 0.3f;
			sway.speedMultiplier = 2;
			sparks = Add<ParticleSystemExtensions>();
			// With a 0.5 s lifetime the sparks still exist at 0.4 s and are gone by 1.1 s, along
			// with the death effect.
			sparks.GetComponent<ParticleSystem>().startLifetime = 0.5f;
			// Switching off destroyAfterPlayback keeps smoke alive after 6.1 s.
			Engine.Set(smoke = Add<ParticleSystemExtensions>(), "destroyAfterPlayback", false);
			effect = Add<DeathEffect>();
			effect.animator = W1Level1.Animator(effect.gameObject, "poof");
			UnityEngine.Object.DontDestroyOnLoad(lamp = Add<SingleWorldObject>());
		});
		Vector2 offset = water.material.mainTextureOffset;
		Engine.Run(0.4f);
		Assert.True(sparks != null && effect != null);
		Engine.Run(0.7f);
		Assert.True(sparks == null && effect == null);
		// Expects -0.002 per step over the 55 steps that fit in 1.1 s at 0.02 s each.
		Assert.Equal(-0.002f * 55, water.material.mainTextureOffset.x - offset.x, 4);
		Assert.Equal(0.3f, tree.GetFloat("cycleOffset"));
		Assert.Equal(2f, tree.GetFloat("speedMultiplier"));
		Engine.Run(5);
		Assert.True(smoke != null);
		// The lamp survives loading W2Level2 but is gone one step after W3Level1 loads.
		SceneManager.LoadSceneAsync("W2Level2");
		Engine.Step();
		Assert.True(lamp != null);
		SceneManager.LoadSceneAsync("W3Level1");
		Engine.Step();
		Assert.True(lamp == null);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void CameraFollowsMikaWithNoLagWhileSheDiesAndAsBeforeAfter()
	{
		Transform camera = null;
		Level(Vector3.zero, () =>
		{
			camera = Stage().transform;
			mika.controlType = MikaController.ControlTypes.RunAttack;
			Box("Spikes", 6, 0, 1, 1, true).tag = "Enemy";
		});
		Engine.Run(1);
		float lag = mika.transform.position.x - camera.position.x;
		Assert.InRange(lag, 1, 2);
		// Waits until Mika dies on the spikes, which deactivates her, and then until she respawns.
		while (mika.gameObject.activeSelf)
			Engine.Step();
		while (!mika.gameObject.activeSelf)
			Engine.Step();
		Engine.Step();
		// One step after respawn the camera sits on Mika with no lag. A second later the lag is
		// back within 0.2 of what it was.
		Assert.Equal(mika.transform.position.x, camera.position.x, 2);
		Engine.Run(1);
		Assert.InRange(mika.transform.position.x - camera.position.x, lag - 0.2f, lag + 0.2f);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void CameraFollowKeepsTheViewInsideItsBounds()
	{
		Camera camera = null;
		Level(new Vector3(30, 0, 0), () =>
		{
			camera = Stage();
			camera.GetComponent<CameraFollow>().bounds = new CameraFollow.CamBounds(-10, 20);
		});
		// The camera is already clamped when Level returns: with Mika at 30 and the right bound
		// 20, it stops half a view width inside that bound.
		Assert.Equal(20 - camera.GetWidth() / 2, camera.transform.position.x, 4);
		mika.transform.position = new Vector3(-30, 0, 0);
		Engine.Run(3);
		Assert.Equal(-10 + camera.GetWidth() / 2, camera.transform.position.x, 4);
	}

	[Fact]
	public void CameraLerpYLiftsTheView()
	{
		Transform camera = null;
		Level(Vector3.zero, () => camera = Stage().transform);
		camera.GetComponent<CameraFollow>().LerpY(3, 1);
		Engine.Run(2);
		Assert.InRange(camera.position.y, 2.9f, 3);
	}

	[Fact]
	public void CameraShakesAndReturnsZoomsInAndBackOut()
	{
		Camera camera = null;
		Level(Vector3.zero, () => camera = Stage());
		Vector3 at = camera.transform.position;
		camera.GetComponent<CameraShake>().Shake(1, 0.08f, 5);
		Engine.Step();
		// After one step the shake has moved the camera by more than 0.001 but no more than 0.08;
		// after 0.3 s its y is back where it started.
		Assert.InRange((camera.transform.position - at).magnitude, 0.001f, 0.08f);
		Engine.Run(0.3f);
		Assert.Equal(at.y, camera.transform.position.y);
		camera.orthographicSize = 4;
		camera.GetComponent<CameraZoom>().ZoomIn(1.7f, 1);	// 50 s: a duration runs at 2% of time
		Engine.Run(5.1f);
		Assert.Equal(1.7f, camera.orthographicSize, 2);
		camera.GetComponent<CameraZoom>().ZoomOut(0.1f);
		Engine.Run(10);
		Assert.Equal(2.663422f, camera.orthographicSize, 3);
		Assert.Empty(Engine.Errors);
	}
}
