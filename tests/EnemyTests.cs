/*
 * Each test launches the game and builds a throwaway level through Level: Mika idle at the origin
 * on a wide ground box, a camera following her, then the test's own enemy or hazard. The test then
 * drives time with Engine.Run, Engine.Step or Until. The assertions read positions, Animator
 * parameters and the printed sound lines counted by Heard, and Assert.False on an object expects
 * it to be destroyed. Mika is moved by setting her position with Go, and a blow is dealt by
 * spawning her weapon prefab with Hit. Many tests then call GameManager.Instance.SoftRestart and
 * check what it resets.
 */
using UnityEngine;
using Xunit;
using static W1Level1;

/// <summary>The enemies and hazards, each in a small level of the test's own.</summary>
public class EnemyTests : System.IDisposable
{
	/// <summary>
	/// Every Level call rewrites these, so the builder lambdas and the static helpers share the
	/// current test's Mika and camera.
	/// </summary>
	static MikaController mika;
	static Camera cam;

	/// <summary>No test may leave an exception of the game's code behind.</summary>
	public void Dispose()
	{
		// xUnit calls this after every test, so an exception that game code logged during a test
		// fails it even when the test's own assertions passed.
		Assert.Empty(Engine.Errors);
	}

	/// <summary>A level: Mika idle at 0 on the ground, the camera and the test's pieces.</summary>
	static void Level(System.Action build, string name = "W2Level1")
	{
		// Stone passes W4Level3 or W4Level4, whose restarts are expected to treat the chasing
		// stone differently; every other test uses W2Level1.
		Game.Launch();
		Game.Level(name, () =>
		{
			mika = BuildMika(Vector3.zero);
			// The ground is a solid box, 100 wide and 1 tall, centred at y -1, so its top is at
			// -0.5.
			BoxCollider2D ground = Put<BoxCollider2D>("Ground", 0, -1, false);
			ground.size = new Vector2(100, 1);
			ground.gameObject.layer = LayerMask.NameToLayer("Ground");
			cam = BuildCamera(mika.transform);
			build();
		});
	}

	/// <summary>An object with the types, a box collider and a T.</summary>
	static T Put<T>(string name, float x, float y, bool trigger, params System.Type[] types) where T : Component
	{
		GameObject go = Make(name, null, V(x, y), types);
		// The collider is added after Make, so when T is BoxCollider2D itself, as for the ground,
		// GetComponent returns this same collider and no second one is added.
		go.AddComponent<BoxCollider2D>().isTrigger = trigger;
		return go.GetComponent<T>() ?? go.AddComponent<T>();
	}

	static Vector3 V(float x, float y) => new Vector3(x, y, 0);

	static Transform Pt(float x, float y) => Make("point", null, V(x, y)).transform;

	static void Go(float x) => mika.transform.position = V(x, 0);

	static void Hit(Vector3 at) => Object.Instantiate(mika.weaponPrefab, at, Quaternion.identity);

	/// <summary>
	/// This counts the lines that begin with "[sound] " plus the given text, so "bats-" counts any
	/// sound whose name starts with it.
	/// </summary>
	static int Heard(string sound) => Engine.Printed.FindAll(l => l.StartsWith("[sound] " + sound)).Count;

	static void Until(System.Func<bool> done)
	{
		// After 600 steps the loop gives up even if the condition never came true, so the
		// assertions after it fail instead of the test hanging.
		for (int i = 0; i < 600 && !done(); i++)
			Engine.Step();
	}

	/// <summary>The Bat moves its parent, two levels under the group that goes at the path's end.</summary>
	static Bat MakeBat(float x, float y, Transform trigger, Transform end = null)
	{
		Transform t = Make("mover", Make("path", Make("group", null, V(x, y)).transform).transform).transform;
		Bat bat = Make("Bat", t, typeof(SpriteRenderer), typeof(BoxCollider2D), typeof(Bat)).GetComponent<Bat>();
		bat.GetComponent<BoxCollider2D>().isTrigger = true;
		bat.triggerPoint = trigger;
		bat.destinationPoint = end;
		bat.controlPoint = Pt(4, 6);
		return bat;
	}

