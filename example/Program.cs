// The example: starts the game on the engine stand-in and plays it as a person would, through the screens'
// buttons and the engine's messages, printing a line a step. Exits 0 when the flow ends where it should.
using System;
using System.Linq;
using UnityEngine;

/// <summary>
/// Every Engine.Run advances the game between steps, so the waits here follow the delays the code
/// sets up.
/// </summary>
static class Program
{
	static int Main()
	{
		// Scenes.Start builds the kept objects in scene 0, and that builder then asks for the Menu
		// scene, so the first report is taken on the menu.
		Scenes.Start();
		Engine.Run(1);
		Report("boot");
		ScreenMainMenu menu = ScreenManager.Instance.screenMainMenu;
		Engine.Run(6.5f);
		// Scenes.Button adds a UIButton to the widget the menu already holds, wired by name to
		// ButtonSkipLogo, and Click sends it OnClick.
		Scenes.Click(Scenes.Button(menu.buttonSkipLogo, menu, "ButtonSkipLogo"));
		Engine.Run(2.5f);
		Report("logo skipped");
		Scenes.Click(Scenes.Button(menu.buttonContinueTransform, menu, "ButtonContinue"));
		Engine.Run(1);
		Report("continue");

		// Held before the stage loads: mission select sits under the kept UI root, and the final
		// check expects it to be shown again once the stage ends.
		ScreenMissionSelect select = ScreenManager.Instance.screenMissionSelect;
		// ClickStage names the new button Eye, and ButtonStage reads that name as the scene to
		// load after its one-second Invoke; the Run of 3 covers that delay.
		Scenes.ClickStage("Eye");
		Engine.Run(3);
		Report("stage " + Application.loadedLevelName);

		BossEye boss = GameObject.Find("Boss Eye").GetComponent<BossEye>();
		boss.SendMessage("ActivateBoss");
		Engine.Run(0.5f);
		Report("boss activated");
		// Unity's overloaded == makes a destroyed boss equal null, so the loop ends once the boss
		// removes itself; BuildEye gives it HP 5.
		while (boss != null)
		{
			// Each pass stands for one shot landing: the hit point goes on the boss, then
			// DealDamage is sent by name.
			CharacterManager.Instance.lastShotCollisionPosition = boss.transform.position;
			boss.SendMessage("DealDamage");
			Console.WriteLine("  shot: boss bar " + ScreenManager.Instance.screenIngame.bossHealthBar.value.ToString("0.00"));
			Engine.Run(0.5f);
		}
		Report("boss defeated, saved stage " + SaveManager.Instance.currentStage);
		// Covers GameManager's 2-second wait before EndStage and the end-stage sequence after it.
		Engine.Run(12);
		Report("stage ended");

		// Passing needs the menu scene back, mission select shown, the in-game screen hidden, the
		// saved stage at 2 (CompleteStage(1) moves it only from 1) and no engine errors.
		bool ok = Application.loadedLevelName == "Menu" && select.gameObject.activeSelf && SaveManager.Instance.currentStage == 2
			&& !ScreenManager.Instance.screenIngame.gameObject.activeSelf && Engine.Errors.Count == 0;
		Console.WriteLine(ok ? "example: the flow ended on mission select" : "example: FAILED; errors: " + string.Join("; ", Engine.Errors));
		return ok ? 0 : 1;
	}

	static void Report(string step)
	{
		// Collects every ScreenManager field whose type implements IScreen, so uiCamera and
		// dialogueEndGame are skipped, and names the screens whose objects are active.
		string shown = string.Join(", ", typeof(ScreenManager).GetFields()
			.Where(f => typeof(IScreen).IsAssignableFrom(f.FieldType))
			.Select(f => (Component)f.GetValue(ScreenManager.Instance))
			.Where(s => s.gameObject.activeSelf).Select(s => s.GetType().Name));
		AudioClip music = SoundManager.music;
		// {0,-6:0.00} left-aligns the time in six characters with two decimals, so 1 prints as
		// "1.00  ".
		Console.WriteLine(string.Format("{0,-6:0.00} {1}: scene {2}, screens [{3}], music {4}", Time.time, step,
			Application.loadedLevelName, shown, music == null ? "none" : music.name));
	}
}
