// Stand-in for the Unity engine's sound and effect components. Nothing is heard or drawn: an
// AudioSource plays for its clip's length (always, when looped), and the renderers and particle
// emitters keep the values set on them.
namespace UnityEngine
{
	/// <summary>
	/// Only AudioSource has behaviour: Play and Stop set a flag that isPlaying checks against
	/// Time.time and the clip's length.
	/// </summary>
	public class AudioClip : Object
	{
		public float length;

		public AudioClip(string name, float length)
		{
			this.name = name;
			this.length = length;
		}
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool loop;
		private bool playing;
		private float startedAt;

		public void Play()
		{
			playing = clip != null;
			startedAt = Time.time;
		}

		public void Stop()
		{
			playing = false;
		}

		/// <summary>
		/// Does nothing in this stub; Unity plays the given clip once.
		/// </summary>
		public void PlayOneShot(AudioClip oneShot, float volumeScale)
		{
		}

		public bool isPlaying
		{
			get { return playing && (loop || Time.time - startedAt < clip.length); }
		}
	}

	public class Material
	{
		public Color color = new Color(1f, 1f, 1f);
	}

	public class Renderer : Component
	{
		private Material ownMaterial;

		public Material material
		{
			get { return ownMaterial ?? (ownMaterial = new Material()); }
		}
	}

	public class LineRenderer : Renderer
	{
		public Color startColor;
		public Color endColor;
		public float startWidth;
		public float endWidth;
		public Vector3[] positions = new Vector3[0];

		public void SetColors(Color start, Color end)
		{
			startColor = start;
			endColor = end;
		}

		public void SetWidth(float start, float end)
		{
			startWidth = start;
			endWidth = end;
		}

		public void SetVertexCount(int count)
		{
			System.Array.Resize(ref positions, count);
		}

		public void SetPosition(int index, Vector3 position)
		{
			positions[index] = position;
		}
	}

	public class TrailRenderer : Renderer
	{
		public float startWidth;
		public float endWidth;
	}

	public class ParticleEmitter : Component
	{
		public bool emit = true;
		public float minSize;
		public float maxSize;
		public float minEnergy;
		public float maxEnergy;
		public float minEmission;
		public float maxEmission;
		public Vector3 worldVelocity;
	}
}
