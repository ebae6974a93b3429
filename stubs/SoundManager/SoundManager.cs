// Plain stand-in for the SoundManager audio plugin: plays nothing, records the music and effects asked for.
using System;
using System.Collections.Generic;
using UnityEngine;

public enum SoundDuckingSetting { DoNotDuck }

public static class SoundManager
{
	public static AudioClip music;
	public static float crossDuration;
	public static List<(string name, float pitch)> effects = new List<(string name, float pitch)>();

	static SoundManager() { Engine.Resetting += () => { music = null; crossDuration = 0; effects.Clear(); }; }

	public static void SetCrossDuration(float duration) { crossDuration = duration; }

	public static void Play(AudioClip clip, bool runOutTime = false, Action callback = null) { music = clip; }

	public static void StopMusic() { music = null; }

	public static void PlaySFX(string name, bool looping = false, float delay = 0, float volume = float.MaxValue, float pitch = float.MaxValue,
		Vector3 location = default(Vector3), Action callback = null, SoundDuckingSetting duckingSetting = SoundDuckingSetting.DoNotDuck,
		float duckVolume = 0, float duckPitch = 1)
	{
		// Keeps only the name and pitch (an unset pitch as 1); the other arguments, the callback
		// included, are ignored.
		effects.Add((name, pitch == float.MaxValue ? 1f : pitch));
	}
}
