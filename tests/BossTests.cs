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
		Assert.Equal(1f, Play.BossBar);
		Assert.Equal("musicBoss1", SoundManager.music.name);

		Engine.Run(2.6f);
		Assert.Null(GameObject.Find("Projectile(Clone)"));
		Engine.Run(0.2f);
		Rigidbody2D shot = GameObject.Find("Projectile(Clone)").GetComponent<Rigidbody2D>();
		Vector2 toPlayer = (Play.Player.transform.position - eye.shotPosition.position).normalized;
		Assert.Equal(toPlayer * eye.shotSpeed, shot.velocity);
		Assert.True(eye.emissionLaser.isPlaying);

		for (int hit = 1; hit <= eye.HP; hit++)
		{
			Play.Shoot(eye);
			Assert.Equal(1f - hit / 5f, Play.BossBar, 3);
		}
		Assert.Contains(SoundManager.effects, e => e.name == "boss-death-eye");
		Assert.Equal(2, SaveManager.Instance.currentStage);
		Engine.Run(1.1f);
		Assert.True(eye == null);
		Assert.Empty(Engine.Errors);
	}
}
