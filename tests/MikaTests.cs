/*
 * Tests of Mika's control types and her deaths in isolation. Level launches the game and loads a
 * test-made W2Level1 with Mika at the origin on a 100-wide ground and a camera that follows her.
 * It marks the game started and lets one second pass, and an optional callback adds enemies,
 * triggers, a ladder or Otaktay, or tweaks Mika before that first frame. Tests then tap, press and
 * release at screen points and read her position, animator clip, flags and printed sound lines.
 * Peak samples her height frame by frame for the jump checks.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Controls = MikaController.ControlTypes;
using Object = UnityEngine.Object;

public class MikaTests
{
	static readonly Vector2 Centre = new Vector2(960, 540);

	// Mika with the control type on a long ground in a level of the test's own, a second after it loads.
	static MikaController Level(Controls type, Action<MikaController> more = null)
	{
		Game.Launch();
		MikaController mika = null;
		Game.Level("W2Level1", () =>
		{
			mika = W1Level1.BuildMika(Vector3.zero);
			mika.controlType = type;
			// Centred at y -1 with height 1, so the top of the ground is at -0.5.
			Box("Ground", 0, -1, 100, 1).layer = LayerMask.NameToLayer("Ground");
			W1Level1.BuildCamera(mika.transform);
			more?.Invoke(mika);
		});
		// Set directly so she starts at once, without the menu and the start sequence.
		GameManager.Instance.IsGameStarted = true;
		Engine.Run(1);
		return mika;
	}

	/// <summary>
	/// Solid by default; pass trigger true for objects detected by overlap.
	/// </summary>
	static GameObject Box(string name, float x, float y, float w, float h, string tag = "Untagged", bool trigger = false)
	{
		GameObject go = W1Level1.Make(name, null, new Vector3(x, y, 0), typeof(BoxCollider2D));
		go.GetComponent<BoxCollider2D>().size = new Vector2(w, h);
		go.GetComponent<BoxCollider2D>().isTrigger = trigger;
		go.tag = tag;
		return go;
	}

	static float X(Component c) => c.transform.position.x;

	static float Y(Component c) => c.transform.position.y;

	static void Tap() => Program.Tap(Centre);

	/// <summary>
	/// Name of the first clip playing on animator layer 0.
	/// </summary>
	static string Clip(MikaController mika) => mika.animator.GetCurrentAnimatorClipInfo(0)[0].clip.name;

	// Runs the seconds and gives Mika's highest y.
	static float Peak(MikaController mika, float seconds)
	{
		// Includes the starting height, then samples after each frame until scaled game time has
		// advanced by the given seconds.
		float top = Y(mika);
		for (float end = Time.time + seconds; Time.time < end;)
		{
			Engine.Step();
			top = Math.Max(top, Y(mika));
		}
		return top;
	}

	[Fact]
	public void RunAttackRunsAndATapThrowsTheBoomerang()
	{
		MikaController mika = Level(Controls.RunAttack);
		float x = X(mika);
		Tap();
		WeaponBoomerang b = Object.FindObjectOfType<WeaponBoomerang>();
		Assert.True(X(b) > X(mika));
		Assert.False(mika.boomerangBodyPart.GetComponent<SpriteRenderer>().enabled);
		Assert.True(Game.Printed("[sound] axe"));
		Engine.Run(1);
		// One second of running covers between 3 and 3.5 units; later tests use this speed to time
		// where she meets objects.
		Assert.InRange(X(mika) - x, 3, 3.5f);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void BoomerangFliesSpinningTurnsBackAndIsCaught()
	{
		// runSpeed 0 keeps her near x 0, so the boomerang's x shows its own flight.
		MikaController mika = Level(Controls.RunAttack, m => m.runSpeed = 0);
		Tap();
		WeaponBoomerang b = Object.FindObjectOfType<WeaponBoomerang>();
		float spin = b.transform.rotation.z;
		Engine.Run(0.5f);
		Assert.True(X(b) > 4);
		Assert.NotEqual(spin, b.transform.rotation.z);
		// By 2 seconds it has turned back inside x 4, and by 3 seconds it is caught and destroyed,
		// her boomerang sprite shows again and a new throw works.
		Engine.Run(1.5f);
		Assert.True(X(b) < 4);
		Engine.Run(1);
		Assert.True(b == null);
		Assert.True(mika.boomerangBodyPart.GetComponent<SpriteRenderer>().enabled);
		Tap();
		Assert.NotNull(Object.FindObjectOfType<WeaponBoomerang>());
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void BoomerangIsThrownOneAtATimeAndTurnsBackEarlyAfterAHit()
	{
		// A trigger enemy at x 2 lies in the boomerang's path.
		MikaController mika = Level(Controls.RunAttack, m => { m.runSpeed = 0; Box("Bat", 2, 0, 0.2f, 1, "Enemy", true); });
		Tap();
		// The second tap comes while the first boomerang flies and creates no other.
		Tap();
		Assert.Single(Object.FindObjectsOfType<WeaponBoomerang>());
		WeaponBoomerang b = Object.FindObjectOfType<WeaponBoomerang>();
		float far = 0;
		// Tracks the farthest x over 60 frames; hitting the bat at x 2 turns the boomerang back,
		// so it stays between 2 and 6.
		for (int i = 0; i < 60; i++, Engine.Step())
			far = Math.Max(far, X(b));
		Assert.True(Game.Printed("[sound] punch"));
		Assert.InRange(far, 2, 6);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void BossFightRunsAndThrowsByItselfAndATapTurnsHerRound()
	{
		// After the first second, with no tap, a boomerang already exists and she has run past x
		// 2.
		MikaController mika = Level(Controls.bossFight);
		Assert.NotNull(Object.FindObjectOfType<WeaponBoomerang>());
		Assert.True(X(mika) > 2);
		Tap();
		float x = X(mika);
		Engine.Run(0.5f);
		Assert.True(X(mika) < x - 1);
		Assert.True(mika.animator.GetBool("runBack"));
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void DeathTakesTheFlyingBoomerangBackAndTheRestartTurnsHerForward()
	{
		// She dies with the boomerang in flight; within 0.1 seconds it is gone.
		MikaController mika = Level(Controls.bossFight);
		WeaponBoomerang b = Object.FindObjectOfType<WeaponBoomerang>();
		Tap();
		mika.Die();
		Engine.Run(0.1f);
		Assert.True(b == null);
		Engine.Run(1.5f);
		// After the 1.5-second respawn wait she runs forward again (more than 0.5 units in 0.3
		// seconds) and has a new boomerang out.
		float x = X(mika);
		Engine.Run(0.3f);
		Assert.True(X(mika) > x + 0.5f);
		Assert.NotNull(Object.FindObjectOfType<WeaponBoomerang>());
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void DeathInRunAttackTakesTheFlyingBoomerangBack()
	{
		MikaController mika = Level(Controls.RunAttack);
		Tap();
		WeaponBoomerang b = Object.FindObjectOfType<WeaponBoomerang>();
		mika.Die();
		// After 1.7 seconds she is back, and a tap yields exactly one boomerang, the old one being
		// gone.
		Engine.Run(1.7f);
		Tap();
		Assert.True(b == null);
		Assert.Single(Object.FindObjectsOfType<WeaponBoomerang>());
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void JumpHoldFillsTheBarAndReleaseJumps()
	{
		MikaController mika = Level(Controls.Jump);
		Scrollbar bar = mika.GetComponentInChildren<Scrollbar>();
		float x = X(mika);
		// Half a second of holding fills the bar to 1 while she stays in place; releasing empties
		// it and she rises above 1.
		Engine.Press(Centre);
		Engine.Run(0.5f);
		Assert.Equal(1, bar.size);
		Assert.Equal(x, X(mika), 2);
		Engine.Release();
		Engine.Step();
		Assert.Equal(0, bar.size);
		Assert.True(Peak(mika, 1) > 1);
		Assert.True(Game.Printed("[sound] jump1"));
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void RunJumpRunsAndJumpsHighOrLowByTheBar()
	{
		MikaController mika = Level(Controls.RunJump);
		float x = X(mika);
		// A short tap gives JumpLow with a peak between 0.05 and 0.3; a half-second hold gives
		// Jump with a peak between 1 and 1.5. After both she is back in Run and has gone more than
		// 6 units.
		Tap();
		Assert.Equal("JumpLow", Clip(mika));
		float low = Peak(mika, 1);
		Engine.Press(Centre);
		Engine.Run(0.5f);
		Engine.Release();
		Engine.Step();
		Assert.Equal("Jump", Clip(mika));
		float high = Peak(mika, 1);
		Assert.InRange(low, 0.05f, 0.3f);
		Assert.InRange(high, 1, 1.5f);
		Assert.Equal("Run", Clip(mika));
		Assert.True(X(mika) > x + 6);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void HoldToRunPushesHerWhileHeldOffTheControls()
	{
		MikaController mika = Level(Controls.HoldToRun);
		float x = X(mika);
		// A press at y 1000 leaves her in place, unlike the press at Centre that follows.
		Engine.Press(new Vector2(960, 1000));
		Engine.Run(0.5f);
		Assert.Equal(x, X(mika), 2);
		Engine.Press(Centre);
		Engine.Run(1);
		Assert.True(X(mika) > x + 0.5f);
		Assert.True(mika.animator.GetFloat("xVelocity") > 0);
		Engine.Release();
		Engine.Step();
		// Releasing drops the animator's xVelocity back to 0 on the next frame.
		Assert.Equal(0, mika.animator.GetFloat("xVelocity"));
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void TapToRunTapGivesAPush()
	{
		MikaController mika = Level(Controls.TapToRun);
		float x = X(mika);
		// Without taps she does not move; one tap pushes her 1 to 1.2 units within a second.
		Engine.Run(0.5f);
		Assert.Equal(x, X(mika), 2);
		Tap();
		Engine.Run(1);
		Assert.InRange(X(mika) - x, 1, 1.2f);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void TapToAngleTapFlipsTheVerticalPartUntilTheRestart()
	{
		// A direction of (1, 1) makes her climb while she runs. A tap turns the vertical part
		// down, and after death and the 1.6-second respawn she climbs again.
		MikaController mika = Level(Controls.TapToAngle, m => m.isoRunDirection = new Vector2(1, 1));
		float y = Y(mika);
		Engine.Run(0.5f);
		Assert.True(Y(mika) > y + 0.4f);
		Tap();
		y = Y(mika);
		Engine.Run(0.5f);
		Assert.True(Y(mika) < y - 0.4f);
		mika.Die();
		Engine.Run(1.6f);
		y = Y(mika);
		Engine.Run(0.5f);
		Assert.True(Y(mika) > y + 0.4f);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void TapToJumpRunsAndJumpsOnlyFromTheGround()
	{
		MikaController mika = Level(Controls.TapToJump);
		float x = X(mika);
		Tap();
		Assert.True(Game.Printed("[sound] jump2") || Game.Printed("[sound] jump3"));
		// The second tap comes 0.2 seconds into the first jump, while she is in the air; the peak
		// staying between 1 and 1.5 shows it added no height.
		Engine.Run(0.2f);
		Tap();
		Assert.InRange(Peak(mika, 1.5f), 1, 1.5f);
		Assert.True(X(mika) > x + 4);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void RunStopHoldStopsHerAndReleaseRunsAgain()
	{
		MikaController mika = Level(Controls.RunStop);
		Assert.True(X(mika) > 2);
		Engine.Press(Centre);
		// One frame after the press, so x is read once the stop has taken effect.
		Engine.Step();
		float x = X(mika);
		Engine.Run(0.5f);
		Assert.Equal(x, X(mika), 2);
		Engine.Release();
		Engine.Run(0.5f);
		Assert.True(X(mika) > x + 1);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void RunClimbTapAtALadderTakesHerToItsOtherEntrance()
	{
		MikaController mika = Level(Controls.RunClimb, m =>
		{
			// A trigger ladder spanning around x 5, with entrance A at y 0 and entrance B at y 3,
			// assigned by name through Engine.Set.
			GameObject go = Box("Ladder", 5, 1, 2, 4, "Untagged", true);
			Ladder ladder = go.AddComponent<Ladder>();
			Engine.Set(ladder, "entranceA", W1Level1.Make("A", go.transform, new Vector3(5, 0, 0)).transform);
			Engine.Set(ladder, "entranceB", W1Level1.Make("B", go.transform, new Vector3(5, 3, 0)).transform);
		});
		// Tapped while still away from the ladder, so her height stays at 0.
		Tap();
		Assert.Equal(0, Y(mika), 1);
		Engine.Run(0.6f);
		// 0.6 seconds later she is at the ladder, and the tap moves her above 2.5, toward entrance
		// B.
		Tap();
		Assert.True(Y(mika) > 2.5f);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void FlyPlatformHoldFliesUpReleaseSinksAndDeathEndsTheFlight()
	{
		MikaController mika = Level(Controls.FlyPlatform);
		float x = X(mika), y = Y(mika);
		// Holding for 0.3 seconds lifts her more than 0.5; after release she sinks more than 0.5
		// within a second while still moving forward.
		Engine.Press(Centre);
		Engine.Run(0.3f);
		Assert.True(Y(mika) > y + 0.5f);
		Engine.Release();
		Engine.Step();
		y = Y(mika);
		Engine.Run(1);
		Assert.True(Y(mika) < y - 0.5f);
		Assert.True(X(mika) > x + 3);
		Engine.Press(Centre);
		Engine.Run(0.3f);
		// She dies while flying and the press ends; two seconds later she is back on the ground at
		// y 0.
		mika.Die();
		Engine.Release();
		Engine.Run(2);
		Assert.Equal(0, Y(mika), 1);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void LevelTriggersShoutAndMakeHerJump()
	{
		MikaController mika = Level(Controls.RunAttack, m =>
		{
			// A shout trigger at x 4 with its own clip, and a jump trigger at x 6.
			Box("FallShout", 4, 0, 0.4f, 2, "Untagged", true).AddComponent<AudioSource>().clip = W1Level1.Sound("shout");
			Box("JumpTrigger", 6, 0, 0.4f, 2, "Untagged", true);
		});
		Engine.Run(1.2f);
		Assert.True(Game.Printed("[sound] shout"));
		float x = X(mika);
		Engine.Run(0.1f);
		// Her x is unchanged for 0.1 seconds at the jump trigger, and then she jumps with the
		// jump2 sound and moves on.
		Assert.Equal(x, X(mika), 2);
		Assert.True(Peak(mika, 1) > 0.1f);
		Assert.True(Game.Printed("[sound] jump2"));
		Assert.True(X(mika) > x + 0.3f);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void EnemyKillsHerAndShesBackAtHerBaseAfterTheRespawnDelay()
	{
		int restarts = 0;
		// At about 3.2 units a second from x 0, she reaches the enemy at x 5 within 0.7 of the
		// next second, and after the respawn she runs back into it about 1.5 seconds later, hence
		// inactive again at the end.
		MikaController mika = Level(Controls.RunAttack, m => Box("Enemy", 5, 0, 0.4f, 2, "Enemy", true));
		GameManager.OnLevelRestart += () => restarts++;
		int deaths = GameManager.PlayerDeaths;
		Engine.Run(0.7f);
		Assert.False(mika.gameObject.activeSelf);
		Assert.True(Game.Printed("[sound] mika-death-drums"));
		Assert.NotNull(GameObject.Find("RebornEffect(Clone)"));
		Engine.Run(1.4f);
		Assert.True(mika.gameObject.activeSelf);
		Assert.False(mika.IsDead);
		Assert.Equal(deaths + 1, GameManager.PlayerDeaths);
		Assert.Equal(1, restarts);
		Assert.InRange(X(mika), 0, 1);
		// The camera follows her back to the base, matching her x to 1 decimal place.
		Assert.Equal(X(mika), X(Camera.main), 1);
		Engine.Run(1.5f);
		Assert.False(mika.gameObject.activeSelf);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void DamageSurfaceKillsHerUnlessSheIsUnkillable()
	{
		MikaController mika = Level(Controls.RunAttack, m =>
		{
			// Solid spikes at the ground's height. She passes the one at x 5 during the unkillable
			// second and reaches the one at x 9 within the next second.
			Box("Spikes", 5, -1, 1, 1, "DamageSurface");
			Box("Spikes", 9, -1, 1, 1, "DamageSurface");
		});
		mika.IsKillable = false;
		Engine.Run(1);
		Assert.True(mika.gameObject.activeSelf);
		mika.IsKillable = true;
		Engine.Run(1);
		Assert.False(mika.gameObject.activeSelf);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void OtaktaysDeathMakesHerUnkillable()
	{
		MikaController mika = Level(Controls.RunAttack, m =>
		{
			m.runSpeed = 0;
			W1Level1.BuildOtaktay(new Vector3(3, 0, 0), true).HP = 10;
			// The enemy starts far above her and is later moved onto her, after Otaktay's defeat
			// has made her unkillable.
			Box("Enemy", 0, 5, 0.4f, 2, "Enemy", true);
		});
		Tap();
		Engine.Run(0.5f);
		Assert.False(mika.IsKillable);
		GameObject.Find("Enemy").transform.position = Vector3.zero;
		Engine.Run(0.5f);
		Assert.True(mika.gameObject.activeSelf);
		Assert.False(mika.IsDead);
		Assert.Empty(Engine.Errors);
	}
}
