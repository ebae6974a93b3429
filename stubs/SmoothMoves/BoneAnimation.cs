// Plain stand-in for the SmoothMoves bone animation renderer: keeps the playing and queued clip, draws nothing.
using System.Collections.Generic;
using UnityEngine;

namespace SmoothMoves
{
	public class AnimationStateSM
	{
		public float speed = 1f;
		public float length = 1f;
	}

	public class BoneAnimation : MonoBehaviour
	{
		public Color mMeshColor = Color.white;
		public string playingClip, queuedClip;
		Dictionary<string, AnimationStateSM> states = new Dictionary<string, AnimationStateSM>();
		Renderer meshRenderer;
		float clipTime;

		public AnimationStateSM this[string clip]
		{
			get
			{
				AnimationStateSM state;
				if (!states.TryGetValue(clip, out state)) states[clip] = state = new AnimationStateSM();
				return state;
			}
		}

		public Renderer mRenderer
		{
			get
			{
				if (meshRenderer == null)
				{
					meshRenderer = GetComponent<Renderer>();
					if (meshRenderer == null) meshRenderer = gameObject.AddComponent<Renderer>();
				}
				if (meshRenderer.sharedMaterial == null) meshRenderer.sharedMaterial = new Material();
				return meshRenderer;
			}
		}

		public Material sharedMaterial { get { return mRenderer.sharedMaterial; } }

		public void Play(string clip) { playingClip = clip; queuedClip = null; clipTime = 0; }

		/// <summary>
		/// Switches at once with no blend, where SmoothMoves fades between the clips over time.
		/// </summary>
		public void CrossFade(string clip) { Play(clip); }

		public void PlayQueued(string clip)
		{
			if (playingClip == null) Play(clip);
			else queuedClip = clip;
		}

		public void CrossFadeQueued(string clip) { PlayQueued(clip); }

		public bool IsPlaying(string clip) { return playingClip == clip; }

		// The queued clip waits for the current one only.
		public void Stop(string clip)
		{
			if (playingClip == clip) { playingClip = queuedClip; queuedClip = null; clipTime = 0; }
		}

		public Transform GetBoneTransform(string boneName) { return FindBone(transform, boneName); }

		static Transform FindBone(Transform parent, string boneName)
		{
			for (int i = 0; i < parent.childCount; i++)
			{
				Transform child = parent.GetChild(i);
				if (child.name == boneName) return child;
				Transform found = FindBone(child, boneName);
				if (found != null) return found;
			}
			return null;
		}

		void Update()
		{
			if (queuedClip == null) return;
			clipTime += Time.deltaTime * this[playingClip].speed;
			if (clipTime >= this[playingClip].length) Play(queuedClip);
		}
	}
}
