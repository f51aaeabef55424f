// Stand-in for the Unity engine (UnityEngine): plain behaviour for the game's calls; not Unity's code.
using System;

namespace UnityEngine
{
	// Holds its values and a playing flag; no particles are simulated (SetParticles stores what it is given).
	[RequireComponent(typeof(ParticleSystemRenderer))]
	public sealed class ParticleSystem : Component
	{
		public struct Particle
		{
			public float size { get; set; }
		}

		bool playing;
		Particle[] particles = new Particle[0];

		public bool isPlaying { get { return playing; } }
		public Color startColor { get; set; } = Color.white;
		public float startSize { get; set; } = 1f;
		public float duration { get; set; } = 5f;
		public float gravityModifier { get; set; }
		public int maxParticles { get; set; } = 1000;

		void Each(bool withChildren, Action<ParticleSystem> act)
		{
			if (!withChildren) { act(this); return; }
			foreach (ParticleSystem p in GetComponentsInChildren<ParticleSystem>(true)) act(p);
		}

		public void Play() { Play(true); }
		public void Play(bool withChildren) { Each(withChildren, p => p.playing = true); }
		public void Stop() { Stop(true); }
		public void Stop(bool withChildren) { Each(withChildren, p => p.playing = false); }
		public void Clear() { Clear(true); }
		public void Clear(bool withChildren) { Each(withChildren, p => p.particles = new Particle[0]); }

		public int GetParticles(Particle[] buffer)
		{
			int n = Math.Min(buffer.Length, particles.Length);
			Array.Copy(particles, buffer, n);
			return n;
		}
		public void SetParticles(Particle[] buffer, int size)
		{
			size = Math.Max(0, Math.Min(size, Math.Min(buffer.Length, maxParticles)));
			particles = new Particle[size];
			Array.Copy(buffer, particles, size);
		}
	}
}
