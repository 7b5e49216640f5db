// Stand-in for UnityEngine.PostProcessing (the legacy v1 stack): a profile asset whose effect models are switched on and off; nothing is drawn.
using System;

namespace UnityEngine.PostProcessing {
	[Serializable]
	public abstract class PostProcessingModel {
		private bool m_Enabled;

		public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
	}

	[Serializable]
	public class AmbientOcclusionModel : PostProcessingModel { }

	[Serializable]
	public class ChromaticAberrationModel : PostProcessingModel { }

	[Serializable]
	public class MotionBlurModel : PostProcessingModel { }

	[Serializable]
	public class VignetteModel : PostProcessingModel { }

	public class PostProcessingProfile : ScriptableObject {
		public AmbientOcclusionModel ambientOcclusion = new AmbientOcclusionModel();
		public ChromaticAberrationModel chromaticAberration = new ChromaticAberrationModel();
		public MotionBlurModel motionBlur = new MotionBlurModel();
		public VignetteModel vignette = new VignetteModel();
	}
}
