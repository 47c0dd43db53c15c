// Stand-in for UnityEngine.Animation, AnimationState, AnimationClip, WrapMode and PlayMode (Unity 4, legacy
// animation): nothing is animated; an Animation holds a state per clip name and knows which ones play.
// A playing state's time advances by Time.deltaTime * speed each frame and it stops at the end of its
// clip (wrapMode stays Default: no script sets another). Fades and blends take effect at once.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum WrapMode { Default = 0 }

	public enum PlayMode { StopSameLayer = 0, StopAll = 4 }

	public class AnimationClip : Object
	{
		/// <summary>Seconds. Read-only in Unity; here the host/tests may give a clip its length (blank clips: 1 s).</summary>
		public float length { get; set; } = 1f;
	}

	public class AnimationState
	{
		public AnimationClip clip { get; internal set; }
		public string name { get; set; }
		public bool enabled { get; set; }
		public float time { get; set; }
		public float speed { get; set; } = 1f;
		public float weight { get; set; }
		public int layer { get; set; }
		public WrapMode wrapMode { get; set; }
	}

	public class Animation : Behaviour, IEnumerable
	{
		List<AnimationState> m_States = new List<AnimationState>();
		[System.NonSerialized] List<AnimationState> m_Queue = new List<AnimationState>();
		AnimationClip m_Clip;

		/// <summary>The default clip; it is one of the animation's states.</summary>
		public AnimationClip clip
		{
			get => m_Clip;
			set { m_Clip = value; if (value != null && this[value.name] == null) AddClip(value, value.name); }
		}
		public bool playAutomatically { get; set; } = true;

		public AnimationState this[string name] => m_States.Find(s => s.name == name);

		public bool isPlaying => m_States.Exists(s => s.enabled);
		public bool IsPlaying(string name) => this[name]?.enabled ?? false;
		public int GetClipCount() => m_States.Count;

		public void AddClip(AnimationClip clip, string newName)
		{
			AnimationState s = this[newName];
			if (s == null) m_States.Add(s = new AnimationState { name = newName });
			s.clip = clip;
		}

		public void RemoveClip(string clipName)
		{
			m_States.RemoveAll(s => s.name == clipName);
			m_Queue.RemoveAll(s => s.name == clipName);
		}

		public bool Play(string animation, PlayMode mode = PlayMode.StopSameLayer)
		{
			AnimationState s = this[animation];
			if (s == null) return false;
			foreach (AnimationState o in m_States)
				if (o != s && (mode == PlayMode.StopAll || o.layer == s.layer)) StopState(o);
			s.enabled = true;
			s.weight = 1f;
			return true;
		}

		public void CrossFade(string animation, float fadeLength = 0.3f, PlayMode mode = PlayMode.StopSameLayer) { Play(animation, mode); }

		public void Blend(string animation, float targetWeight = 1f, float fadeLength = 0.3f)
		{
			AnimationState s = this[animation];
			if (s == null) return;
			s.enabled = true;
			s.weight = targetWeight;
		}

		/// <summary>Plays once every other state has stopped.</summary>
		public AnimationState CrossFadeQueued(string animation, float fadeLength = 0.3f)
		{
			AnimationState s = this[animation];
			if (s == null) return null;
			if (isPlaying) m_Queue.Add(s);
			else Play(animation);
			return s;
		}

		public void Stop() { m_States.ForEach(StopState); m_Queue.Clear(); }
		public void Stop(string name) { AnimationState s = this[name]; if (s != null) StopState(s); }

		static void StopState(AnimationState s) { s.enabled = false; s.time = 0f; }

		public IEnumerator GetEnumerator() => m_States.ToArray().GetEnumerator();

		void Start()
		{
			if (playAutomatically && m_Clip != null) Play(m_Clip.name);
		}

		// Stepped by the host as a script message.
		void Update()
		{
			foreach (AnimationState s in m_States) {
				if (!s.enabled) continue;
				s.time += Time.deltaTime * s.speed;
				float len = s.clip != null ? s.clip.length : 0f;
				if (s.time >= len || s.time < 0f) StopState(s);
			}
			if (m_Queue.Count > 0 && !isPlaying) {
				AnimationState next = m_Queue[0];
				m_Queue.RemoveAt(0);
				Play(next.name);
			}
		}
	}
}
