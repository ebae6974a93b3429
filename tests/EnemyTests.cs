/*
 * Exercises each enemy type by building a stage, stepping the engine and asserting positions,
 * velocities, animation clips, sounds and destruction. Enemy and Cells create the subject inside
 * Play.Stage, Engine.Step, Engine.Run and Until advance time, and Play.Touch and Play.Shoot are
 * how a test reaches an enemy. Contact lowers Play.Health, and shots lower the enemy's HP. Sounds
 * are read from the shared SoundManager.effects list. Fired projectiles are found by their clone
 * name, and Shot renames each one it returns so the next lookup sees only new shots. Most tests
 * end by requiring Engine.Errors to be empty, so any error logged during the run fails them.
 */
using System;
using SmoothMoves;
using UnityEngine;
using Xunit;

public class EnemyTests
{
	// An enemy of the stage at (x, y); setup runs after the inspector's blanks are filled, before Awake.
	static T Enemy<T>(float x, Action<T> setup = null, float y = 0) where T : MonoBehaviour
	{
		T e = null;
		Play.Stage("S", () =>
		{
			// T is generic, so animationPrefab is looked up by reflection; for a type without that
			// field GetField returns null and the ?. skips the assignment.
			e = Play.Object<T>("Enemy", new Vector3(x, y, 0), b => typeof(T).GetField("animationPrefab")?.SetValue(b, Play.Rig()));
			setup?.Invoke(e);
		});
		return e;
	}

	// The first cell at x 3 inside its area; GameManager's pooled prefab is the same cell.
	static T Cells<T>() where T : MonoBehaviour
	{
		T first = null;
		Play.Stage("S", () =>
		{
			// The pooled prefab gets a zero-gravity body and a trigger collider, then Cell gives
			// it the same fields as the placed cell, so clones start with the first cell's
			// settings.
			GameObject prefab = Engine.MakePrefab("Cell");
			prefab.AddComponent<Rigidbody2D>().gravityScale = 0;
			prefab.AddComponent<CircleCollider2D>().isTrigger = true;
			Scenes.Fill(Cell(prefab.AddComponent<T>()));
			var manager = new GameObject("Game Manager").AddComponent<GameManager>();
			// Both pool slots point at this one prefab, so clones of either cell type are named
			// Cell(Clone), which is how the tests find them.
			manager.prefabEnemyCancerCell = manager.prefabEnemyCellVirus = prefab;
			first = Play.Object<T>("Enemy", new Vector3(3, 0, 0), c => Cell(c));
			// The parent is attached after creation; tests later reenable this Area and check that
			// clones are placed under it.
			first.transform.parent = new GameObject("Area").transform;
		});
		return first;
	}

	static T Cell<T>(T c)
	{
		// dynamic lets one body set fields on either cell type; a missing field throws at run time
		// rather than failing to compile. HP 1 makes any single shot lethal.
		dynamic d = c;
		d.HP = 1; d.speed = 1f; d.minX = -9f; d.maxX = 9f; d.dieAnimationTime = 0.5f; d.maxClones = 2; d.animationPrefab = Play.Rig();
		return c;
	}

	/// <summary>
	/// Turning the object off and on again raises OnDisable and OnEnable, which is how tests start
	/// behaviour that begins on enable.
	/// </summary>
	static void Reenable(Component c) { c.gameObject.SetActive(false); c.gameObject.SetActive(true); }
	static float Vx(Component c) { return c.GetComponent<Rigidbody2D>().velocity.x; }
	/// <summary>
	/// Searches the whole list, so a sound played earlier in the test still counts; absence is
	/// checked before the sound could have happened.
	/// </summary>
	static bool Sounded(string name) { return SoundManager.effects.Exists(s => s.name == name); }
	static GameObject Find(string name) { return GameObject.Find(name); }

	// The next fired shot still unseen (seen ones are renamed).
	static Rigidbody2D Shot()
	{
		// Throws if no unseen projectile exists. Renaming to Shot hides this one from later calls,
		// so repeated calls walk through a volley.
		GameObject shot = Find("Projectile(Clone)");
		shot.name = "Shot";
		return shot.GetComponent<Rigidbody2D>();
	}

	static void Until(Func<bool> done)
	{
		// Checks done before each step, so a condition that already holds costs no steps; after
		// 1000 steps the assertion fails instead of hanging the run.
		for (int i = 0; !done(); i++) { Assert.True(i < 1000); Engine.Step(); }
	}

