using UnityEngine;

/// <summary>
/// Keeps the furthest stage reached in PlayerPrefs; kept across levels.
/// </summary>
public class SaveManager : MonoBehaviour
{
	public static SaveManager Instance;

	public static string urlGooglePlay = "https://play.google.com/store/apps";

	public int currentStage = 1;

	void Awake()
	{
		Instance = this;
		DontDestroyOnLoad(gameObject);
		currentStage = PlayerPrefs.GetInt("currentStage", 1);
	}

	/// <summary>
	/// Moves currentStage on only when the furthest stage is the one beaten.
	/// </summary>
	public void CompleteStage(int stage)
	{
		if(stage == currentStage)
			SaveStage(currentStage + 1);
	}

	public void NewGame()
	{
		SaveStage(1);
	}

	void SaveStage(int stage)
	{
		currentStage = stage;
		PlayerPrefs.SetInt("currentStage", currentStage);
		PlayerPrefs.Save();
	}
}
