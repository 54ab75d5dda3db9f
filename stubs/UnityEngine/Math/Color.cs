// Stand-in for the Unity engine's UnityEngine.Color (the engine can't be had here): real RGBA float colour math.
using System;
using System.Globalization;

namespace UnityEngine
{
	/// <summary>
	/// An RGBA colour with components in [0, 1], as the engine's Color.
	/// </summary>
	[Serializable]
	public struct Color : IEquatable<Color>, IFormattable
	{
		#region Fields

		public float r;
		public float g;
		public float b;
		public float a;

		#endregion

		#region Constructors

		public Color(float r, float g, float b, float a)
		{
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}

		public Color(float r, float g, float b)
		{
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = 1f;
		}

		#endregion

		#region Static values

		public static Color red { get { return new Color(1f, 0f, 0f, 1f); } }
		public static Color green { get { return new Color(0f, 1f, 0f, 1f); } }
		public static Color blue { get { return new Color(0f, 0f, 1f, 1f); } }
		public static Color white { get { return new Color(1f, 1f, 1f, 1f); } }
		public static Color black { get { return new Color(0f, 0f, 0f, 1f); } }
		public static Color yellow { get { return new Color(1f, 0.921568632f, 0.0156862754f, 1f); } }
		public static Color cyan { get { return new Color(0f, 1f, 1f, 1f); } }
		public static Color magenta { get { return new Color(1f, 0f, 1f, 1f); } }
		public static Color gray { get { return new Color(0.5f, 0.5f, 0.5f, 1f); } }
		public static Color grey { get { return new Color(0.5f, 0.5f, 0.5f, 1f); } }
		public static Color clear { get { return new Color(0f, 0f, 0f, 0f); } }

		#endregion

		#region Properties

		/// <summary>
		/// Perceived brightness of the colour.
		/// </summary>
		public float grayscale { get { return 0.299f * r + 0.587f * g + 0.114f * b; } }

		/// <summary>
		/// The largest of r, g and b.
		/// </summary>
		public float maxColorComponent { get { return Math.Max(Math.Max(r, g), b); } }

		#endregion

		#region Methods

		public static Color Lerp(Color a, Color b, float t) { return LerpUnclamped(a, b, Mathf.Clamp01(t)); }

		public static Color LerpUnclamped(Color a, Color b, float t)
		{
			return new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t);
		}

		/// <summary>
		/// Hue, saturation and value (each in [0, 1]) of an RGB colour.
		/// </summary>
		public static void RGBToHSV(Color rgbColor, out float H, out float S, out float V)
		{
			float max = rgbColor.maxColorComponent;
			float min = Math.Min(Math.Min(rgbColor.r, rgbColor.g), rgbColor.b);
			float delta = max - min;
			V = max;
			S = max > 0f ? delta / max : 0f;
			if (delta <= 0f)
			{
				H = 0f;
				return;
			}
			float h;
			if (max == rgbColor.r)
				h = (rgbColor.g - rgbColor.b) / delta;
			else if (max == rgbColor.g)
				h = 2f + (rgbColor.b - rgbColor.r) / delta;
			else
				h = 4f + (rgbColor.r - rgbColor.g) / delta;
			h /= 6f;
			if (h < 0f)
				h += 1f;
			H = h;
		}

		public static Color HSVToRGB(float H, float S, float V) { return HSVToRGB(H, S, V, true); }

		/// <summary>
		/// The opaque RGB colour of hue, saturation and value (each in [0, 1]); with hdr false the
		/// result is clamped to [0, 1].
		/// </summary>
		public static Color HSVToRGB(float H, float S, float V, bool hdr)
		{
			Color c = new Color(V, V, V, 1f);
			if (S > 0f)
			{
				float h = (H - (float)Math.Floor(H)) * 6f;
				int sector = (int)Math.Floor(h);
				float f = h - sector;
				float p = V * (1f - S);
				float q = V * (1f - S * f);
				float t = V * (1f - S * (1f - f));
				switch (sector % 6)
				{
					case 0: c = new Color(V, t, p, 1f); break;
					case 1: c = new Color(q, V, p, 1f); break;
					case 2: c = new Color(p, V, t, 1f); break;
					case 3: c = new Color(p, q, V, 1f); break;
					case 4: c = new Color(t, p, V, 1f); break;
					default: c = new Color(V, p, q, 1f); break;
				}
			}
			if (!hdr)
			{
				c.r = Mathf.Clamp01(c.r);
				c.g = Mathf.Clamp01(c.g);
				c.b = Mathf.Clamp01(c.b);
			}
			return c;
		}

		#endregion

		#region Operators

		public static Color operator +(Color a, Color b) { return new Color(a.r + b.r, a.g + b.g, a.b + b.b, a.a + b.a); }
		public static Color operator -(Color a, Color b) { return new Color(a.r - b.r, a.g - b.g, a.b - b.b, a.a - b.a); }
		public static Color operator *(Color a, Color b) { return new Color(a.r * b.r, a.g * b.g, a.b * b.b, a.a * b.a); }
		public static Color operator *(Color a, float f) { return new Color(a.r * f, a.g * f, a.b * f, a.a * f); }
		public static Color operator *(float f, Color a) { return new Color(a.r * f, a.g * f, a.b * f, a.a * f); }
		public static Color operator /(Color a, float f) { return new Color(a.r / f, a.g / f, a.b / f, a.a / f); }

		/// <summary>
		/// Approximate equality, as the engine's (compared as a 4D vector within 1e-5).
		/// </summary>
		public static bool operator ==(Color lhs, Color rhs)
		{
			float dr = lhs.r - rhs.r, dg = lhs.g - rhs.g, db = lhs.b - rhs.b, da = lhs.a - rhs.a;
			return dr * dr + dg * dg + db * db + da * da < 9.99999944E-11f;
		}

		public static bool operator !=(Color lhs, Color rhs) { return !(lhs == rhs); }

		#endregion

		#region Object

		public override bool Equals(object other) { return other is Color && Equals((Color)other); }
		/// <summary>
		/// Compares with float ==, so a colour holding NaN never equals itself, while Unity
		/// compares each component with float.Equals, which treats NaN as equal to NaN.
		/// </summary>
		public bool Equals(Color other) { return r == other.r && g == other.g && b == other.b && a == other.a; }
		public override int GetHashCode() { return r.GetHashCode() ^ (g.GetHashCode() << 2) ^ (b.GetHashCode() >> 2) ^ (a.GetHashCode() >> 1); }

		/// <summary>
		/// "RGBA(r, g, b, a)" with three decimals, as the engine prints it.
		/// </summary>
		public override string ToString() { return ToString(null, null); }
		public string ToString(string format) { return ToString(format, null); }

		public string ToString(string format, IFormatProvider formatProvider)
		{
			if (string.IsNullOrEmpty(format))
				format = "F3";
			if (formatProvider == null)
				formatProvider = CultureInfo.InvariantCulture.NumberFormat;
			return string.Format("RGBA({0}, {1}, {2}, {3})", r.ToString(format, formatProvider), g.ToString(format, formatProvider), b.ToString(format, formatProvider), a.ToString(format, formatProvider));
		}

		#endregion
	}
}
