// Plain stand-in for the Unity engine (UnityEngine): the built-in components and assets the game's scripts use.
// Bodies move by velocity and gravity in the host's fixed step; contacts are not computed (the host sends them).
using System.Linq;

namespace UnityEngine
{
	public class Rigidbody2D : Component
	{
		public Vector2 velocity;
		public float gravityScale = 1;
		public bool isKinematic, fixedAngle;
		internal Vector2 force;

		public Vector2 position
		{
			get { return transform.position; }
			set { transform.position = new Vector3(value.x, value.y, transform.position.z); }
		}
		/// <summary>
		/// Moves the body at once, while Unity's MovePosition moves it during the next physics
		/// step.
		/// </summary>
		public void MovePosition(Vector2 p) { position = p; }
		public void AddForce(Vector2 f) { force += f; }

		internal void Step(float dt)
		{
			if (isKinematic) return;
			velocity += (Physics2D.gravity * gravityScale + force) * dt;
			force = Vector2.zero;
			position += velocity * dt;
		}
	}

	public class Collider2D : Behaviour
	{
		public bool isTrigger;
	}

	public class CircleCollider2D : Collider2D
	{
		public float radius = 0.5f;
	}

	public class BoxCollider2D : Collider2D
	{
		public Vector2 size = Vector2.one;
	}

	public class Collider : Behaviour
	{
		public bool isTrigger;
	}

	public class BoxCollider : Collider
	{
		public Vector3 size = Vector3.one;
	}

	/// <summary>What the host passes with OnCollisionEnter2D.</summary>
	public class Collision2D
	{
		public GameObject gameObject { get; private set; }
		public Collision2D(GameObject other) { gameObject = other; }
	}

	public static class Physics
	{
		public static Vector3 gravity = new Vector3(0, -9.81f, 0);
	}

	public static class Physics2D
	{
		public static Vector2 gravity = new Vector2(0, -9.81f);
	}

	/// <summary>Plays for its duration (for ever when it loops); nothing is drawn.</summary>
	public class ParticleSystem : Component
	{
		public float duration = 1;
		public bool loop;
		bool playing;
		double startTime;

		/// <summary>
		/// False once duration has passed since Play, while Unity keeps it true as long as emitted
		/// particles live.
		/// </summary>
		public bool isPlaying { get { return playing && (loop || Engine.time - startTime < duration); } }
		public void Play() { playing = true; startTime = Engine.time; }
		public void Stop() { playing = false; }
	}

	public class Animator : Behaviour
	{
		public string currentState;
		public void Play(string stateName) { currentState = stateName; }
	}

	public class Material : Object
	{
		public Color color = Color.white;
	}

	public class Renderer : Component
	{
		public Material sharedMaterial = new Material();
	}

	public class SpriteRenderer : Renderer
	{
		public Color color = Color.white;
	}

	public class AudioClip : Object { }

	public struct Keyframe
	{
		public float time, value;
		public Keyframe(float time, float value) { this.time = time; this.value = value; }
	}

	/// <summary>Evaluates linearly between its keys.</summary>
	public class AnimationCurve
	{
		public Keyframe[] keys;
		public AnimationCurve(params Keyframe[] keys) { this.keys = keys.OrderBy(k => k.time).ToArray(); }
		public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
		{
			return new AnimationCurve(new Keyframe(timeStart, valueStart), new Keyframe(timeEnd, valueEnd));
		}

		/// <summary>
		/// Unity interpolates with the keys' tangents, so its values between keys differ from
		/// these.
		/// </summary>
		public float Evaluate(float time)
		{
			if (keys.Length == 0) return 0;
			if (time <= keys[0].time) return keys[0].value;
			for (int i = 1; i < keys.Length; i++)
				if (time <= keys[i].time)
				{
					Keyframe a = keys[i - 1], b = keys[i];
					return a.value + (b.value - a.value) * (time - a.time) / (b.time - a.time);
				}
			return keys[keys.Length - 1].value;
		}
	}
}