	static Spike MakeSpike(float x, Transform trigger)
	{
		Spike s = Put<Spike>("Spike", x, 3, false, typeof(Rigidbody2D));
		s.triggerTrans = trigger;
		return s;
	}

	/// <summary>The LavaPiece on a parent that stays; its first child moves.</summary>
	static LavaPiece Piece(GameObject go)
	{
		// The moving child is made before the splash so that it is the first child.
		Make("piece", go.transform);
		LavaPiece p = go.AddComponent<LavaPiece>();
		go.AddComponent<Animator>();
		p.splash = Make("splash", go.transform, typeof(Animator)).GetComponent<Animator>();
		p.splash.gameObject.SetActive(false);
		p.upCurve = AnimationCurve.Linear(0, 0, 1, 1);
		p.preDelay = p.floatingTime = p.postDelay = 0.5f;
		p.travelHeight = 3;
		p.splashHeight = -1.5f;
		return p;
	}

	[Fact]
	public void BatChasesMikaScreechesAndDiesToTheBoomerang()
	{
		Bat bat = null;
		Level(() => bat = MakeBat(3, 2, null));
		// From (3, 2) the bat is about 3.35 units from (0, 0.5); after one second it must be 2.2
		// to 2.5 units away, about a unit closer, with one screech heard and one hit enough to
		// destroy it.
		Engine.Run(1);
		Assert.InRange(Vector3.Distance(bat.transform.position, V(0, 0.5f)), 2.2f, 2.5f);
		Assert.Equal(1, Heard("bats-"));
		Hit(bat.transform.position);
		Engine.Run(0.3f);
		Assert.False(bat);
	}

	[Fact]
	public void BatFliesItsCurveWhileMikaIsAtItsTriggerThenGoes()
	{
		Bat bat = null;
		Transform trigger = null;
		Level(() => bat = MakeBat(2, 2, trigger = Pt(-9, 0), Pt(6, 2)));
		// The trigger is made at x -9, away from Mika, and moved onto her only once the level
		// exists. Taking it away again must freeze the bat halfway, well above its start at y 2,
		// and bringing it back makes the bat finish its path and go.
		trigger.position = Vector3.zero;
		Engine.Run(0.5f);
		trigger.position = V(-9, 0);
		Vector3 half = bat.transform.position;
		Engine.Run(0.5f);
		Assert.Equal(half, bat.transform.position);
		Assert.InRange(half.y, 3.5f, 4.5f);
		trigger.position = Vector3.zero;
		Engine.Run(0.6f);
		Assert.False(bat);
	}

	[Fact]
	public void SpikeKillsABatOnceAndOnlyWhenItIsKillable()
	{
		Bat killable = null, other = null;
		var spikes = new Spike[3];
		Level(() =>
		{
			killable = MakeBat(3, 2, null);
			killable.isKillable = true;
			other = MakeBat(-3, 2, null);
			for (int i = 0; i < 3; i++)
				spikes[i] = MakeSpike(8 + 2 * i, Pt(-9, 0));
		});
		// Two spikes land on the killable bat and one lands on the other bat. The killable bat
		// dies, the other lives, and the punch is heard once, not twice. The spikes' own triggers
		// are at x -9, so Mika never drops them.
		spikes[0].transform.position = spikes[1].transform.position = killable.transform.position;
		spikes[2].transform.position = other.transform.position;
		Engine.Run(0.5f);
		Assert.False(killable);
		Assert.True(other);
		Assert.Equal(1, Heard("punch"));
	}

	[Fact]
	public void BugWalksToItsEndPointThenIdles()
	{
		Bug bug = null;
		Level(() =>
		{
			bug = Make("Bug", null, V(2, 0), typeof(Animator), typeof(Bug)).GetComponent<Bug>();
			// It is 2 units from x 2 to the end point at 4. After one second the bug is near
			// halfway at x 3, and by 2.5 seconds it stands exactly at 4 with Idle set.
			bug.speed = 5;
			bug.endPos = Pt(4, 0);
		});
		Engine.Run(1);
		Assert.InRange(bug.transform.position.x, 2.8f, 3.2f);
		Engine.Run(1.5f);
		Assert.Equal(V(4, 0), bug.transform.position);
		Assert.True(bug.GetComponent<Animator>().GetBool("Idle"));
	}

