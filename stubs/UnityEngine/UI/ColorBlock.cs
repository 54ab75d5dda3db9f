// Stand-in for the Unity engine's UnityEngine.UI.ColorBlock and SpriteState (the engine can't be had here).
using System;

namespace UnityEngine.UI
{
	/// <summary> The tints of a Selectable's states. </summary>
	[Serializable]
	public struct ColorBlock : IEquatable<ColorBlock>
	{
		public Color normalColor { get; set; }
		public Color highlightedColor { get; set; }
		public Color pressedColor { get; set; }
		public Color selectedColor { get; set; }
		public Color disabledColor { get; set; }
		public float colorMultiplier { get; set; }
		public float fadeDuration { get; set; }

		/// <summary> The engine's default tints. </summary>
		public static ColorBlock defaultColorBlock
		{
			get
			{
				return new ColorBlock
				{
					normalColor = new Color32(255, 255, 255, 255),
					highlightedColor = new Color32(245, 245, 245, 255),
					pressedColor = new Color32(200, 200, 200, 255),
					selectedColor = new Color32(245, 245, 245, 255),
					disabledColor = new Color32(200, 200, 200, 128),
					colorMultiplier = 1.0f,
					fadeDuration = 0.1f
				};
			}
		}

		public bool Equals(ColorBlock other)
		{
			return normalColor == other.normalColor && highlightedColor == other.highlightedColor && pressedColor == other.pressedColor
				&& selectedColor == other.selectedColor && disabledColor == other.disabledColor
				&& colorMultiplier == other.colorMultiplier && fadeDuration == other.fadeDuration;
		}

		public override bool Equals(object obj) { return obj is ColorBlock && Equals((ColorBlock)obj); }
		/// <summary>
		/// Mixes only the normal, pressed and disabled colours, so equal blocks always hash alike,
		/// though blocks that differ in other fields can collide; Unity instead uses the default
		/// struct hash here.
		/// </summary>
		public override int GetHashCode() { return normalColor.GetHashCode() ^ pressedColor.GetHashCode() ^ disabledColor.GetHashCode(); }
		public static bool operator ==(ColorBlock a, ColorBlock b) { return a.Equals(b); }
		public static bool operator !=(ColorBlock a, ColorBlock b) { return !a.Equals(b); }
	}

	/// <summary> The sprites of a Selectable's states (sprite-swap transition). </summary>
	[Serializable]
	public struct SpriteState
	{
		public Sprite highlightedSprite { get; set; }
		public Sprite pressedSprite { get; set; }
		public Sprite selectedSprite { get; set; }
		public Sprite disabledSprite { get; set; }
	}
}
