using UnityEngine;

/// <summary>
/// One per stage; the stage's number is set in the scene.
/// </summary>
public class GameManager : MonoBehaviour
{
	public static GameManager Instance;

	public static Color damageColor = new Color(1f, 0.35f, 0.35f, 1f);

	public GameObject prefabEnemyCancerCell;
	public GameObject prefabEnemyCancerCellAgressive;
	public GameObject prefabEnemyCellVirus;
	public GameObject particlesSmokeLung;

	public string currentStageName;
	public int stage;

	void Awake()
	{
		Instance = this;
		currentStageName = Application.loadedLevelName;
	}

	public void DefeatBoss()
	{
		SaveManager.Instance.CompleteStage(stage);
		// Leaves time for the boss's death before the mission complete animation.
		Invoke("EndStage", 2f);
	}

	void EndStage()
	{
		ScreenManager.Instance.screenIngame.EndStageAnimation();
	}

	// Sent by name after the end-game dialogue.
	void GameOverAnimation()
	{
		ScreenManager.Instance.Show(ScreenManager.Instance.screenCreditsGameOver);
	}
}