	[Fact]
	public void CrocodileRoarsChasesAndBitesMika()
	{
		Crocodile c = null;
		Level(() =>
		{
			c = Put<Crocodile>("Crocodile", -4, 0, true, typeof(Rigidbody2D), typeof(Animator));
			c.GetComponent<Rigidbody2D>().gravityScale = 0;
			c.isChasing = true;
		});
		// After one second the crocodile has roared once and moved from -4 to between -2.6 and
		// -2.3 without biting. Its bite comes within the next second.
		Engine.Run(1);
		Assert.Equal(1, Heard("crocodile-roar"));
		Assert.InRange(c.transform.position.x, -2.6f, -2.3f);
		Assert.Equal(0, Heard("crocodile-attack"));
		Engine.Run(1);
		Assert.Equal(1, Heard("crocodile-attack"));
	}

	static HarmlessCrocodile Harmless(float x, bool looped)
	{
		HarmlessCrocodile h = Put<HarmlessCrocodile>("Harmless", x, 0, true);
		h.crocodile = Make("crocodile", h.transform, typeof(Animator));
		h.patrolPointTrans = Pt(x + 3, 0);
		h.isLooped = looped;
		return h;
	}

	[Fact]
	public void HarmlessCrocodilePatrolsOrStopsAndRoarsOnce()
	{
		HarmlessCrocodile loop = null, stop = null;
		Level(() =>
		{
			loop = Harmless(3, true);
			stop = Harmless(-8, false);
		});
		bool there = false, back = false, flipped = false;
		// Over 210 steps the looped crocodile must reach 6 (3 + 3), come back to 3 and flip its
		// scale. From step 71 on, the other must stay at its end, -8 + 3 = -5.
		for (int i = 0; i < 210; i++)
		{
			Engine.Step();
			Transform t = loop.crocodile.transform;
			there |= t.position.x == 6;
			back |= there && t.position.x == 3;
			flipped |= t.localScale.x < 0;
			if (i > 70)
				Assert.Equal(V(-5, 0), stop.crocodile.transform.position);
		}
		Assert.True(there && back && flipped);
		// Mika enters the trigger at x 3 twice, stepping away in between, yet only one roar is
		// counted.
		Go(3);
		Engine.Run(0.2f);
		Go(0);
		Engine.Run(0.2f);
		Go(3);
		Engine.Run(0.2f);
		Assert.Equal(1, Heard("crocodile-roar"));
	}

	[Fact]
	public void GhostAppearsWhenMikaNearsAndHidesOnRestart()
	{
		Ghost g = null;
		Level(() =>
		{
			g = Put<Ghost>("Ghost", 3, 1, false, typeof(SpriteRenderer));
			Make("shell", g.gameObject.transform, typeof(SpriteRenderer));
			// Private fields are set by name. Mika at x 6 wakes the ghost, which then appears at
			// (8, 1), its only spot.
			Engine.Set(g, "awakeTrigger", Pt(6, 0));
			Engine.Set(g, "appearSpots", new[] { Pt(8, 1) });
		});
		SpriteRenderer[] sr = g.GetComponentsInChildren<SpriteRenderer>();
		Collider2D box = g.GetComponent<Collider2D>();
		Engine.Run(0.5f);
		Assert.False(box.enabled);
		Go(6);
		Engine.Run(1.1f);
		Assert.Equal(V(8, 1), g.transform.position);
		Assert.True(box.enabled);
		Assert.Equal(1f, sr[0].color.a);
		Assert.Equal(1, Heard("ghost"));
		// The restart hides the ghost at once, before any step: its collider goes off and its own
		// renderer, listed first, gets alpha 0.
		GameManager.Instance.SoftRestart();
		Assert.False(box.enabled);
		Assert.Equal(0f, sr[0].color.a);
		g.RestartToBasePos(V(1, 2), Quaternion.identity);
		Assert.Equal(V(1, 2), g.transform.position);
	}

