/*
 * Drives the level props, dialogue panel and player health through the same engine helpers as the
 * enemy tests. Play.Boot or Play.Stage sets up the scene, Built creates objects inside
 * Engine.Build, and Engine.Step and Engine.Run advance time. Triggers and collisions are delivered
 * with SendMessage using new colliders whose names, such as Entry, Door or Rock, decide whether
 * the component reacts. Knockback is read through Kick and damage through Play.Health, which stays
 * at 6 when the player is untouched.
 */
using System;
using System.Collections.Generic;
using System.IO;
using SmoothMoves;
using UnityEngine;
using Xunit;

public class LevelTests
{
	/// <summary>
	/// Each call makes a new named box collider; only its name and object matter to the handlers
	/// tested.
	/// </summary>
	static Collider2D Col(string name) { return new GameObject(name).AddComponent<BoxCollider2D>(); }

	static Vector2 Kick { get { return Play.Player.GetComponent<Rigidbody2D>().velocity; } }

	/// <summary>
	/// make runs inside Engine.Build, and its result leaves through the captured t; if Build never
	/// calls it, default(T) is returned.
	/// </summary>
	static T Built<T>(Func<T> make) { T t = default(T); Engine.Build(() => t = make()); return t; }

	/// <summary>
	/// A new prefab carrying only a BoneAnimation, used as animationPrefab so props can report
	/// which clip plays.
	/// </summary>
	static Transform Anim() { return Engine.MakePrefab("Anim").AddComponent<BoneAnimation>().transform; }

	static void Restart(Component c) { c.gameObject.SetActive(false); c.gameObject.SetActive(true); }

	/// <summary>
	/// Builds Room &gt; Switch plus a separate Target; with parented true, transformParent is the
	/// room.
	/// </summary>
	static EnableObject Switch(bool parented)
	{
		var room = new GameObject("Room").transform;
		var e = new GameObject("Switch").AddComponent<EnableObject>();
		e.transform.parent = room;
		e.gameObjectToEnable = new GameObject("Target");
		if (parented) e.transformParent = room;
		return e;
	}

