/*
 * Holds the scene-assigned music clips; Instance is the most recently awakened one.
 */
using UnityEngine;

public class MusicFiles : MonoBehaviour
{
	public static MusicFiles Instance;

	public AudioClip musicMenu;
	public AudioClip musicBoss1, musicBoss2, musicBoss3, musicBoss4, musicBoss5, musicBoss6, musicBoss7;
	public AudioClip musicCredits;

	void Awake()
	{
		Instance = this;
	}
}