	static Skeleton Skel(float x, Transform trigger)
	{
		GameObject go = Make("Skeleton", null, V(x, 0), typeof(SpriteRenderer), typeof(Skeleton));
		Skeleton s = go.GetComponent<Skeleton>();
		s.armTrans = Make("arm", go.transform).transform;
		s.dirt = Make("dirt", go.transform, typeof(Animator)).GetComponent<Animator>();
		s.trigPointTrans = trigger;
		return s;
	}

	[Fact]
	public void SkeletonArmRisesWhenMikaPassesAndMayHideAgain()
	{
		Skeleton stay = null, hide = null;
		Level(() =>
		{
			stay = Skel(3, Pt(2, 0));
			hide = Skel(5, stay.trigPointTrans);
			hide.autoHide = true;
		});
		Engine.Run(0.5f);
		Assert.False(stay.dirt.gameObject.activeSelf);
		Go(2);
		// Both skeletons share the trigger at x 2. The first arm rises to 0.6–0.75 and stays
		// there, while the auto-hiding arm is back near 0, with two stone-small-hits heard in all.
		Engine.Run(0.6f);
		Assert.True(stay.dirt.GetBool("fly"));
		Assert.InRange(stay.armTrans.localPosition.y, 0.6f, 0.75f);
		Engine.Run(2.5f);
		Assert.InRange(stay.armTrans.localPosition.y, 0.6f, 0.75f);
		Assert.InRange(hide.armTrans.localPosition.y, -0.1f, 0.1f);
		Assert.Equal(2, Heard("stone-small-hit"));
	}

	[Fact]
	public void SnakeSlidesAtMikaInItsSightAndAttacks()
	{
		Snake s = null;
		Level(() =>
		{
			s = Put<Snake>("Snake", 6, 0, true, typeof(Rigidbody2D), typeof(Animator), typeof(AudioSource));
			s.gameObject.tag = "Enemy";
			s.GetComponent<Rigidbody2D>().gravityScale = 0;
			s.snakeSightStart = Pt(5, 0);
			// Its sight runs from x 5 back to x 2. With Mika at 0 the snake stays at 6; at 3 she
			// is inside it. The snake's collider is a trigger, so zero gravity keeps it at y 0.
			s.snakeSightEnd = Pt(2, 0);
			(s.sourceMove = s.GetComponent<AudioSource>()).clip = Sound("snake-move");
		});
		Engine.Run(0.5f);
		Assert.Equal(6f, s.transform.position.x);
		Go(3);
		Engine.Run(1);
		// Within a second the snake has played its move sound, set Attack and played its attack
		// sound once; two seconds later it is back at x 6.
		Assert.Equal(1, Heard("snake-move"));
		Assert.True(s.animator.GetBool("Attack"));
		Assert.Equal(1, Heard("snake-attack"));
		Engine.Run(2);
		Assert.Equal(6f, s.transform.position.x);
	}

