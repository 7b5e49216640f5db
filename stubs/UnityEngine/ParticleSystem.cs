// Stand-in for UnityEngine.ParticleSystem: play state and the module settings the code sets are held; no particles are simulated.
using System;

namespace UnityEngine {
	public sealed class ParticleSystem : Component {
		[NonSerialized] private bool _playing;
		[NonSerialized] private bool _paused;
		private float _simulationSpeed = 1f;
		private MinMaxGradient _startColor = Color.white;
		private MinMaxCurve _startRotationX, _startRotationY, _startRotationZ;
		private float _shapeRadius = 1f;
		private MinMaxGradient _trailColorOverLifetime = Color.white;
		private MinMaxGradient _colorOverLifetime = Color.white;

		public bool isPaused { get { return _paused; } }
		/// <summary>Host side: true between Play and Pause or Stop.</summary>
		public bool isPlaying { get { return _playing; } }

		/// <summary>
		/// Play, Pause and Stop act on this system alone; Unity's versions also act on child
		/// particle systems by default.
		/// </summary>
		public void Play() {
			_playing = true;
			_paused = false;
		}

		public void Pause() {
			if (!_playing) return;
			_playing = false;
			_paused = true;
		}

		public void Stop() {
			// Playing ends at once here; Unity's Stop by default only stops emitting, and
			// isPlaying stays true until the live particles have died.
			_playing = false;
			_paused = false;
		}

		public MainModule main { get { return new MainModule(this); } }
		public ShapeModule shape { get { return new ShapeModule(this); } }
		public TrailModule trails { get { return new TrailModule(this); } }
		public ColorOverLifetimeModule colorOverLifetime { get { return new ColorOverLifetimeModule(this); } }

		/// <summary>Like the engine's modules, a copy still writes to (and reads from) its particle system.</summary>
		public struct MainModule {
			private readonly ParticleSystem _system;
			internal MainModule(ParticleSystem system) { _system = system; }

			public float simulationSpeed { get { return _system._simulationSpeed; } set { _system._simulationSpeed = value; } }
			public MinMaxGradient startColor { get { return _system._startColor; } set { _system._startColor = value; } }
			public MinMaxCurve startRotationX { get { return _system._startRotationX; } set { _system._startRotationX = value; } }
			public MinMaxCurve startRotationY { get { return _system._startRotationY; } set { _system._startRotationY = value; } }
			public MinMaxCurve startRotationZ { get { return _system._startRotationZ; } set { _system._startRotationZ = value; } }
		}

		public struct ShapeModule {
			private readonly ParticleSystem _system;
			internal ShapeModule(ParticleSystem system) { _system = system; }

			public float radius { get { return _system._shapeRadius; } set { _system._shapeRadius = value; } }
		}

		public struct TrailModule {
			private readonly ParticleSystem _system;
			internal TrailModule(ParticleSystem system) { _system = system; }

			public MinMaxGradient colorOverLifetime { get { return _system._trailColorOverLifetime; } set { _system._trailColorOverLifetime = value; } }
		}

		public struct ColorOverLifetimeModule {
			private readonly ParticleSystem _system;
			internal ColorOverLifetimeModule(ParticleSystem system) { _system = system; }

			public MinMaxGradient color { get { return _system._colorOverLifetime; } set { _system._colorOverLifetime = value; } }
		}

		/// <summary>A constant value (the only form the code sets).</summary>
		public struct MinMaxCurve {
			public MinMaxCurve(float constant) { this.constant = constant; }

			public float constant { get; }

			public static implicit operator MinMaxCurve(float constant) { return new MinMaxCurve(constant); }
		}

		/// <summary>A single colour or a gradient.</summary>
		public struct MinMaxGradient {
			public MinMaxGradient(Color color) {
				this.color = color;
				gradient = null;
			}

			public MinMaxGradient(Gradient gradient) {
				color = Color.white;
				this.gradient = gradient;
			}

			public Color color { get; }
			public Gradient gradient { get; }

			public static implicit operator MinMaxGradient(Color color) { return new MinMaxGradient(color); }
			public static implicit operator MinMaxGradient(Gradient gradient) { return new MinMaxGradient(gradient); }
		}
	}
}
