// Stand-in for the engine's UI (UnityEngine.UI graphics, masks, scroll views and layout groups, Canvas, CanvasGroup, EventSystems.UIBehaviour): components that hold what is set; no layout or drawing.
using UnityEngine.UI;

namespace UnityEngine.EventSystems {
	/// <summary>Base of the UI components.</summary>
	public abstract class UIBehaviour : MonoBehaviour { }
}

namespace UnityEngine {
	[RequireComponent(typeof(RectTransform))]
	public sealed class Canvas : Behaviour {
		/// <summary>Layout is not computed, so there is nothing to bring up to date.</summary>
		public static void ForceUpdateCanvases() { }
	}

	public sealed class CanvasGroup : Behaviour {
		public float alpha { get; set; } = 1f;
	}
}

namespace UnityEngine.UI {
	[RequireComponent(typeof(RectTransform))]
	public abstract class Graphic : EventSystems.UIBehaviour {
		private Color _color = Color.white;

		public virtual Color color { get { return _color; } set { _color = value; } }
		public virtual Material material { get; set; }
		public RectTransform rectTransform { get { return transform as RectTransform; } }

		public virtual void SetNativeSize() { }
	}

	public abstract class MaskableGraphic : Graphic { }

	public class Image : MaskableGraphic {
		public Sprite sprite { get; set; }
		public float fillAmount { get; set; } = 1f;

		/// <summary>Sizes the rectangle to the sprite's.</summary>
		public override void SetNativeSize() {
			if (sprite is not null && rectTransform is not null) rectTransform.sizeDelta = sprite.rect.size;
		}
	}

	public class RawImage : MaskableGraphic {
		public Texture texture { get; set; }
	}

	public class Text : MaskableGraphic {
		public string text { get; set; } = "";
	}

	[RequireComponent(typeof(RectTransform))]
	public class Mask : EventSystems.UIBehaviour {
		public bool showMaskGraphic { get; set; } = true;
	}

	/// <summary>The content is set by the host (the scroll view's child); the position is held, not computed.</summary>
	[RequireComponent(typeof(RectTransform))]
	public class ScrollRect : EventSystems.UIBehaviour {
		public RectTransform content { get; set; }
		public float verticalNormalizedPosition { get; set; } = 1f;
	}

	[RequireComponent(typeof(RectTransform))]
	public abstract class LayoutGroup : EventSystems.UIBehaviour { }

	public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup { }

	public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup { }

	public class GridLayoutGroup : LayoutGroup {
		public Vector2 cellSize { get; set; } = new Vector2(100f, 100f);
		public Vector2 spacing { get; set; } = Vector2.zero;
	}
}
