// Stands in for Unity's engine: ParticleSystem (a state holder; emits nothing).
namespace UnityEngine
{
	public class ParticleSystem : Component
	{
		public struct MinMaxCurve
		{
			public float constantMax;

			public MinMaxCurve(float constant)
			{
				constantMax = constant;
			}

			public static implicit operator MinMaxCurve(float constant) => new MinMaxCurve(constant);
		}

		/// <summary>A view of the system's main settings, as Unity's module struct is.</summary>
		public struct MainModule
		{
			private readonly ParticleSystem system;

			internal MainModule(ParticleSystem system)
			{
				this.system = system;
			}

			public float duration { get => system.duration; set => system.duration = value; }
			public MinMaxCurve startDelay { get => system.startDelay; set => system.startDelay = value; }
			public MinMaxCurve startLifetime { get => system.startLifetime; set => system.startLifetime = value; }
		}

		private float duration = 5f;
		private MinMaxCurve startDelay;
		private MinMaxCurve startLifetime = 5f;

		public MainModule main => new MainModule(this);

		/// <summary>
		/// Play, Stop and Clear do nothing in this stub, unlike Unity, which emits, stops and
		/// removes particles.
		/// </summary>
		public void Play(bool withChildren = true) { }
		public void Stop(bool withChildren = true) { }
		public void Clear(bool withChildren = true) { }
	}
}
