// Stand-in for DOTween's plugin option types (DG.Tweening.Plugins.Options): names only, they type TweenerCore.
namespace DG.Tweening.Plugins.Options {
	public interface IPlugOptions { }

	public struct ColorOptions : IPlugOptions { }
	public struct FloatOptions : IPlugOptions { }
	public struct NoOptions : IPlugOptions { }
	public struct QuaternionOptions : IPlugOptions { }
	public struct VectorOptions : IPlugOptions { }
}
