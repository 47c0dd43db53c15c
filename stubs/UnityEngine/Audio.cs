// Stand-in for UnityEngine.AudioSource and AudioClip (Unity 4): no sound; a source knows its clip and
// whether it plays. A played clip ends after its length (divided by the pitch) unless it loops.
using System;

namespace UnityEngine
{
	public class AudioClip : Object
	{
		/// <summary>Seconds. Read-only in Unity; here the host/tests may give a clip its length (blank clips: 1 s).</summary>
		public float length { get; set; } = 1f;
	}

	public class AudioSource : Behaviour
	{
		AudioClip m_Clip;
		[NonSerialized] bool m_Playing;
		[NonSerialized] float m_Time;

		/// <summary>Changing the clip stops the source (setting the same clip again does nothing).</summary>
		public AudioClip clip { get => m_Clip; set { if (ReferenceEquals(value, m_Clip)) return; Stop(); m_Clip = value; } }
		public bool isPlaying => m_Playing;
		public float volume { get; set; } = 1f;
		public float pitch { get; set; } = 1f;
		public float pan { get; set; }
		public bool loop { get; set; }
		public bool mute { get; set; }

		/// <summary>Resumes after Pause, else starts from the beginning.</summary>
		public void Play() { m_Playing = m_Clip != null; }
		public void Stop() { m_Playing = false; m_Time = 0f; }
		public void Pause() { m_Playing = false; }

		// Unity's audio runs on its own; here the host steps it as a script message.
		void Update()
		{
			if (!m_Playing) return;
			m_Time += Time.deltaTime * Math.Abs(pitch);
			if (m_Time < m_Clip.length) return;
			if (loop && m_Clip.length > 0f) m_Time %= m_Clip.length;
			else Stop();
		}
	}
}
