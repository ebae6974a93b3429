/*
 * StartWave activates every object in enemies at once; Instance is the most recently awakened one.
 */
using UnityEngine;

public class PancreasWave : MonoBehaviour
{
	public static PancreasWave Instance;

	public GameObject[] enemies;

	void Awake()
	{
		Instance = this;
	}

	public void StartWave()
	{
		foreach(GameObject enemy in enemies)
		{
			enemy.SetActive(true);
		}
	}
}
