// Stand-in for the Unity engine: legacy Animation, AnimationState and AnimationClip.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum WrapMode { Once = 1, Loop = 2, PingPong = 4, Default = 0, ClampForever = 8 }

	public class AnimationClip : Object
	{
		public float length { get; internal set; }
		public WrapMode wrapMode { get; set; }
	}

	public class AnimationState
	{
		internal float m_fadeTarget, m_fadeSpeed;

		public string name { get; set; }
		public AnimationClip clip { get; internal set; }
		public float length { get { return clip != null ? clip.length : 0f; } }
		public float time { get; set; }
		public WrapMode wrapMode { get; set; }
		public bool enabled { get; set; }
		public float weight { get; set; }

		internal AnimationState Copy() { return (AnimationState)MemberwiseClone(); }
	}

	public class Animation : Behaviour
	{
		List<AnimationState> m_states = new List<AnimationState>();
		List<string> m_queue = new List<string>();

		public AnimationClip clip { get; set; }
		public bool playAutomatically { get; set; } = true;

		public bool isPlaying { get { return m_states.Exists(s => s.enabled); } }

		public AnimationState this[string name] { get { return m_states.Find(s => s.name == name); } }

		public void AddClip(AnimationClip clip, string newName)
		{
			AnimationState s = this[newName];
			if (s == null) {
				s = new AnimationState { name = newName };
				m_states.Add(s);
			}
			s.clip = clip;
			s.wrapMode = clip.wrapMode;
		}

		public bool Play()
		{
			if (clip == null) return false;
			if (this[clip.name] == null) AddClip(clip, clip.name);
			return Play(clip.name);
		}

		public bool Play(string animation)
		{
			m_queue.Clear();
			return Start(animation);
		}

		public void CrossFade(string animation, float fadeLength = 0.3f)
		{
			AnimationState target = Find(animation);
			if (target == null) return;
			m_queue.Clear();
			if (fadeLength <= 0f) {
				Start(animation);
				return;
			}
			foreach (AnimationState s in m_states) {
				if (s == target || !s.enabled) continue;
				s.m_fadeTarget = 0f;
				s.m_fadeSpeed = 1f / fadeLength;
			}
			if (!target.enabled) {
				target.enabled = true;
				target.weight = 0f;
			}
			target.m_fadeTarget = 1f;
			target.m_fadeSpeed = 1f / fadeLength;
		}

		/// <summary>
		/// Returns the named state itself and queues its name to restart once nothing plays; Unity
		/// instead plays a new copy of the state and returns that copy.
		/// </summary>
		public AnimationState PlayQueued(string animation)
		{
			AnimationState s = Find(animation);
			if (s == null) return null;
			if (isPlaying) m_queue.Add(animation);
			else Start(animation);
			return s;
		}

		bool Start(string animation)
		{
			AnimationState target = Find(animation);
			if (target == null) return false;
			foreach (AnimationState s in m_states)
				if (s != target) StopState(s);
			target.enabled = true;
			target.weight = 1f;
			target.m_fadeSpeed = 0f;
			return true;
		}

		AnimationState Find(string animation)
		{
			AnimationState s = this[animation];
			if (s == null) Debug.LogWarning("The animation state " + animation + " could not be played because it couldn't be found!");
			return s;
		}

		static void StopState(AnimationState s)
		{
			s.enabled = false;
			s.time = 0f;
			s.weight = 0f;
			s.m_fadeSpeed = 0f;
		}

		/// <summary>
		/// Advances only the time and weight of each enabled state, ending Once and Default states
		/// at their length and states that have faded out; no clip is sampled, so nothing moves,
		/// whereas Unity applies the clips to the animated objects.
		/// </summary>
		internal override void EngineTick()
		{
			float dt = Time.deltaTime;
			foreach (AnimationState s in m_states) {
				if (!s.enabled) continue;
				s.time += dt;
				WrapMode mode = s.wrapMode;
				if ((mode == WrapMode.Once || mode == WrapMode.Default) && s.time >= s.length) {
					StopState(s);
					continue;
				}
				if (s.m_fadeSpeed > 0f) {
					float step = s.m_fadeSpeed * dt;
					s.weight = Math.Abs(s.m_fadeTarget - s.weight) <= step ? s.m_fadeTarget : s.weight + Math.Sign(s.m_fadeTarget - s.weight) * step;
					if (s.weight == s.m_fadeTarget) {
						s.m_fadeSpeed = 0f;
						if (s.m_fadeTarget <= 0f) StopState(s);
					}
				}
			}
			if (m_queue.Count > 0 && !isPlaying) {
				string next = m_queue[0];
				m_queue.RemoveAt(0);
				Start(next);
			}
		}

		internal override void OnCloned(Dictionary<Object, Object> map)
		{
			List<AnimationState> states = new List<AnimationState>();
			foreach (AnimationState s in m_states) states.Add(s.Copy());
			m_states = states;
			m_queue = new List<string>(m_queue);
			if (playAutomatically && clip != null && !isPlaying) Play();
		}
	}
}