	[Fact]
	public void EnableObjectSwitchesTargetOnEnterEAndOffOnExitD()
	{
		Play.Boot();
		EnableObject e = Built(() => Switch(true));
		Transform room = e.transformParent;
		// After the first step the switch is detached from the room and its target is off.
		Engine.Step();
		Assert.Null(e.transform.parent);
		Assert.False(e.gameObjectToEnable.activeSelf);
		// Only Entry turns the target on and reattaches the switch to the room, and only Door
		// turns it off and detaches it again; entering Door and leaving Entry change nothing.
		e.SendMessage("OnTriggerEnter2D", Col("Door"));
		Assert.False(e.gameObjectToEnable.activeSelf);
		e.SendMessage("OnTriggerEnter2D", Col("Entry"));
		Assert.True(e.gameObjectToEnable.activeSelf);
		Assert.Equal(room, e.transform.parent);
		e.SendMessage("OnTriggerExit2D", Col("Entry"));
		Assert.True(e.gameObjectToEnable.activeSelf);
		e.SendMessage("OnTriggerExit2D", Col("Door"));
		Assert.False(e.gameObjectToEnable.activeSelf);
		Assert.Null(e.transform.parent);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void EnableObjectEnteredBeforeStartStaysOnAndWithoutParentStaysDetached()
	{
		Play.Boot();
		EnableObject e = Built(() => Switch(false));
		// An Entry received before the first step still leaves the target on afterwards; with no
		// transformParent the switch stays unparented.
		e.SendMessage("OnTriggerEnter2D", Col("Entry"));
		Engine.Step();
		Assert.True(e.gameObjectToEnable.activeSelf);
		Assert.Null(e.transform.parent);
	}

	[Fact]
	public void FollowCameraTakesCameraXYEveryFrame()
	{
		Play.Boot();
		FollowCamera f = Built(() => new GameObject("Sky").AddComponent<FollowCamera>());
		f.transform.position = new Vector3(0, 0, 5);
		Transform cam = CameraController.Instance.transform;
		cam.position = new Vector3(3, 4, -10);
		// x and y follow the camera each step while the object's own z of 5 is kept.
		Engine.Step();
		Assert.Equal(new Vector3(3, 4, 5), f.transform.position);
		cam.position = new Vector3(7, -1, -10);
		Engine.Step();
		Assert.Equal(new Vector3(7, -1, 5), f.transform.position);
	}

	static GastricEruption Eruption()
	{
		// Placed at y 1, the base height the eruption returns to.
		return Built(() => Play.Object<GastricEruption>("Eruption", new Vector3(3, 1, 0), g => g.animationPrefab = Anim()));
	}

	[Fact]
	public void GastricEruptionRisesFallsSplashesAndRepeatsWhenReenabled()
	{
		Play.Boot();
		GastricEruption g = Eruption();
		Transform t = g.transform;
		// Without a restart it stays at its base for a second.
		Engine.Run(1);
		Assert.Equal(1f, t.position.y);
		Restart(g);
		Assert.Equal("Eruption", g.GetComponentInChildren<BoneAnimation>().playingClip);
		// After the restart: 3.5 at 1 s, 3.6 at 2.5 s, back at 1 by 3.1 s with the splash on,
		// still there 1.8 s later, then about 2.25 after 0.6 s more.
		Engine.Run(1);
		Assert.Equal(3.5f, t.position.y, 2);
		Engine.Run(1.5f);
		Assert.Equal(3.6f, t.position.y, 2);
		Assert.False(g.particleSplash.isPlaying);
		Engine.Run(0.6f);
		Assert.Equal(1f, t.position.y, 3);
		Assert.True(g.particleSplash.isPlaying);
		Assert.False(g.particleEruption.isPlaying);
		Engine.Run(1.8f);
		Assert.Equal(1f, t.position.y, 3);
		Engine.Run(0.6f);
		Assert.Equal(2.25f, t.position.y, 1);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void GastricEruptionDisabledKillsItsTweenAndRestartsFromTheBase()
	{
		Play.Boot();
		GastricEruption g = Eruption();
		Restart(g);
		Engine.Run(1);
		g.gameObject.SetActive(false);
		// Switched off, it stays frozen at 3.5; switched back on, it snaps to y 1 and the same
		// rise repeats.
		Engine.Run(6);
		Assert.Equal(3.5f, g.transform.position.y, 2);
		g.gameObject.SetActive(true);
		Assert.Equal(1f, g.transform.position.y);
		Engine.Run(1);
		Assert.Equal(3.5f, g.transform.position.y, 2);
	}

	[Fact]
	public void LungSmokePuffsTwoSecondsEveryFourAndHurtsThePlayerInside()
	{
		LungSmoke s = null;
		Play.Stage("Level", () => s = Play.Object<LungSmoke>("Smoke", new Vector3(1, 0, 0)));
		Restart(s);
		// A restart starts a puff at once, and its smoke sound is pitched between 1 and 1.15.
		Assert.True(s.smokeCollider.enabled);
		Assert.InRange(SoundManager.effects.FindLast(e => e.name == "smoke").pitch, 1f, 1.15f);
		Engine.Run(1);
		Assert.Equal(1f, s.colliderTransform.localScale.y);
		// A non-player collider in the smoke costs nothing; the player loses one point and is
		// thrown at (-6, 4).
		s.SendMessage("OnTriggerStay2D", Col("Rock"));
		Assert.Equal(6, Play.Health);
		s.SendMessage("OnTriggerStay2D", Play.Player.GetComponent<Collider2D>());
		Assert.Equal(5, Play.Health);
		Assert.Equal(new Vector2(-6, 4), Kick);
		// The puff ends between 1 and 2.1 s; by 4.1 s the collider is back and a second smoke
		// sound has played.
		Engine.Run(1.1f);
		Assert.False(s.smokeCollider.enabled);
		Assert.False(s.particleSmoke.isPlaying);
		Engine.Run(2);
		Assert.True(s.smokeCollider.enabled);
		Assert.Equal(2, SoundManager.effects.FindAll(e => e.name == "smoke").Count);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void LungSmokeSwitchedOffStopsPuffingAndBackOnPuffsOnce()
	{
		LungSmoke s = null;
		Play.Stage("Level", () => s = Play.Object<LungSmoke>("Smoke", new Vector3(1, 0, 0)));
		Restart(s);
		Engine.Run(1);
		s.enabled = false;
		// Disabling the component turns off both the collider and the particles at once.
		Assert.False(s.smokeCollider.enabled || s.particleSmoke.isPlaying);
		Engine.Run(4);
		s.enabled = true;
		Engine.Run(4.1f);
		// Three smoke sounds in all, counting the one from the restart.
		Assert.Equal(3, SoundManager.effects.FindAll(e => e.name == "smoke").Count);
	}

	[Fact]
	public void PlatformRopeStretchesAndTurnsTowardThePlatform()
	{
		Play.Boot();
		PlatformRope r = Built(() => Scenes.Add<PlatformRope>("Rope", null));
		r.platformTop.position = new Vector3(3, -4, 0);
		Engine.Step();
		// The platform top at (3, -4) is 5 units away, a 3-4-5 triangle, so the middle scales to
		// 5/1.04, the bottom sits at 5/-1.6049, and the top turns atan(3/4) = 36.87 degrees.
		Assert.Equal(5 / 1.04f, r.ropeMiddle.localScale.y, 4);
		Assert.Equal(new Vector3(0, 5 / -1.6049f, -0.01f), r.ropeBottom.localPosition);
		Assert.Equal(36.87f, r.ropeTop.eulerAngles.z, 2);
		r.rotate = false;
		r.platformTop.position = new Vector3(0, -2.08f, 0);
		Engine.Step();
		// With rotate off, a length of 2.08 gives a scale of 2.08/1.04 = 2, and the angle keeps
		// its last value.
		Assert.Equal(2f, r.ropeMiddle.localScale.y, 4);
		Assert.Equal(36.87f, r.ropeTop.eulerAngles.z, 2);
	}

	static SalivaDrop Drop()
	{
		SalivaDrop d = null;
		// Starts at y 5, the height it returns to after each splash.
		Play.Stage("Level", () => d = Play.Object<SalivaDrop>("Drop", new Vector3(2, 5, 0), s => s.animationPrefab = Anim()));
		Restart(d);
		return d;
	}

	/// <summary>
	/// Counts every effect whose name starts with saliva-drop, so any splash variant counts.
	/// </summary>
	static int Splashes { get { return SoundManager.effects.FindAll(e => e.name.StartsWith("saliva-drop")).Count; } }

	static void Land(SalivaDrop d)
	{
		d.SendMessage("OnCollisionEnter2D", new Collision2D(new GameObject("Floor")));
		d.rigidbody2D.velocity = Vector2.zero; // the floor stops it
	}

	[Fact]
	public void SalivaDropAppearsFallsSplashesAndHurtsThePlayer()
	{
		SalivaDrop d = Drop();
		BoneAnimation anim = d.GetComponentInChildren<BoneAnimation>();
		Assert.Equal("Appear", anim.playingClip);
		// It stays at 5 for at least 0.9 s and is falling by 1.2 s.
		Engine.Run(0.9f);
		Assert.Equal(5f, d.transform.position.y);
		Engine.Run(0.3f);
		Assert.Equal("Fall", anim.playingClip);
		Assert.True(d.transform.position.y < 4.9f);
		Land(d);
		// Landing plays Hit-Ground and splash particles with one sound; within 0.32 s it is back
		// at 5 showing Appear.
		Assert.Equal("Hit-Ground", anim.playingClip);
		Assert.True(d.particleSplash.isPlaying);
		Assert.Equal(1, Splashes);
		Engine.Run(0.32f);
		Assert.Equal(5f, d.transform.position.y);
		Assert.Equal("Appear", anim.playingClip);
		Play.Touch(d);
		Assert.Equal(5, Play.Health);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void SalivaDropSplashesOnlyOnceAFall()
	{
		SalivaDrop d = Drop();
		// A landing before any fall makes no splash, and two landings after a fall make only one.
		Land(d);
		Assert.Equal(0, Splashes);
		Engine.Run(1.2f);
		Land(d);
		Land(d);
		Assert.Equal(1, Splashes);
	}

	[Fact]
	public void SalivaDropSwitchedOffMidFallWaitsASecondWhenBackOn()
	{
		SalivaDrop d = Drop();
		Engine.Run(1.2f);
		Restart(d);
		// Restarted mid-fall, it is back at 5 and waits between 0.9 and 1.1 s before falling
		// again.
		Engine.Run(0.9f);
		Assert.Equal(5f, d.transform.position.y);
		Engine.Run(0.2f);
		Assert.Equal("Fall", d.GetComponentInChildren<BoneAnimation>().playingClip);
	}

	static Npc Meet(string method, Dialogue[] lines, params Dialogue[] others)
	{
		Npc n = null;
		Play.Stage("Level", () =>
		{
			Scenes.Add<GameManager>("Game Manager", null);
			n = Play.Object<Npc>("Doctor", new Vector3(3, 0, 0), x =>
			{
				x.npcName = "doctor";
				x.methodAfterTalk = method;
				x.dialogues = new List<Dialogue>(lines);
				x.otherDialogues = new List<Dialogue>(others);
			});
		});
		// Touching the NPC right after staging starts the meeting.
		Play.Touch(n);
		return n;
	}

	static ScreenDialogue Panel { get { return ScreenManager.Instance.screenDialogue; } }

	static void Press() { Panel.SendMessage("OnPress", true); }

	[Fact]
	public void NpcMeetingTypesItsLinesAndLeavingClosesTheDialogue()
	{
		Npc n = Meet("", new[] { new Dialogue("Hey", "doctor"), new Dialogue("Yo", "main-character") });
		ScreenDialogue d = Panel;
		Assert.True(d.open && d.gameObject.activeSelf);
		Assert.False(ScreenManager.Instance.screenIngame.joysticks.activeSelf);
		Assert.True(CharacterManager.Instance.paused);
		// At 0.5 s only the first letter shows, and the whole line shows 0.06 s later; the name
		// label reads the npcName followed by -name.
		Engine.Run(0.5f);
		Assert.Equal("doctor-name", d.labelNpcName.text);
		Assert.Equal("doctor", d.spriteNpc.spriteName);
		Assert.Equal("H", d.labelText.text);
		Assert.Equal("Talking", n.boneAnimation.playingClip);
		Engine.Run(0.06f);
		Assert.Equal("Hey", d.labelText.text);
		// Pressing advances to the player's line: the portrait switches, the NPC idles and the
		// player plays Talk.
		Press();
		Engine.Step();
		Assert.Equal("Y", d.labelText.text);
		Assert.Equal("main-character", d.spriteNpc.spriteName);
		Assert.Equal("Idle", n.boneAnimation.playingClip);
		Assert.Equal("Talk", CharacterManager.Instance.boneAnimation.playingClip);
		// Leaving the trigger closes the panel, restores the joysticks and unpauses; the panel is
		// hidden within 0.4 s.
		n.SendMessage("OnTriggerExit2D", Play.Player.GetComponent<Collider2D>());
		Assert.False(d.open);
		Assert.True(ScreenManager.Instance.screenIngame.joysticks.activeSelf);
		Assert.False(CharacterManager.Instance.paused);
		Engine.Run(0.4f);
		Assert.False(d.gameObject.activeSelf);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void DialoguePressSkipsThenAdvancesThenClosesAndPercentEscapes()
	{
		Meet("", new[] { new Dialogue("Hello", "doctor"), new Dialogue("a%%b%c", "doctor") });
		ScreenDialogue d = Panel;
		Engine.Run(0.52f);
		Assert.Equal("He", d.labelText.text);
		// A press mid-line completes it, and the next press starts the following line empty.
		Press();
		Assert.Equal("Hello", d.labelText.text);
		Engine.Step();
		Press();
		Assert.Equal("", d.labelText.text);
		var typed = new List<string>();
		for (int i = 0; i < 5; i++) { Engine.Step(); typed.Add(d.labelText.text); }
		// One character is shown per step: %% shows as one %, and the lone % before c is dropped,
		// so a%%b%c displays as a%bc.
		Assert.Equal(new[] { "a", "a%", "a%b", "a%bc", "a%bc" }, typed);
		Assert.True(d.open);
		Press();
		Assert.False(d.open);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void DialogueShownWhileAnEarlierAutoCloseIsPendingStaysOpen()
	{
		Play.Stage("Level", () => { });
		Panel.ShowDialogue(new List<Dialogue> { new Dialogue("Go", "doctor") }, autoClose: 1);
		Engine.Run(0.6f);
		Panel.ShowDialogue(new List<Dialogue> { new Dialogue("Wait", "doctor") });
		// The autoClose from the first call would fall at 1 s, yet at 1.8 s the second dialogue is
		// still open.
		Engine.Run(1.2f);
		Assert.True(Panel.open);
		Assert.Equal("Wait", Panel.labelText.text);
	}

	[Fact]
	public void NpcSendsMethodAfterTalkOnceAndASecondMeetingUsesOtherDialogues()
	{
		Npc n = Meet("GameOverAnimation", new[] { new Dialogue("Hi", "doctor") }, new Dialogue("Again", "doctor"));
		ScreenCreditsGameOver credits = ScreenManager.Instance.screenCreditsGameOver;
		// After the first talk, methodAfterTalk brings up the credits screen and closes the panel.
		Engine.Run(0.6f);
		Assert.True(credits.gameObject.activeSelf);
		Assert.False(Panel.open);
		ScreenManager.Instance.Hide(credits);
		Engine.Run(0.4f);
		Play.Touch(n);
		// The second meeting shows otherDialogues and does not bring the credits back.
		Engine.Run(0.7f);
		Assert.Equal("Again", Panel.labelText.text);
		Assert.False(credits.gameObject.activeSelf);
		// With a single line, pressing leaves the panel open here; only leaving the trigger closes
		// it.
		Press();
		Assert.True(Panel.open);
		n.SendMessage("OnTriggerExit2D", Play.Player.GetComponent<Collider2D>());
		Assert.False(Panel.open);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void DontDestroyOnLoadKeepsItsObjectThroughALevelLoad()
	{
		Play.Boot();
		GameObject kept = Built(() => new GameObject("Kept").AddComponent<DontDestroyOnLoad>().gameObject);
		GameObject other = Built(() => new GameObject("Other"));
		// Loading Menu and stepping once destroys Other while Kept survives.
		Application.LoadLevel("Menu");
		Engine.Step();
		Assert.True(kept != null);
		Assert.True(other == null);
	}

	[Fact]
	public void DragTestePrintsDragForEachDrag()
	{
		Play.Boot();
		DragTeste t = Built(() => new GameObject("Drag").AddComponent<DragTeste>());
		var output = new StringWriter();
		TextWriter old = Console.Out;
		// Console output is captured and restored in finally, so a failed call never leaves
		// Console redirected.
		Console.SetOut(output);
		try
		{
			t.SendMessage("OnDrag", Vector2.one);
			t.SendMessage("OnDrag", Vector2.right);
		}
		finally { Console.SetOut(old); }
		Assert.Equal("DRAG" + Environment.NewLine + "DRAG" + Environment.NewLine, output.ToString());
	}

	[Fact]
	public void Health2DHitLowersHeartsAndKnocksBack()
	{
		Play.Stage("Level", () => { });
		Transform source = new GameObject("Enemy").transform;
		source.position = Play.Player.transform.position + Vector3.right;
		// Source one unit to the right: health goes from 6 to 5, the three hearts read 1, 1 and
		// 0.5 at two points each, the player becomes invulnerable and is thrown at (-6, 4).
		CharacterManager.Instance.health2D.Damage(1, source, true);
		Assert.Equal(5, Play.Health);
		Assert.Equal(new[] { 1f, 1f, 0.5f }, Array.ConvertAll(ScreenManager.Instance.screenIngame.heathSprites, s => s.fillAmount));
		Assert.True(CharacterManager.Instance.health2D.IsInvulnerable);
		Assert.Equal(new Vector2(-6, 4), Kick);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void Health2DIgnoresHitsWhileInvulnerableAndShowsMissionFailAtZero()
	{
		Play.Stage("Level", () => { });
		Health2D h = CharacterManager.Instance.health2D;
		Transform source = Play.Player.transform;
		// The second hit falls within the invulnerability and is ignored; a source at the player's
		// own position gives no knockback.
		h.Damage(2, source);
		h.Damage(2, source);
		Assert.Equal(4, Play.Health);
		Assert.Equal(Vector2.zero, Kick);
		// Still invulnerable at 1.4 s and no longer at 1.6 s.
		Engine.Run(1.4f);
		h.Damage(2, source);
		Assert.Equal(4, Play.Health);
		Engine.Run(0.2f);
		Assert.False(h.IsInvulnerable);
		// Four damage from 4 reaches 0, shows the mission-fail screen, hides the in-game screen
		// and sets timeScale to 0.
		h.Damage(4, source);
		Assert.Equal(0, Play.Health);
		Assert.True(ScreenManager.Instance.screenMissionFail.gameObject.activeSelf);
		Assert.False(ScreenManager.Instance.screenIngame.gameObject.activeSelf);
		Assert.Equal(0f, Time.timeScale);
		Assert.Empty(Engine.Errors);
	}
}