	[Fact]
	public void SpiderDropsClimbsBackAndDiesToTheBoomerang()
	{
		Spider s = null;
		SpringJoint2D web = null;
		Level(() =>
		{
			s = Put<Spider>("Spider", 3, 2, true);
			GameObject body = Make("body", s.gameObject.transform, typeof(Rigidbody2D), typeof(LineRenderer), typeof(SpringJoint2D), typeof(BoxCollider2D));
			body.tag = "Enemy";
			body.GetComponent<BoxCollider2D>().isTrigger = true;
			(web = body.GetComponent<SpringJoint2D>()).distance = 0.5f;
			Make("leg", body.transform);
			s.spiderBodyTrans = body.transform;
			s.triggerPoint = Pt(3, 0);
			s.autoHide = true;
		});
		Engine.Run(0.5f);
		Assert.Equal(1.5f, web.transform.position.y, 3);
		Go(3);
		Until(() => mika.IsDead);
		Assert.True(web.transform.position.y < 1);
		Assert.Equal(1, Heard("spider"));
		Engine.Run(0.8f);
		Assert.Equal(1.5f, web.transform.position.y, 3);
		Engine.Run(1);
		// She sets it off and steps back; a restart before its drop and hide come hangs it at its web's length.
		Go(3);
		Engine.Run(0.1f);
		Go(0);
		GameManager.Instance.SoftRestart();
		Engine.Run(1.5f);
		Assert.Equal(1.5f, web.transform.position.y, 3);
		Go(3);
		Until(() => mika.IsDead);
		// The count is 3: one spider sound for the first kill, one for the set-off cut short by
		// the restart, and one for this kill.
		Assert.Equal(3, Heard("spider"));
		Engine.Run(3);
		Hit(V(3, 2));
		Engine.Run(1);
		Assert.False(s);
	}

	[Fact]
	public void SpikeFallsWhenMikaPassesAndShakesTheCamera()
	{
		Spike s = null;
		Level(() => s = MakeSpike(3, Pt(2, 0)));
		Engine.Run(0.5f);
		Assert.Equal(3f, s.transform.position.y);
		Go(2);
		// The landing sound marks the spike's fall from y 3. One step later it is below 0.1, and
		// the shake has moved the camera's z off -10.
		Until(() => Heard("stone-small-hit") > 0);
		Engine.Step();
		Assert.True(s.transform.position.y < 0.1f);
		Assert.NotEqual(-10f, cam.transform.position.z);
	}

	static void Pass(Spike s, bool falls)
	{
		Go(2);
		Engine.Run(0.3f);
		Go(0);
		Engine.Run(0.5f);
		Assert.Equal(falls, s.transform.position.y < 2);
	}

	[Fact]
	public void SpikeFallsOnTheNthPassCountedAfreshOnRestart()
	{
		Spike s = null;
		Level(() =>
		{
			s = MakeSpike(3, Pt(2, 0));
			// With TriggerAtCount 2 the first pass leaves the spike in place and the second drops
			// it. A restart puts it back at y 3 at once and starts the count again.
			s.TriggerAtCount = 2;
		});
		Pass(s, false);
		Pass(s, true);
		GameManager.Instance.SoftRestart();
		Assert.Equal(3f, s.transform.position.y);
		Pass(s, false);
		Pass(s, true);
	}

	static ChasingStone left;

	static ChasingStone Stone(string level)
	{
		ChasingStone s = null;
		Level(() =>
		{
			// A second stone at x 30, set to roll left, mirrors the first, so the test can compare
			// their velocities.
			left = Make("Left", null, V(30, 0), typeof(Rigidbody2D), typeof(CircleCollider2D), typeof(ChasingStone)).GetComponent<ChasingStone>();
			Engine.Set(left, "isMovingRight", false);
			s = Make("Stone", null, V(-8, 0), typeof(Rigidbody2D), typeof(CircleCollider2D), typeof(AudioSource), typeof(ChasingStone)).GetComponent<ChasingStone>();
			s.GetComponent<AudioSource>().clip = Sound("stone-roll");
			s.shake = cam.GetComponent<CameraShake>();
			Put<BoxCollider2D>("platform", -3, 0, false);
		}, level);
		Engine.Run(1);
		return s;
	}

	[Fact]
	public void ChasingStoneRollsStopsAtThePlatformAndGoesBackOnRestart()
	{
		ChasingStone s = Stone("W4Level3");
		Assert.Equal(-s.GetComponent<Rigidbody2D>().velocity.x, left.GetComponent<Rigidbody2D>().velocity.x, 3);
		Until(() => Heard("stone-big-hit") > 0);
		Engine.Step();
		Assert.NotEqual(-10f, cam.transform.position.z);
		float x = s.transform.position.x;
		// With the platform gone the stopped stone must stay where it hit. A restart then sends it
		// back to (-8, 0), and no roll sound is ever heard in W4Level3.
		Object.Destroy(GameObject.Find("platform"));
		Engine.Run(1);
		Assert.Equal(x, s.transform.position.x);
		GameManager.Instance.SoftRestart();
		Assert.Equal(V(-8, 0), s.transform.position);
		Assert.Equal(0, Heard("stone-roll"));
	}

