using System;
using UnityEngine;
using Xunit;

// The engine's state is static: the tests run one at a time, each from a reset engine.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts the game as the example does and stands in for the player's hands.</summary>
static class Play
{
	public static GameObject Player { get { return CharacterManager.Instance.gameObject; } }

	/// <summary>Boots to the main menu.</summary>
	public static void Boot()
	{
		Scenes.Start();
		Engine.Run(1);
	}

	/// <summary>Boots, then starts a stage built by build from mission select's stage button; the HUD shows.</summary>
	public static void Stage(string name, Action build)
	{
		Boot();
		Engine.AddScene(name, build);
		ScreenManager.Instance.Show(ScreenManager.Instance.screenMissionSelect);
		Scenes.ClickStage(name);
		Engine.Run(2.5f);
	}

	/// <summary>An object of the stage with a body (no gravity: it stands on the floor) and a trigger collider.</summary>
	public static T Object<T>(string name, Vector3 position, Action<T> setup = null) where T : MonoBehaviour
	{
		var go = new GameObject(name);
		go.transform.position = position;
		go.AddComponent<Rigidbody2D>().gravityScale = 0;
		go.AddComponent<CircleCollider2D>().isTrigger = true;
		T behaviour = go.AddComponent<T>();
		if (setup != null) setup(behaviour);
		return Scenes.Fill(behaviour);
	}

	/// <summary>The bone animation prefab the enemies instantiate, with the bones their scripts look up.</summary>
	public static Transform Rig()
	{
		GameObject rig = Engine.MakePrefab("Rig");
		rig.AddComponent<SmoothMoves.BoneAnimation>();
		Transform body = Child(Child(rig.transform, "Root"), "Body");
		// The enemies with a damage collider point it at themselves in Awake.
		Child(body, "Damage Collider").gameObject.AddComponent<CustomEnemyCollider>().enemy = rig.transform;
		Child(body, "Explosion Position");
		Transform aura = Child(body, "Aura");
		Child(aura, "Collider").gameObject.AddComponent<Rigidbody2D>().isKinematic = true;
		Child(aura, "Sprite Aura").gameObject.AddComponent<SpriteRenderer>();
		Child(body, "Cristal Particle").gameObject.AddComponent<ParticleSystem>();
		return rig.transform;
	}

	static Transform Child(Transform parent, string name)
	{
		var go = new GameObject(name);
		go.transform.parent = parent;
		return go.transform;
	}

	/// <summary>A shot of the player's hits the target.</summary>
	public static void Shoot(Component target)
	{
		CharacterManager.Instance.lastShotCollisionPosition = target.transform.position;
		target.SendMessage("DealDamage");
	}

	/// <summary>The player's body enters the target's trigger.</summary>
	public static void Touch(Component target)
	{
		target.SendMessage("OnTriggerEnter2D", Player.GetComponent<Collider2D>());
	}

	public static float Health { get { return CharacterManager.Instance.health2D.currentHealth; } }
	public static float BossBar { get { return ScreenManager.Instance.screenIngame.bossHealthBar.value; } }
}
