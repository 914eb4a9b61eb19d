// Stand-in for the Unity engine's sound and drawing components. Nothing is played or drawn: each
// keeps what the scripts asked of it (clips played, mixer values, text, triggers, emits) so that the
// host can show it and the tests can read it.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class AudioClip : Object
	{
		public float length;

		/// <summary>A named clip of that many seconds; the host's stand-in for an imported sound.</summary>
		public static AudioClip Create(string name, float length)
		{
			return new AudioClip { name = name, length = length };
		}
	}

	public enum AudioRolloffMode
	{
		Logarithmic,
		Linear
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public bool playOnAwake = true;
		public float spatialBlend;
		public AudioRolloffMode rolloffMode;
		public float minDistance = 1f;
		public float maxDistance = 500f;
		public Audio.AudioMixerGroup outputAudioMixerGroup;
		/// <summary>Seconds into the clip; advances while it plays.</summary>
		public float time;
		public bool isPlaying { get; private set; }
		/// <summary>Every clip this source was asked to play, in order.</summary>
		public readonly List<AudioClip> played = new List<AudioClip>();

		public void Play()
		{
			isPlaying = clip != null;
			played.Add(clip);
		}

		public void PlayOneShot(AudioClip clip, float volumeScale)
		{
			played.Add(clip);
		}

		void Awake()
		{
			if (playOnAwake && clip != null) Play();
		}

		void Update()
		{
			if (!isPlaying) return;
			time += Engine.FrameTime;
			if (time < clip.length) return;
			time = 0;
			isPlaying = false;
		}
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public Material material = new Material();

		/// <summary>A unit cube at the transform's position, scaled by the transform.</summary>
		public Bounds bounds { get { return new Bounds(transform.position, transform.lossyScale); } }
	}

	public class Material : Object
	{
		public Vector2 mainTextureOffset;
		readonly Dictionary<string, float> floats = new Dictionary<string, float>();

		public void SetFloat(string name, float value)
		{
			floats[name] = value;
		}
	}

	public class TextMesh : Component
	{
		public string text = string.Empty;
		public Color color = Color.white;
	}

	public class Camera : Behaviour
	{
		public float fieldOfView = 60f;
		public float aspect { get { return (float)Screen.width / Screen.height; } }
		public float nearClipPlane = 0.3f;
		public float farClipPlane = 1000f;

		/// <summary>The first active camera.</summary>
		public static Camera main
		{
			get
			{
				return Engine.objects.Where(o => o.activeInHierarchy).Select(o => o.GetComponent<Camera>())
					.FirstOrDefault(c => c != null && c.enabled);
			}
		}
	}

	public class Animator : Component
	{
		public readonly List<string> triggers = new List<string>();

		public void SetTrigger(string name)
		{
			triggers.Add(name);
		}
	}

	public class Animation : Component
	{
	}

	public class ParticleEmitter : Component
	{
		public int emitted;

		public void Emit()
		{
			emitted++;
		}
	}

	public class Texture2D : Object
	{
	}

	public class Mesh : Object
	{
	}
}

namespace UnityEngine.Audio
{
	public class AudioMixerGroup : Object
	{
	}

	public class AudioMixer : Object
	{
		readonly Dictionary<string, float> values = new Dictionary<string, float>();

		public bool SetFloat(string name, float value)
		{
			values[name] = value;
			return true;
		}

		public bool GetFloat(string name, out float value)
		{
			return values.TryGetValue(name, out value);
		}
	}
}
