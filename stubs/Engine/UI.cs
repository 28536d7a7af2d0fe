// Stand-in for the Unity engine: UI (Canvas, Graphic, Text, Image, RawImage, Selectable, Button) and UnityEvent; nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events {
	public delegate void UnityAction();
	internal interface IEventHolder { void CopyEvents(); }

	/// <summary>Runtime listeners; an exception from one is logged and counted, the others still run.</summary>
	public abstract class UnityEventBase {
		internal readonly List<Delegate> listeners = new List<Delegate>();
		public void RemoveAllListeners() => listeners.Clear();
		/// <summary>
		/// Always 0 here because the stub keeps no listeners set in the Inspector, which Unity
		/// counts.
		/// </summary>
		public int GetPersistentEventCount() => 0;
		public int ListenerCount => listeners.Count;
		protected void Fire(params object[] args) {
			foreach (Delegate d in listeners.ToArray()) {
				try { d.DynamicInvoke(args); }
				catch (System.Reflection.TargetInvocationException e) { Engine.Fail(e.InnerException ?? e); }
			}
		}
		internal UnityEventBase CopyTo(UnityEventBase e) { e.listeners.AddRange(listeners); return e; }
	}
	public class UnityEvent : UnityEventBase {
		public void AddListener(UnityAction call) => listeners.Add(call);
		public void RemoveListener(UnityAction call) => listeners.Remove(call);
		public void Invoke() => Fire();
	}
}

namespace UnityEngine {
	public enum RenderMode { ScreenSpaceOverlay, ScreenSpaceCamera, WorldSpace }
	public class Canvas : Behaviour {
		public RenderMode renderMode { get; set; }
		public Camera worldCamera { get; set; }
		public int sortingOrder { get; set; }
		public string sortingLayerName { get; set; } = "Default";
	}
}

namespace UnityEngine.UI {
	using UnityEngine.Events;

	/// <summary>Anything drawn in the UI; adding one gives the object a RectTransform.</summary>
	public class Graphic : MonoBehaviour {
		public virtual Color color { get; set; } = Color.white;
		public bool raycastTarget { get; set; } = true;
		public RectTransform rectTransform => transform as RectTransform;
		public virtual void SetNativeSize() { }
	}
	public class MaskableGraphic : Graphic { }

	public class Text : MaskableGraphic {
		public string text { get; set; } = "";
		public int fontSize { get; set; } = 14;
	}

	public class Image : MaskableGraphic {
		public enum Type { Simple, Sliced, Tiled, Filled }
		public Sprite sprite { get; set; }
		public Type type { get; set; }
		public float fillAmount { get; set; } = 1f;
		public bool preserveAspect { get; set; }
		/// <summary>The RectTransform takes the sprite's pixel size.</summary>
		public override void SetNativeSize() { if (sprite != null && rectTransform != null) rectTransform.sizeDelta = sprite.rect.size; }
	}

	public class RawImage : MaskableGraphic {
		public Texture texture { get; set; }
		public override void SetNativeSize() { if (texture != null && rectTransform != null) rectTransform.sizeDelta = new Vector2(texture.width, texture.height); }
	}

	public struct SpriteState {
		public Sprite highlightedSprite { get; set; }
		public Sprite pressedSprite { get; set; }
		public Sprite selectedSprite { get; set; }
		public Sprite disabledSprite { get; set; }
	}

	public class Selectable : MonoBehaviour {
		public enum Transition { None, ColorTint, SpriteSwap, Animation }
		public bool interactable { get; set; } = true;
		public Transition transition { get; set; } = Transition.ColorTint;
		public SpriteState spriteState { get; set; }
		Graphic target;
		/// <summary>The target graphic; by default the Image on the same object.</summary>
		public Graphic targetGraphic { get => target ? target : GetComponent<Image>(); set => target = value; }
		public Image image { get => targetGraphic as Image; set => target = value; }
		public bool IsInteractable() => interactable && enabled;
	}

	public class Button : Selectable, IEventHolder {
		public class ButtonClickedEvent : UnityEvent { }
		public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();
		void IEventHolder.CopyEvents() => onClick = (ButtonClickedEvent)onClick.CopyTo(new ButtonClickedEvent());
	}

}
