// Stand-in for the Unity engine's UnityEngine.AudioClip (the engine can't be had here): a sound
// asset's name and length, with no samples played.
namespace UnityEngine
{
	/// <summary>
	/// A sound asset.
	/// </summary>
	public sealed class AudioClip : Object
	{
		#region Constructors

		private AudioClip()
		{
		}

		#endregion

		#region Properties

		/// <summary>
		/// Length in samples per channel.
		/// </summary>
		public int samples { get; private set; }

		public int channels { get; private set; }

		/// <summary>
		/// Samples per second.
		/// </summary>
		public int frequency { get; private set; }

		/// <summary>
		/// Length in seconds (samples over frequency); 0 for an empty clip.
		/// </summary>
		public float length { get { return frequency > 0 ? (float)samples / frequency : 0f; } }

		#endregion

		#region Methods

		/// <summary>
		/// A clip of the given length in samples per channel.
		/// </summary>
		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
		{
			AudioClip clip = new AudioClip();
			clip.name = name;
			clip.samples = lengthSamples;
			clip.channels = channels;
			clip.frequency = frequency;
			return clip;
		}

		#endregion
	}
}