	[Fact]
	public void ChasingStoneStaysInPlaceOnRestartInW4Level4()
	{
		ChasingStone s = Stone("W4Level4");
		// In W4Level4 the restart leaves the stone where it is, kinematic with its collider off,
		// and the roll sound has been heard once.
		Vector3 at = s.transform.position;
		GameManager.Instance.SoftRestart();
		Engine.Run(1);
		Assert.Equal(at, s.transform.position);
		Assert.True(s.GetComponent<Rigidbody2D>().isKinematic);
		Assert.False(s.GetComponent<Collider2D>().enabled);
		Assert.Equal(1, Heard("stone-roll"));
	}

	[Fact]
	public void RavenTurnsSometimesAndFliesOffAtMikasTouch()
	{
		Raven r = null;
		Level(() =>
		{
			r = Put<Raven>("Raven", 3, 0, true, typeof(Animator));
			r.animator = r.GetComponent<Animator>();
			// The raven flies in direction (1, 1) and has a one-second lifetime. After Mika's
			// touch it must rise past y 1 and be gone within 0.5 + 1.5 = 2 seconds.
			r.animIdle = Clip("Idle", 0.1f);
			r.legs = Make("legs", r.transform);
			r.dir = Vector2.one;
			r.lifetime = 1;
		});
		bool turned = false;
		for (int i = 0; i < 90; i++)
		{
			Engine.Step();
			turned |= r.transform.localScale.x < 0;
		}
		Assert.True(turned);
		Go(3);
		Engine.Run(0.5f);
		Assert.Equal(1, Heard("crow"));
		Assert.True(r.animator.GetBool("Fly"));
		Assert.True(r.transform.position.y > 1);
		Engine.Run(1.5f);
		Assert.False(r);
	}

	[Fact]
	public void LavaRisesAfterADelayKillsMikaAndStartsOver()
	{
		Lava lava = null;
		Level(() =>
		{
			lava = Put<Lava>("Lava", 0, -3, true);
			lava.GetComponent<BoxCollider2D>().size = new Vector2(100, 1);
			// The lava starts at y -3 with a 100-wide trigger and a two-second duration. It must
			// still be at -3 at 0.4 seconds and be rising by 0.9.
			lava.duration = 2;
		});
		Engine.Run(0.4f);
		Assert.Equal(-3f, lava.transform.position.y);
		Engine.Run(0.5f);
		Assert.True(lava.transform.position.y > -3);
		Until(() => mika.IsDead);
		// On the very step Until sees Mika dead, the death drums have played once and the lava is
		// back at y -3.
		Assert.Equal((true, 1), (mika.IsDead, Heard("mika-death-drums")));
		Assert.Equal(-3f, lava.transform.position.y);
	}

	[Fact]
	public void LavaPieceLeapsFallsWithASplashRepeatsOrGoesAndRestartPutsItBack()
	{
		LavaPiece p = null, once = null, gone = null;
		Level(() =>
		{
			p = Piece(Make("LavaPiece", null, V(3, -2)));
			(once = Piece(Make("LavaPiece", null, V(5, -2)))).autoDestroy = true;
			(gone = Piece(Make("LavaPiece", null, V(7, -2)))).destroyOnRestart = true;
		});
		Engine.Run(0.4f);
		Assert.Equal(0f, p.transform.localPosition.y);
		// With half-second phases the piece is still at 0 at 0.4 seconds and near its 3-unit top
		// at 1.7, with no splash. At 3.2 it is down near 0 with the splash showing, and by 4.7 it
		// is leaping again while the one-shot piece is gone.
		Engine.Run(1.3f);
		Assert.InRange(p.transform.localPosition.y, 2.8f, 3f);
		Assert.False(p.splash.gameObject.activeSelf);
		Engine.Run(1.5f);
		Assert.InRange(p.transform.localPosition.y, 0f, 0.1f);
		Assert.True(p.splash.gameObject.activeSelf);
		Assert.True(once);
		Engine.Run(1.5f);
		Assert.True(p.transform.localPosition.y > 1);
		Assert.False(once);
		GameManager.Instance.SoftRestart();
		// A restart and one step put the piece down with its splash off and destroy the third
		// piece. The piece then waits 0.3 seconds at 0 and is above 1 a second later.
		Engine.Step();
		Assert.Equal(0f, p.transform.localPosition.y);
		Assert.False(p.splash.gameObject.activeSelf);
		Assert.False(gone);
		Engine.Run(0.3f);
		Assert.Equal(0f, p.transform.localPosition.y);
		Engine.Run(1);
		Assert.True(p.transform.localPosition.y > 1);
	}

