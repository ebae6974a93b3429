/*
 * xUnit checks of the boss fights, run on the simulated clock of Engine. Each test builds a stage
 * through Play.Stage or the Boss helper and sends ActivateBoss. It then moves time forward with
 * Engine.Run and Engine.Step and, at chosen times, asserts on positions, velocities, health, the
 * boss bar, sounds and the saved stage. Hits go through Play.Shoot and contacts through
 * Play.Touch, and Defeat lands a given number of hits and checks each one's even share of the bar.
 * The helpers at the end fill each boss's fields before activation, and several tests finish with
 * an empty Engine.Errors, which Debug.LogError feeds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class BossTests
{
	[Fact]
	public void EyeFiresAimedPooledShotsThenDiesToHits()
	{
		Play.Stage("Eye", Scenes.BuildEye);
		BossEye eye = GameObject.Find("Boss Eye").GetComponent<BossEye>();
		eye.SendMessage("ActivateBoss");
		// ActivateBoss must fill the bar and switch the music at once, since no time has passed
		// yet.
		Assert.Equal(1f, Play.BossBar);
		Assert.Equal("musicBoss1", SoundManager.music.name);

		// The first shot is bracketed between 2.6 s and 2.8 s after activation: none exists at 2.6
		// s and one exists after the extra 0.2 s.
		Engine.Run(2.6f);
		Assert.Null(GameObject.Find("Projectile(Clone)"));
		Engine.Run(0.2f);
		Rigidbody2D shot = GameObject.Find("Projectile(Clone)").GetComponent<Rigidbody2D>();
		// The expected velocity is the unit vector from the shot point to the player times
		// shotSpeed, compared exactly by Vector2.Equals.
		Vector2 toPlayer = (Play.Player.transform.position - eye.shotPosition.position).normalized;
		Assert.Equal(toPlayer * eye.shotSpeed, shot.velocity);
		Assert.True(eye.emissionLaser.isPlaying);

		// eye.HP is read again on every pass, so the loop count holds only while hits leave HP
		// unchanged; the fifths in the bar check fit an HP of 5, e.g. the second hit must leave 1
		// - 2/5 = 0.6 to three decimals.
		for (int hit = 1; hit <= eye.HP; hit++)
		{
			Play.Shoot(eye);
			Assert.Equal(1f - hit / 5f, Play.BossBar, 3);
		}
		Assert.Contains(SoundManager.effects, e => e.name == "boss-death-eye");
		Assert.Equal(2, SaveManager.Instance.currentStage);
		// 1.1 s after the killing hit the eye must be destroyed, and eye == null uses
		// UnityEngine.Object's ==, which is true for a destroyed object.
		Engine.Run(1.1f);
		Assert.True(eye == null);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void EyeFiresAgain2To36SecondsAfterEachShot()
	{
		Play.Stage("Eye", Scenes.BuildEye);
		GameObject.Find("Boss Eye").SendMessage("ActivateBoss");
		// Only one shot exists at 6.4 s, and a second has appeared by 8.04 s, which brackets the
		// time of the next shot.
		Engine.Run(6.4f);
		Assert.Single(All("Projectile(Clone)"));
		Engine.Run(1.64f);
		Assert.Equal(2, All("Projectile(Clone)").Count);
	}

	[Fact]
	public void EyeKilledDuringItsWindUpFiresNoShot()
	{
		Play.Stage("Eye", Scenes.BuildEye);
		BossEye eye = GameObject.Find("Boss Eye").GetComponent<BossEye>();
		eye.SendMessage("ActivateBoss");
		// All hits land at 2 s, before the 2.6 to 2.8 s window of the first shot, and the run to
		// 2.9 s passes that window with no projectile.
		Engine.Run(2f);
		for (int hit = 0; hit < eye.HP; hit++) Play.Shoot(eye);
		Engine.Run(0.9f);
		Assert.Null(GameObject.Find("Projectile(Clone)"));
	}

	[Fact]
	public void NoseWalksLobsShotsAt45DegreesAndDiesToHits()
	{
		BossNose nose = Nose();
		// One step is enough for the walk to set speed 2 toward negative x.
		Engine.Step();
		Assert.Equal(new Vector2(-2, 0), nose.rigidbody2D.velocity);
		// No lob by 3.74 s, one after the next step.
		Engine.Run(3.74f);
		Assert.Null(GameObject.Find("Projectile(Clone)"));
		Engine.Step();
		Transform shot = GameObject.Find("Projectile(Clone)").transform;
		Vector2 v = shot.rigidbody2D.velocity;
		// A 45-degree lob toward negative x has equal speed on both axes, with the signs reversed.
		Assert.Equal(-v.x, v.y, 3);
		// For range R under gravity 9.81 a 45-degree launch needs speed sqrt(9.81 R). The test
		// takes R as the shot's x, so for example x = 10 gives about 9.90.
		Assert.Equal(Mathf.Sqrt(shot.position.x * 9.81f), v.magnitude, 3);
		// With HP 3 the bar must read 0.667, 0.333 and then 0.
		Defeat(nose, 3, "boss-death-nose");
		Engine.Run(1.1f);
		// == is true for destroyed objects, so this checks that both the boss and its live shot
		// are gone 1.1 s after death.
		Assert.True(nose == null && shot == null);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void NoseDropsItsShotOnAPlayerCloseBeneathIt()
	{
		BossNose nose = Nose();
		Engine.Run(3.76f);
		// The player is put 0.5 to the left of the shot point and 5 below it, a target close
		// enough that the shot gets zero velocity and is left to drop.
		Play.Player.transform.position = nose.shotPosition.position + new Vector3(-0.5f, -5, 0);
		Engine.Step();
		Assert.Equal(Vector2.zero, GameObject.Find("Projectile(Clone)").GetComponent<Rigidbody2D>().velocity);
	}

	[Fact]
	public void NoseHitStopsDrivingItsWalkFor015Seconds()
	{
		BossNose nose = Nose();
		Engine.Step();
		Play.Shoot(nose);
		// The velocity is zeroed by hand, so it stays zero only while the hit keeps the walk from
		// driving it. It is still zero at 0.12 s and walking again by 0.18 s, around the 0.15 s
		// pause.
		nose.rigidbody2D.velocity = Vector2.zero;
		Engine.Run(0.12f);
		Assert.Equal(Vector2.zero, nose.rigidbody2D.velocity);
		Engine.Run(0.06f);
		Assert.Equal(new Vector2(-2, 0), nose.rigidbody2D.velocity);
	}

	[Fact]
	public void HearthJumpsShakesDropsOneShotPerStormPositionAndDeathClearsThem()
	{
		BossHearth hearth = Hearth();
		Vector3 camera = CameraController.Instance.transform.position;
		// Times add up: airborne above 0.8 at 3.56 s, landed at y 0 by 3.72 s with the camera
		// shaken, damage by 3.92 s, and rocks in place by 4.62 s.
		Engine.Run(3.56f);
		Assert.True(hearth.transform.position.y > 0.8f);
		Engine.Run(0.16f);
		Assert.Equal(0, hearth.transform.position.y, 3);
		Assert.NotEqual(camera, CameraController.Instance.transform.position);
		Engine.Run(0.2f);
		Assert.Equal(5, Play.Health);
		Engine.Run(0.7f);
		List<Transform> shots = All("Projectile(Clone)");
		// Each of the three storm positions must have exactly one shot within 1 unit of it in x.
		Assert.All(hearth.stormPositions, p => Assert.Single(shots, s => Mathf.Abs(s.position.x - p.position.x) <= 1));
		Assert.All(shots, s => Assert.True(s.GetComponent<EnemyProjectile2D>().shadow.activeSelf));
		Defeat(hearth, 2, "boss-death-hearth");
		// One step after the killing hit, every rock must already be destroyed and no live
		// projectile found.
		Engine.Step();
		Assert.All(shots, s => Assert.True(s == null));
		Assert.Empty(All("Projectile(Clone)"));
		Engine.Run(1f);
		Assert.True(hearth == null);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void HearthKilledMidVolleyDropsNoMoreRocks()
	{
		BossHearth hearth = Hearth();
		// At 3.6 s the volley has dropped its first rock. Killing the boss there must remove that
		// rock and stop the rest, so none is left 0.9 s later.
		Engine.Run(3.6f);
		Assert.Single(All("Projectile(Clone)"));
		Defeat(hearth, 2, "boss-death-hearth");
		Engine.Run(0.9f);
		Assert.Empty(All("Projectile(Clone)"));
	}

	[Fact]
	public void HearthLandingHurtsOnlyAPlayerOnTheGround02SecondsLater()
	{
		Hearth();
		Engine.Run(3.8f);
		// The player is lifted to y 1 for the 3.8 s landing and takes no damage 0.2 s later. Back
		// on the ground, the next landing's damage falls between 7.86 s and 7.92 s.
		Play.Player.transform.position = new Vector3(0, 1, 0);
		Engine.Run(0.2f);
		Assert.Equal(6, Play.Health);
		Play.Player.transform.position = Vector3.zero;
		Engine.Run(3.86f);
		Assert.Equal(6, Play.Health);
		Engine.Run(0.06f);
		Assert.Equal(5, Play.Health);
	}

	[Fact]
	public void StomachRollsHitsAWallTurnsRollsBackAndDiesToHits()
	{
		BossStomach stomach = Stomach();
		Engine.Run(2.62f);
		// By 2.62 s the stomach rolls toward positive x at its speed of 3.
		Assert.Equal(new Vector2(3, 0), stomach.rigidbody2D.velocity);
		Vector3 camera = CameraController.Instance.transform.position;
		float x = stomach.transform.position.x;
		// A collision is sent by hand with a plain object named Wall as the other side; while
		// rolling it counts as a wall hit.
		stomach.SendMessage("OnCollisionEnter2D", new Collision2D(new GameObject("Wall")));
		Engine.Run(0.3f);
		// In 0.3 s after the wall hit it moves back 1.5 in x, 5 units per second on average, and
		// the camera shakes.
		Assert.Equal(x - 1.5f, stomach.transform.position.x, 3);
		Assert.NotEqual(camera, CameraController.Instance.transform.position);
		// The facing is still 1 at 0.3 s after the hit and flipped to -1 by 0.92 s. The roll back
		// at -3 comes 2.6 s later.
		Assert.Equal(1, stomach.transform.localScale.x);
		Engine.Run(0.62f);
		Assert.Equal(-1, stomach.transform.localScale.x);
		Engine.Run(2.6f);
		Assert.Equal(new Vector2(-3, 0), stomach.rigidbody2D.velocity);
		// A second wall hit right before the killing blows checks that death works from that state
		// too.
		stomach.SendMessage("OnCollisionEnter2D", new Collision2D(new GameObject("Wall")));
		Defeat(stomach, 2, "boss-death-stomach");
		Engine.Run(1.1f);
		Assert.True(stomach == null);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void StomachShotsWhileRollingRicochetAndCostNoHpAndContactsBeforeRollingAreNoWall()
	{
		BossStomach stomach = Stomach();
		// The same contact before the roll starts must not count as a wall hit: the boss stays at
		// its start x of 10 with no recoil.
		stomach.SendMessage("OnCollisionEnter2D", new Collision2D(new GameObject("Wall")));
		Engine.Run(0.3f);
		Assert.Equal(10, stomach.transform.position.x);
		Engine.Run(2.3f);
		// At 2.6 s it is rolling, so a shot leaves the bar full and throws the player back at -6
		// in x with the hard hit sound.
		Play.Shoot(stomach);
		Assert.Equal(1f, Play.BossBar);
		Assert.Equal(-6, Play.Player.GetComponent<Rigidbody2D>().velocity.x);
		Assert.Contains(SoundManager.effects, e => e.name == "hit-hard-1");
	}

	[Fact]
	public void IntestineEmergesUnderThePlayerCrossesFallsSinksAndDiesDroppingUnburiedParts()
	{
		Rigidbody2D[] parts = null;
		// The boss sits at x 0 so the parts' world positions equal the ones Tenia gives them.
		BossIntestine boss = Boss<BossIntestine>("musicBoss5", b => parts = Tenia(b), 0);
		Transform head = parts[0].transform;
		// Timeline of the head: at (0, -10) at 3.52 s, above 5 at 5.02 s, at x -5 at 6.32 s, near
		// y -16 at 7.6 s, and back down at (6, -25) at 8.64 s.
		Engine.Run(3.52f);
		Assert.Equal(new Vector3(0, -10, 0), head.position);
		Engine.Run(1.5f);
		Assert.True(head.position.y > 5);
		Engine.Run(1.3f);
		Assert.Equal(-5, head.position.x, 3);
		Engine.Run(1.28f);
		Assert.Equal(-16, head.position.y, 1);
		Engine.Run(1.04f);
		Assert.Equal(new Vector3(6, -25, 0), head.position);
		// A collider on layer 15 entering part 1's trigger stands for the floor that part 1 must
		// stay buried in.
		var floor = new GameObject("Floor") { layer = 15 }.AddComponent<BoxCollider2D>();
		parts[1].SendMessage("OnTriggerEnter2D", floor);
		Defeat(boss, 2, "boss-death-intestine");
		Engine.Run(0.5f);
		// After death the head and part 2 fall and part 2 turns solid. Part 1 keeps its start y of
		// -10 - 1 = -11 and stays a kinematic trigger.
		Assert.True(head.position.y < -25 && parts[2].position.y < -12);
		Assert.False(parts[2].collider2D.isTrigger);
		Assert.Equal(-11, parts[1].position.y);
		Assert.True(parts[1].isKinematic && parts[1].collider2D.isTrigger);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void IntestineEmergesClampedToMaxXAndTurnsBackToTravel5ThenEmergesAgain()
	{
		Rigidbody2D[] parts = null;
		Boss<BossIntestine>("musicBoss5", b => parts = Tenia(b), 0);
		// With the player at x 20 the head must come up clamped at maxX 10. It then travels 5 back
		// to x 5 and sinks to -25, and by 12.22 s it is rising again.
		Play.Player.transform.position = new Vector3(20, 0, 0);
		Engine.Run(3.52f);
		Assert.Equal(10, parts[0].position.x);
		Engine.Run(2.8f);
		Assert.Equal(5, parts[0].position.x, 3);
		Engine.Run(2.3f);
		Assert.Equal(-25, parts[0].position.y);
		Engine.Run(3.6f);
		Assert.True(parts[0].position.y > -10.01f);
	}

	[Fact]
	public void IntestineKilledBeforeItRisesStaysDown()
	{
		Rigidbody2D[] parts = null;
		BossIntestine boss = Boss<BossIntestine>("musicBoss5", b => parts = Tenia(b), 0);
		// Killed at 3.3 s, before the head rises at about 3.52 s, it must still be below -10 one
		// second later.
		Engine.Run(3.3f);
		Defeat(boss, 2, "boss-death-intestine");
		Engine.Run(1f);
		Assert.True(parts[0].position.y < -10);
	}

	[Fact]
	public void IntestineKilledWhileRisingDiesOnlyWhenItStartsToFall()
	{
		Rigidbody2D[] parts = null;
		BossIntestine boss = Boss<BossIntestine>("musicBoss5", b => parts = Tenia(b), 0);
		Engine.Run(4f);
		// Two hits at 4 s, during the rise, still leave no gravity, stage 1 and no death sound at
		// 5.5 s. By 5.9 s the fall has begun: gravity 3, the sound, a solid head and stage 2.
		Play.Shoot(boss);
		Play.Shoot(boss);
		Engine.Run(1.5f);
		Assert.Equal(0, parts[2].gravityScale);
		Assert.Equal(1, SaveManager.Instance.currentStage);
		Assert.DoesNotContain(SoundManager.effects, e => e.name == "boss-death-intestine");
		Engine.Run(0.4f);
		Assert.Equal(3, parts[2].gravityScale);
		Assert.Contains(SoundManager.effects, e => e.name == "boss-death-intestine");
		Assert.False(parts[0].isKinematic || parts[0].collider2D.isTrigger);
		Assert.Equal(2, SaveManager.Instance.currentStage);
	}

	[Fact]
	public void BladderWalksChasesTiresWalksAgainAndSinksOnDeath()
	{
		BossBladder bladder = Bladder(30);
		Engine.Run(3.9f);
		Assert.Equal(2, bladder.moveSpeed);
		// It starts at x 30 and walks left at speed 2, so at 3.9 s it should be near 30 - 7.8 =
		// 22.2.
		Assert.Equal(30 - 2 * 3.9f, bladder.transform.position.x, 1);
		Engine.Run(0.8f);
		// Chasing at 4.7 s, accelerating toward 6 over the 1 s chase. Between 6.5 s and 6.9 s it
		// must not move, tired for the 2 s exhaust, and by 7.7 s it has slowed back to about 2.
		Assert.InRange(bladder.moveSpeed, 5.5f, 6);
		Engine.Run(1.8f);
		float x = bladder.transform.position.x;
		Engine.Run(0.4f);
		Assert.Equal(x, bladder.transform.position.x, 1);
		Engine.Run(0.8f);
		Assert.InRange(bladder.moveSpeed, 1.8f, 2);
		// The killing hits are timed during the walk, and the body must sink and be destroyed
		// within 1.1 s.
		Defeat(bladder, 2, "boss-death-bladder");
		Engine.Run(0.5f);
		Assert.True(bladder.rigidbody2D.velocity.y < 0);
		Engine.Run(0.6f);
		Assert.True(bladder == null);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void BladderPatrolsMinXToMaxXWithoutChasingWhileThePlayerIsOutOfTheWater()
	{
		BossBladder bladder = Bladder(0);
		// A player at x 60 is past waterLimitX 50. Over 500 steps the boss must only patrol
		// between -5 and 5 at speed 2, and it chases once the player returns to the water.
		Play.Player.transform.position = new Vector3(60, 0, 0);
		float min = 0, max = 0;
		for (int i = 0; i < 500; i++)
		{
			Engine.Step();
			min = Mathf.Min(min, bladder.transform.position.x);
			max = Mathf.Max(max, bladder.transform.position.x);
		}
		Assert.InRange(max, 4.9f, 5.1f);
		Assert.InRange(min, -5.1f, -4.9f);
		Assert.Equal(2, bladder.moveSpeed);
		Play.Player.transform.position = Vector3.zero;
		Engine.Run(4.6f);
		Assert.True(bladder.moveSpeed > 5);
	}

	[Fact]
	public void LungWalksToThePlayerSummonsLaughsAtAContactAndDiesToHits()
	{
		BossLung lung = Lung();
		Engine.Step();
		// The lung starts at x 10, so one step in it walks left at speed 1 toward the player.
		Assert.Equal(new Vector2(-1, 0), lung.rigidbody2D.velocity);
		Engine.Run(2f);
		Assert.NotNull(GameObject.Find("Minion(Clone)"));
		// Moving the player to x 20 must turn the walk to +1 within 1.3 s.
		Play.Player.transform.position = new Vector3(20, 0, 0);
		Engine.Run(1.3f);
		Assert.Equal(new Vector2(1, 0), lung.rigidbody2D.velocity);
		Play.Touch(lung);
		Assert.Equal(5, Play.Health);
		Engine.Run(1f);
		Assert.Contains(SoundManager.effects, e => e.name.StartsWith("laugh-"));
		Defeat(lung, 2, "boss-death-lung");
		Engine.Run(1.1f);
		// The lung is deactivated rather than destroyed, so the test reads
		// lung.gameObject.activeSelf.
		Assert.False(lung.gameObject.activeSelf);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void LungSummonsStopAtFiveAMinionDeathFreesASlotAndARestartedFightCountsAnew()
	{
		Lung();
		// With summons spaced over time, 21 s yields four minions, and two hits kill the first.
		Engine.Run(21f);
		List<Transform> minions = All("Minion(Clone)");
		Assert.Equal(4, minions.Count);
		Play.Shoot(minions[0]);
		Play.Shoot(minions[0]);
		Engine.Run(12.5f);
		Assert.Equal(5, All("Minion(Clone)").Count);
		// 12.5 s later the count is back up to the cap of 5, both in the scene and in the static
		// qtyClones, and 6.5 s more adds none.
		Assert.Equal(5, BossLung.qtyClones);
		Engine.Run(6.5f);
		Assert.Equal(5, All("Minion(Clone)").Count);

		// Six damage empties the player's health. After the fail screen's restart the minions are
		// gone, and the reactivated fight must count anew to two minions in 8.3 s.
		Play.Player.GetComponent<Health2D>().Damage(6, null);
		Engine.Run(0.82f);
		ScreenManager.Instance.screenMissionFail.ButtonRestart();
		Engine.Run(1.05f);
		Assert.Empty(All("Minion(Clone)"));
		GameObject.Find("Boss").SendMessage("ActivateBoss");
		Engine.Run(8.3f);
		Assert.Equal(2, All("Minion(Clone)").Count);
	}

	[Fact]
	public void LungLaughStopsItsSummonsUntilAHitEndsIt()
	{
		BossLung lung = Lung();
		Engine.Run(3.5f);
		// A touch at 3.5 s starts a laugh that goes on 3 s later with the front collider off. Only
		// the minion summoned at 2 s exists meanwhile.
		Play.Touch(lung);
		Engine.Run(2f);
		int laughs = Laughs();
		Assert.False(lung.frontCollider.enabled);
		Engine.Run(3f);
		Assert.True(Laughs() > laughs);
		Assert.Single(All("Minion(Clone)"));
		// A hit ends the laugh, so no new laughs follow, the front collider is back, and summoning
		// resumes within 5 s.
		Play.Shoot(lung);
		laughs = Laughs();
		Engine.Run(1f);
		Assert.Equal(laughs, Laughs());
		Assert.True(lung.frontCollider.enabled);
		Engine.Run(5f);
		Assert.Equal(2, All("Minion(Clone)").Count);
	}

	[Fact]
	public void LungMinionIsLaunchedPatrolsHurtsTurningAwayAndDiesFreeingItsSlot()
	{
		Lung();
		Engine.Run(2.02f);
		var minion = GameObject.Find("Minion(Clone)").GetComponent<EnemyMinionLungBoss>();
		Rigidbody2D body = minion.rigidbody2D;
		// Minion gravity is 0 in Lung, so the launch velocity (-10, 10) is still exact at 2.02 s.
		Assert.Equal(new Vector2(-10, 10), body.velocity);
		// A floor contact, sent by hand, starts the patrol at -2. Touching the player costs one
		// health and turns it to +2, and 2.3 s later the patrol has turned back.
		minion.SendMessage("OnCollisionEnter2D", new Collision2D(new GameObject("Floor")));
		Engine.Step();
		Assert.Equal(new Vector2(-2, 0), body.velocity);
		Play.Touch(minion);
		Assert.Equal(5, Play.Health);
		Engine.Step();
		Assert.Equal(new Vector2(2, 0), body.velocity);
		Engine.Run(2.3f);
		Assert.Equal(new Vector2(-2, 0), body.velocity);
		// Its two hits must free its slot in the static qtyClones, from 1 to 0, and it is
		// deactivated within 0.6 s with dieAnimationTime 0.5.
		Assert.Equal(1, BossLung.qtyClones);
		Play.Shoot(minion);
		Play.Shoot(minion);
		Assert.Equal(0, BossLung.qtyClones);
		Assert.Contains(SoundManager.effects, e => e.name == "monster-death-1");
		Engine.Run(0.6f);
		Assert.False(minion.gameObject.activeSelf);
		Assert.Empty(Engine.Errors);
	}

	// A stage with its GameManager and the boss, activated: the bar is full and its music plays.
	static T Boss<T>(string music, Action<T> setup, float x = 10) where T : MonoBehaviour
	{
		T boss = null;
		Play.Stage("Boss", () =>
		{
			// Defeat expects SaveManager's currentStage to reach 2 after the win.
			Scenes.Add<GameManager>("Game Manager", null).stage = 1;
			// setup runs while the stage is built, so every field is set before ActivateBoss is
			// sent.
			boss = Play.Object<T>("Boss", new Vector3(x, 0, 0), setup);
		});
		boss.SendMessage("ActivateBoss");
		Assert.Equal(1f, Play.BossBar);
		Assert.Equal(music, SoundManager.music.name);
		return boss;
	}

	static void Defeat(Component boss, int hp, string death)
	{
		for (int hit = 1; hit <= hp; hit++)
		{
			Play.Shoot(boss);
			// The float cast matters: hit / hp in ints would be 0 until the last hit. For example
			// hp 3, hit 1 gives 0.667.
			Assert.Equal(1f - (float)hit / hp, Play.BossBar, 3);
		}
		Assert.Contains(SoundManager.effects, e => e.name == death);
		Assert.Equal(2, SaveManager.Instance.currentStage);
	}

	static BossNose Nose()
	{
		return Boss<BossNose>("musicBoss2", b => { b.HP = 3; b.speed = 2; b.dieAnimationTime = 1; b.projectile = Scenes.Projectile().transform; b.particleHit = Burst(); });
	}

	static BossHearth Hearth()
	{
		// Three storm positions at height 8, 6 apart in x, give the rocks the test pairs one to
		// one.
		return Boss<BossHearth>("musicBoss3", b => { b.HP = 2; b.dieAnimationTime = 1; b.projectile = Scenes.Projectile().transform; b.particleHit = Burst(); b.stormPositions = new[] { At(-6, 8), At(0, 8), At(6, 8) }; });
	}

	static BossStomach Stomach()
	{
		return Boss<BossStomach>("musicBoss4", b => { b.HP = 2; b.speed = 3; b.dieAnimationTime = 1; b.particleHit = Burst(); b.particleHitAttacking = Burst(); });
	}

	static BossBladder Bladder(float x)
	{
		return Boss<BossBladder>("musicBoss6", b =>
		{
			b.HP = 2; b.dieAnimationTime = 1; b.moveSpeed = b.moveSpeedNormal = 2; b.moveSpeedChasing = 6; b.smoothRotation = 50;
			// Equal ends fix the chase at 1 s and the exhaustion at 2 s. minX and maxX bound the
			// patrol, and the water limits are at x 50 and y 10.
			b.chaseDurationRange = new[] { 1f, 1f }; b.exhaustDurationRange = new[] { 2f, 2f };
			b.minX = At(-5); b.maxX = At(5); b.waterLimitX = At(50); b.waterLimitY = At(0, 10);
		}, x);
	}

	static BossLung Lung()
	{
		return Boss<BossLung>("musicBoss7", b =>
		{
			b.HP = 2; b.dieAnimationTime = 1; b.minionsMinX = At(4); b.minionsMaxX = At(12);
			GameObject m = Engine.MakePrefab("Minion");
			// Zero gravity keeps the launch velocity unchanged for the test, and the trigger
			// collider lets contacts be sent by hand.
			m.AddComponent<Rigidbody2D>().gravityScale = 0;
			m.AddComponent<CircleCollider2D>().isTrigger = true;
			var minion = m.AddComponent<EnemyMinionLungBoss>();
			minion.HP = 2; minion.speed = 2; minion.dieAnimationTime = 0.5f;
			minion.animationPrefab = Engine.MakePrefab("Rig").transform;
			minion.animationPrefab.gameObject.AddComponent<SmoothMoves.BoneAnimation>();
			b.prefabMinion = m.transform;
		});
	}

	// Head and two body parts under the floor line, as children of the boss at the origin.
	static Rigidbody2D[] Tenia(BossIntestine b)
	{
		// startPosition (6, -10) matches the head's position below.
		b.HP = 2; b.minX = At(-10); b.maxX = At(10); b.startPosition = At(6, -10);
		Rigidbody2D[] parts = Enumerable.Range(0, 3).Select(i =>
		{
			var part = new GameObject("Part" + i);
			// The parent is set before the position, so the world position assigned next is kept
			// through the parent's inverse transform.
			part.transform.parent = b.transform;
			// Parts are stacked at y -10, -11 and -12. Gravity 0 keeps them in place until the
			// fight sets it, e.g. the 3 seen after death.
			part.transform.position = new Vector3(6, -10 - i, 0);
			part.AddComponent<CircleCollider2D>().isTrigger = true;
			part.AddComponent<CheckTeniaCollision>();
			Rigidbody2D body = part.AddComponent<Rigidbody2D>();
			body.gravityScale = 0;
			return body;
		}).ToArray();
		b.bossHead = parts[0].transform;
		b.circleColliderHead = (CircleCollider2D)parts[0].collider2D;
		b.bodyParts = parts.Select(p => p.gameObject).ToArray();
		b.bodyPartsRigidbody = parts;
		b.bodyPartsCollider = parts.Select(p => p.collider2D).ToArray();
		b.bodyPartsCheckTeniaCollision = parts.Select(p => p.GetComponent<CheckTeniaCollision>()).ToArray();
		return parts;
	}

	static Transform Burst()
	{
		// A prefab with a ParticleSystem, used as each boss's hit effect.
		GameObject burst = Engine.MakePrefab("Burst");
		burst.AddComponent<ParticleSystem>();
		return burst.transform;
	}

	static Transform At(float x, float y = 0)
	{
		// A bare transform placed at (x, y, 0), used only as a position marker.
		Transform at = new GameObject("At").transform;
		at.position = new Vector3(x, y, 0);
		return at;
	}

	// The active objects of that name.
	static List<Transform> All(string name)
	{
		var all = new List<Transform>();
		// GameObject.Find returns only the first active match, so each found object gets "*"
		// appended to drop out of later searches. The next line restores the names; e.g. three
		// projectiles are found as the first, then the second, then the third.
		for (GameObject o; (o = GameObject.Find(name)) != null; o.name += "*") all.Add(o.transform);
		all.ForEach(t => t.name = name);
		return all;
	}

	/// <summary>
	/// Counts every laugh sound played so far, so a rising count means the laugh is still going.
	/// </summary>
	static int Laughs() { return SoundManager.effects.Count(e => e.name.StartsWith("laugh-")); }
}