	[Fact]
	public void BasicPatrolsHurtsOnContactFlashesOnHitsAndDies()
	{
		// HP 2 makes the first shot a flash and the second a kill; the patrol limits 2 and 4
		// bracket the start at 3.
		var e = Enemy<EnemyBasic>(3, b => { b.HP = 2; b.speed = 1; b.minX = 2; b.maxX = 4; b.dieAnimationTime = 0.5f; });
		// lo and hi start outside any reachable x, so the first sample replaces both.
		float lo = 9, hi = -9;
		for (int i = 0; i < 250; i++)
		{
			Engine.Step();
			lo = Mathf.Min(lo, e.transform.position.x);
			hi = Mathf.Max(hi, e.transform.position.x);
		}
		// The enemy may overshoot a limit by up to 0.05 before turning, but it never turns short
		// of the limit.
		Assert.InRange(lo, 1.95f, 2);
		Assert.InRange(hi, 4, 4.05f);

		Play.Touch(e);
		// Full health is 6 elsewhere, so contact costs one point.
		Assert.Equal(5f, Play.Health);
		Engine.Step();
		Assert.Equal(1, Vx(e));
		Assert.Equal(-1, e.transform.localScale.x);

		Play.Shoot(e);
		Assert.True(Sounded("hit-1"));
		Engine.Run(0.1f);
		// Within 0.1 s of a non-lethal hit the rig's mesh colour is no longer white.
		Assert.NotEqual(Color.white, e.GetComponentInChildren<BoneAnimation>().mMeshColor);
		Play.Shoot(e);
		Assert.True(Sounded("monster-death-1"));
		// With dieAnimationTime 0.5 the object still exists 0.4 s after the killing shot and is
		// gone by 0.6 s; Unity's == reports destroyed objects as null.
		Engine.Run(0.4f);
		Assert.True(e != null);
		Engine.Run(0.2f);
		Assert.True(e == null);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void BasicTurnsOnceBeyondALimitAndEachHitRestartsTheStun()
	{
		var e = Enemy<EnemyBasic>(6, b => { b.HP = 5; b.speed = 1; b.minX = -9; b.maxX = 4; });
		// Placed at 6, past maxX 4, it already stands near 4.5 and walks left when Enemy returns,
		// so it turned once rather than flipping back and forth.
		Assert.InRange(e.transform.position.x, 4.4f, 4.6f);
		Assert.Equal(-1, Vx(e));

		Play.Touch(e);
		Engine.Step();
		Assert.Equal(1, Vx(e));
		Play.Shoot(e);
		// Second shot 0.2 s after the first: at 0.4 s it still moves right, and by 0.52 s it moves
		// left again, so the stun runs 0.2 to 0.32 s from the latest hit.
		Engine.Run(0.2f);
		Play.Shoot(e);
		Engine.Run(0.2f);
		Assert.Equal(1, Vx(e));
		Engine.Run(0.12f);
		Assert.Equal(-1, Vx(e));
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void FloatingFallsFreeToRotateOnDeath()
	{
		var e = Enemy<EnemyBasicFloating>(3, b =>
		{
			b.HP = 1; b.speed = 1; b.minX = -9; b.maxX = 9; b.startGravity = 0; b.garvityAfterDeath = 2; b.dieAnimationTime = 1;
			// fixedAngle starts true so the test can see death release it.
			b.rigidbody2D.fixedAngle = true;
		});
		Assert.Equal(1, Vx(e));
		Assert.Equal(0, e.transform.position.y);
		// HP 1, so this shot kills: gravity becomes garvityAfterDeath 2, rotation is freed and the
		// floor collider turns off, and within 0.5 s it falls below y -2.
		Play.Shoot(e);
		Assert.Equal(2, e.rigidbody2D.gravityScale);
		Assert.False(e.rigidbody2D.fixedAngle);
		Assert.False(e.floorCollider.enabled);
		Engine.Run(0.5f);
		Assert.True(e.transform.position.y < -2);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void ShooterHaltsFacingThePlayerFiresThenPatrolsAndExplodesAfterDeath()
	{
		var e = Enemy<EnemyBasicShooter>(3, b =>
		{
			b.HP = 1; b.speed = 1; b.minX = -9; b.maxX = 9; b.dieAnimationTime = 1; b.walkAnimation = "Walk";
			// From x 3 the shot leaves as (-5, 2), shootPower with x negated; the helmet at x -3
			// fires its shootPower unchanged.
			b.shootPower = new Vector2(5, 2); b.projectile = Scenes.Projectile().transform;
		});
		Assert.Equal(1, Vx(e));
		// Sent by name, so the handler is reached whatever its access.
		e.SendMessage("StartShoot");
		Engine.Step();
		Assert.Equal(1, e.transform.localScale.x);
		Assert.Equal(0, Vx(e));
		// The first shot comes between 1.36 and 1.46 s after the halt.
		Engine.Run(1.36f);
		Assert.Null(Find("Projectile(Clone)"));
		Engine.Run(0.1f);
		Assert.Equal(new Vector2(-5, 2), Shot().velocity);
		// Waits for a second shot and renames it, so the later check for no projectile only sees
		// shots fired after StopShoot.
		Until(() => Find("Projectile(Clone)") != null);
		Shot();
		e.SendMessage("StopShoot");
		Engine.Step();
		Assert.Equal(-1, Vx(e));
		// Six seconds with no new projectile shows that firing has ended.
		Engine.Run(6);
		Assert.Null(Find("Projectile(Clone)"));

		Play.Shoot(e);
		// The death sound comes between 0.5 and 0.56 s after the lethal shot, and the explosion is
		// playing then.
		Engine.Run(0.5f);
		Assert.False(Sounded("monster-death-1"));
		Engine.Run(0.06f);
		Assert.True(Sounded("monster-death-1"));
		Assert.True(e.particleExplosion.isPlaying);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void Shooter3FiresVolleysOfThreeUntilStopped()
	{
		var e = Enemy<EnemyBasicShooter3>(3, b =>
		{
			b.projectile = Scenes.Projectile().transform;
			b.shootPowers = new[] { new Vector2(1, 1), new Vector2(2, 2), new Vector2(3, 3) };
			// shotPositions must already be an array of at least three slots; each slot gets its
			// own child transform.
			for (int i = 0; i < 3; i++) b.shotPositions[i] = Scenes.Add<Transform>("Shot Position", b.transform);
		});
		e.SendMessage("StartShoot");
		for (int volley = 0; volley < 2; volley++)
		{
			Until(() => Find("Projectile(Clone)") != null);
			// 0.25 s after the first shot of a volley all three exist, with velocities
			// shootPowers[i] negated in x, and nothing is left over.
			Engine.Run(0.25f);
			for (int i = 1; i <= 3; i++) Assert.Equal(new Vector2(-i, i), Shot().velocity);
			Assert.Null(Find("Projectile(Clone)"));
		}
		e.SendMessage("StopShoot");
		Engine.Run(8);
		Assert.Null(Find("Projectile(Clone)"));
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void HelmetReenabledShootsHidesAndReappearsOverAndOver()
	{
		var e = Enemy<EnemyBasicShooterHelmet>(-3, b => { b.HP = 1; b.shootPower = new Vector2(4, 1); b.projectile = Scenes.Projectile().transform; });
		Reenable(e);
		// After reenabling, the first shot comes between 2.3 and 2.5 s and is fired unflipped.
		Engine.Run(2.3f);
		Assert.Null(Find("Projectile(Clone)"));
		Engine.Run(0.2f);
		Assert.Equal(new Vector2(4, 1), Shot().velocity);
		Engine.Run(1.6f);
		// A shot 1.6 s after firing only plays hit-hard-1 and does not kill despite HP 1; once
		// another projectile appears, a shot kills.
		Play.Shoot(e);
		Assert.True(Sounded("hit-hard-1"));
		Assert.False(Sounded("monster-death-1"));
		Until(() => Find("Projectile(Clone)") != null);
		Play.Shoot(e);
		Assert.True(Sounded("monster-death-1"));
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void HelmetSwitchedOffWhileHiddenTakesHitsWhenBackOn()
	{
		var e = Enemy<EnemyBasicShooterHelmet>(-3, b => { b.HP = 1; b.projectile = Scenes.Projectile().transform; });
		Reenable(e);
		Engine.Run(4.5f);
		// Off and on again after 4.5 s, the helmet dies to the very next shot.
		Reenable(e);
		Play.Shoot(e);
		Assert.True(Sounded("monster-death-1"));
	}

	[Fact]
	public void HelmetHitFromTheFrontRicochetsAndTurnsItSoTheNextIsFromBehind()
	{
		var e = Enemy<EnemyBasicShooterHelmet>(3, b => { b.HP = 1; b.projectile = Scenes.Projectile().transform; });
		Play.Shoot(e);
		// A front hit throws the player at (6, 4) and flips the helmet to scale x -1 without
		// killing it.
		Assert.Equal(new Vector2(6, 4), Play.Player.GetComponent<Rigidbody2D>().velocity);
		Assert.Equal(-1, e.transform.localScale.x);
		Assert.False(Sounded("monster-death-1"));
		Play.Shoot(e);
		Assert.True(Sounded("monster-death-1"));
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void CancerCellClonesFromThePoolAndClonesGrowWakeAndMove()
	{
		var first = Cells<EnemyCancerCell>();
		Transform area = first.transform.parent;
		Reenable(area);
		// The first clone appears between 5.9 and 6.1 s after the area is enabled, under the same
		// Area, and starts short, with scale y between 0.8 and 0.99.
		Engine.Run(5.9f);
		Assert.Null(Find("Cell(Clone)"));
		Engine.Run(0.2f);
		var clone = Find("Cell(Clone)").GetComponent<EnemyCancerCell>();
		Assert.Same(area, clone.transform.parent);
		Assert.InRange(clone.transform.localScale.y, 0.8f, 0.99f);
		// It reaches full size within 0.8 s while still at rest without gravity; 2.5 s later it
		// has gravity 1 and walks at speed 1 in either direction.
		Engine.Run(0.8f);
		Assert.Equal(1, clone.transform.localScale.y, 3);
		Assert.Equal(0, clone.rigidbody2D.gravityScale);
		Assert.Equal(0, Vx(clone));
		Engine.Run(2.5f);
		Assert.Equal(1, clone.rigidbody2D.gravityScale);
		Assert.Equal(1, Mathf.Abs(Vx(clone)));

		Play.Shoot(clone);
		Engine.Run(0.6f);
		// A killed clone is deactivated, not destroyed, so the reference stays non-null.
		Assert.True(clone != null && !clone.gameObject.activeSelf);
		Assert.True(Sounded("monster-death-1"));
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void CellKilledCloneFreesItsSlotAndIsRecycledButTheParentNeverIs()
	{
		var first = Cells<EnemyCancerCell>();
		Reenable(first.transform.parent);
		Engine.Run(6.1f);
		GameObject clone = Find("Cell(Clone)");
		// Renaming keeps this clone out of the next Find, which shows that no other clone appears
		// during the next 15 s while it lives.
		clone.name = "Clone";
		Engine.Run(15);
		Assert.Null(Find("Cell(Clone)"));
		Play.Shoot(clone.transform);
		Engine.Run(0.6f);
		Assert.True(clone != null && !clone.activeSelf);
		// Once the renamed clone is deactivated, another clone appears.
		Until(() => Find("Cell(Clone)") != null);

		// The placed cell survives a lethal shot and is still active a second later.
		Play.Shoot(first);
		Engine.Run(1);
		Assert.True(first != null && first.gameObject.activeSelf);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void VirusShowsItsAuraAfter4sClonesAndKillRecyclesAClone()
	{
		var first = Cells<EnemyCellVirus>();
		Transform collider = first.transform.Find("Rig(Clone)/Root/Body/Aura/Collider");
		Transform aura = collider.parent.Find("Sprite Aura");
		Reenable(first.transform.parent);
		Engine.Run(3.9f);
		// Before 4 s the aura collider sits at y 9999.
		Assert.Equal(9999, collider.position.y);
		Engine.Run(1.2f);
		// By 5.1 s the collider is at y 0, and the aura sprite has scale (0.8, 0.5) and alpha 0.9.
		Assert.Equal(0, collider.position.y, 3);
		Assert.Equal(0.8f, aura.localScale.x, 3);
		Assert.Equal(0.5f, aura.localScale.y, 3);
		Assert.Equal(0.9f, aura.GetComponent<SpriteRenderer>().color.a, 3);
		Engine.Run(1);
		var clone = Find("Cell(Clone)").GetComponent<EnemyCellVirus>();
		Engine.Run(0.1f);
		// Kill starts the crystal particles at once, and the clone is deactivated within 0.6 s.
		clone.Kill();
		Assert.True(clone.transform.Find("Rig(Clone)/Root/Body/Cristal Particle").GetComponent<ParticleSystem>().isPlaying);
		Engine.Run(0.6f);
		Assert.True(clone != null && !clone.gameObject.activeSelf);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void VirusKillParksTheAuraAgainAndLeavesTheParentInPlace()
	{
		var first = Cells<EnemyCellVirus>();
		Transform collider = first.transform.Find("Rig(Clone)/Root/Body/Aura/Collider");
		Reenable(first.transform.parent);
		// 5.2 s is after the aura shows but before the first clone at about 6 s.
		Engine.Run(5.2f);
		first.Kill();
		Assert.Equal(9999, collider.position.y);
		Assert.Equal(Vector3.zero, collider.parent.Find("Sprite Aura").localScale);
		Assert.True(Sounded("monster-death-1"));
		Engine.Run(3);
		// The parent stays active, and no clone appears in the 3 s after its kill.
		Assert.True(first != null && first.gameObject.activeSelf);
		Assert.Null(Find("Cell(Clone)"));
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void CeilWalksUpsideDownFallsLandsAndWalksOn()
	{
		// Scale y -1 at height 4 puts it upside down on the ceiling.
		var e = Enemy<EnemyCeil>(3, b => { b.HP = 3; b.speed = 1; b.minX = -9; b.maxX = 9; b.transform.localScale = new Vector3(1, -1, 1); }, 4);
		Assert.Equal(1, Vx(e));
		Assert.Equal(4, e.transform.position.y);
		BoneAnimation bones = e.GetComponentInChildren<BoneAnimation>();
		e.SendMessage("Fall");
		// Fall sets gravity to 30 and rights the scale; within 0.2 s it has dropped more than one
		// unit.
		Assert.Equal(30, e.rigidbody2D.gravityScale);
		Assert.Equal(1, e.transform.localScale.y);
		Engine.Run(0.2f);
		Assert.True(e.transform.position.y < 3);
		Play.Shoot(e);
		Assert.Equal("Fall", bones.playingClip);

		// The collision is delivered directly with a layer-15 object as the other side.
		e.SendMessage("OnCollisionEnter2D", new Collision2D(new GameObject("Floor") { layer = 15 }));
		Assert.Equal(1, e.rigidbody2D.gravityScale);
		Assert.Equal("Hit-Ground", bones.playingClip);
		// 0.32 s after landing it walks at speed 1, and a shot now plays Hit instead of leaving
		// Fall.
		Engine.Run(0.32f);
		Assert.Equal(1, Vx(e));
		Play.Shoot(e);
		Assert.Equal("Hit", bones.playingClip);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void CysticerciChasesInViewHaltsAtALimitAndPatrolsAgainOutOfView()
	{
		var e = Enemy<EnemyCysticerci>(3, b => { b.HP = 2; b.speed = 1; b.speedChase = 3; b.minX = -9; b.maxX = 6; });
		e.SendMessage("EnterFieldOfView");
		// The angry clip starts at once, but chase speed 3 only starts between 0.46 and 0.56 s.
		Assert.Equal("Walk-Angry", e.GetComponentInChildren<BoneAnimation>().playingClip);
		Engine.Run(0.46f);
		Assert.Equal(1, Vx(e));
		Engine.Run(0.1f);
		Assert.Equal(3, Vx(e));
		Engine.Run(1);
		// Chasing at 3 from x 3 reaches maxX 6 within the second, and it holds still there.
		Assert.Equal(0, Vx(e));
		float x = e.transform.position.x;
		Engine.Run(0.5f);
		Assert.Equal(x, e.transform.position.x);
		e.SendMessage("ExitFieldOfView");
		// Out of view it stays halted for 0.9 s and walks left at patrol speed by 1.1 s.
		Engine.Run(0.9f);
		Assert.Equal(0, Vx(e));
		Engine.Run(0.2f);
		Assert.Equal(-1, Vx(e));
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void CysticerciOutOfViewInTheWindUpNeverChasesAndMidChaseStopsAtOnce()
	{
		var e = Enemy<EnemyCysticerci>(3, b => { b.HP = 2; b.speed = 1; b.speedChase = 3; b.minX = -9; b.maxX = 50; });
		e.SendMessage("EnterFieldOfView");
		// Leaving view at 0.3 s, inside the wind-up, means the chase never starts.
		Engine.Run(0.3f);
		e.SendMessage("ExitFieldOfView");
		Engine.Run(1);
		Assert.Equal(1, Vx(e));
		e.SendMessage("EnterFieldOfView");
		Engine.Run(0.6f);
		Assert.Equal(3, Vx(e));
		e.SendMessage("ExitFieldOfView");
		// Leaving view mid-chase drops it to patrol speed by the next step.
		Engine.Step();
		Assert.Equal(1, Vx(e));
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void CystitisHopsOnAndInViewHopsFartherAndFaster()
	{
		var e = Enemy<EnemyCystitis>(3, b => { b.HP = 2; b.minX = -20; b.maxX = 20; });
		Reenable(e);
		Engine.Run(1);
		// From x 3: 4 at 1 s and 5 at 2 s, then 7 two seconds after entering view and 9.8 after a
		// further 0.8 s.
		Assert.Equal(4, e.transform.position.x, 1);
		Engine.Run(1);
		Assert.Equal(5, e.transform.position.x, 1);
		e.SendMessage("EnterFieldOfView");
		Engine.Run(2);
		Assert.Equal(7, e.transform.position.x, 1);
		Engine.Run(0.8f);
		Assert.Equal(9.8f, e.transform.position.x, 1);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void CystitisTurnsWhenTheNextHopWouldPassALimit()
	{
		var e = Enemy<EnemyCystitis>(3, b => { b.HP = 2; b.minX = -20; b.maxX = 6.5f; });
		Reenable(e);
		// After 4 s it is back at its start of 3 and faces left, so it turned before any hop
		// passed 6.5.
		Engine.Run(4);
		Assert.Equal(3, e.transform.position.x, 1);
		Assert.Equal(-1, e.transform.localScale.x);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void EyeBlockFlashesOnEachHitAndShrinksAwayAtZeroHp()
	{
		var e = Enemy<EnemyEyeBlock>(3, b => b.HP = 2);
		Play.Shoot(e);
		// The flash lasts between 0.1 and 0.24 s.
		Engine.Run(0.1f);
		Assert.NotEqual(Color.white, e.sprite.color);
		Engine.Run(0.14f);
		Assert.Equal(Color.white, e.sprite.color);
		Assert.False(Sounded("monster-death-1"));
		Play.Shoot(e);
		Assert.True(Sounded("monster-death-1"));
		// At zero HP the collider turns off at once; the sprite has shrunk to zero by 0.54 s, and
		// the object is destroyed by 0.64 s.
		Assert.False(e.collider2D.enabled);
		Engine.Run(0.54f);
		Assert.Equal(Vector3.zero, e.transformSprite.localScale);
		Assert.True(e != null);
		Engine.Run(0.1f);
		Assert.True(e == null);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void FatMinionHopsAfterADelayAndAShotOnItsDamageColliderStopsTheHop()
	{
		var e = Enemy<EnemyFatMinion>(3, b => { b.HP = 2; b.minX = -20; b.maxX = 20; b.dieAnimationTime = 0.5f; });
		Transform damageCollider = e.transform.Find("Rig(Clone)/Root/Body/Damage Collider");
		Reenable(e);
		// The hop starts after 0.38 s; by 0.68 s it has moved between 0.1 and 0.9.
		Engine.Run(0.38f);
		Assert.Equal(3, e.transform.position.x);
		Engine.Run(0.3f);
		float x = e.transform.position.x;
		Assert.InRange(x, 3.1f, 3.9f);
		// A shot on the child damage collider counts as a hit and freezes x for the next 0.5 s.
		Play.Shoot(damageCollider);
		Assert.True(Sounded("hit-1"));
		Engine.Run(0.5f);
		Assert.Equal(x, e.transform.position.x);
		Play.Shoot(damageCollider);
		Assert.True(Sounded("monster-death-1"));
		// Touching it after its death leaves health at the full 6.
		Play.Touch(e);
		Assert.Equal(6, Play.Health);
		Engine.Run(0.6f);
		Assert.True(e == null);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void ColliderWithTriggerPassesShotsAndContactsToItsEnemy()
	{
		CustomEnemyColliderWithTrigger head = null;
		var e = Enemy<EnemyBasic>(3, b =>
		{
			b.HP = 1; b.dieAnimationTime = 1;
			// The child collider's enemy field points back at the body, so contact and shots on
			// the head reach the enemy.
			head = Scenes.Add<CustomEnemyColliderWithTrigger>("Head", b.transform);
			head.enemy = b.transform;
		});
		Play.Touch(head);
		Assert.Equal(5f, Play.Health);
		Play.Shoot(head);
		Assert.True(Sounded("monster-death-1"));
		Engine.Run(1.1f);
		Assert.True(e == null);
		Assert.Empty(Engine.Errors);
	}
}