	static Otaktay Boss(float timeSpawn)
	{
		Otaktay o = null;
		Level(() =>
		{
			o = BuildOtaktay(V(5, 0.5f), false);
			o.lavaPiecePrefab = Piece(Engine.Prefab("LavaPiece")).gameObject;
			o.timeSpawn = timeSpawn;
			o.timeIdle = 0.5f;
		});
		return o;
	}

	static ProgressBar Bar => GameManager.Instance.gameCanv.bossHP;

	[Fact]
	public void OtaktayThrowsLavaAndTheBoomerangLowersHisHP()
	{
		Otaktay o = Boss(0.3f);
		Engine.Run(0.7f);
		LavaPiece[] pieces = Object.FindObjectsOfType<LavaPiece>();
		Assert.Equal(3, pieces.Length);
		Assert.Equal(V(0, -1.15f), pieces[2].gameObject.transform.position);
		Bar.fill.offsetMin = new Vector2(0, 4);
		Hit(o.transform.position);
		Engine.Run(0.1f);
		// One weapon hit takes the boss from 100 to 90 HP and sets the boss bar's fill offsetMax
		// to (-40, 0).
		Assert.Equal(90, o.HP);
		Assert.Equal(new Vector2(-40, 0), Bar.fill.offsetMax);
	}

	[Fact]
	public void OtaktayIsUnhurtWhileShieldedAndDiesAtZeroHP()
	{
		Otaktay o = Boss(0.5f);
		o.HP = 10;
		Engine.Run(2);
		// At 10 HP he is shielded after two seconds, and a hit leaves his HP at 10. The next hit,
		// 2.5 seconds later, kills him, ends the game and turns the camera to follow animMongwau,
		// zoomed in below size 2.66.
		Assert.False(o.IsKillable);
		Hit(o.transform.position);
		Engine.Run(2.5f);
		Assert.Equal(10, o.HP);
		Hit(o.transform.position);
		Engine.Run(2);
		Assert.True(GameManager.Instance.IsGameover);
		Assert.True(o.animMongwau.GetBool("flight"));
		Assert.Equal(1, Heard("otaktay-death"));
		Assert.Equal(o.animMongwau.transform, cam.GetComponent<CameraFollow>().target);
		Assert.InRange(cam.transform.position.y, 1.8f, 1.87f);
		Assert.True(cam.orthographicSize < 2.66f);
	}

	[Fact]
	public void LevelRestartRefillsOtaktayAndDropsHisShield()
	{
		Otaktay o = Boss(0.1f);
		Engine.Run(0.2f);
		Hit(o.transform.position);
		Engine.Run(0.3f);
		// A hit at 0.2 seconds leaves 90 HP with the shield up. The restart must refill him to
		// 100, put the bar's offsetMax x back at 0, drop the shield and stop batShield.
		Assert.Equal(90, o.HP);
		Assert.False(o.IsKillable);
		GameManager.Instance.SoftRestart();
		Assert.Equal(100, o.HP);
		Assert.Equal(0f, Bar.fill.offsetMax.x);
		Assert.True(o.IsKillable);
		Assert.False(o.batShield.isPlaying);
	}
}
