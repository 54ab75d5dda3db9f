// Stand-in for the Unity engine's UnityEngine.UI.Text (the engine can't be had here): keeps the text and
// its settings, and lays it out plainly: half a font size per narrow character, a full one per wide
// (CJK, Hangul) character, a font size times the line spacing per line, wrapping at the rectangle's width.
using System.Collections.Generic;

namespace UnityEngine.UI
{
	/// <summary> A UI text label. </summary>
	public class Text : MaskableGraphic, ILayoutElement
	{
		protected string m_Text = string.Empty;

		private Font m_Font;
		private int m_FontSize = 14;
		private FontStyle m_FontStyle = FontStyle.Normal;
		private TextAnchor m_Alignment = TextAnchor.UpperLeft;
		private bool m_RichText = true;
		private bool m_BestFit;
		private int m_MinSize = 10;
		private int m_MaxSize = 40;
		private HorizontalWrapMode m_HorizontalOverflow = HorizontalWrapMode.Wrap;
		private VerticalWrapMode m_VerticalOverflow = VerticalWrapMode.Truncate;
		private float m_LineSpacing = 1f;
		private bool m_AlignByGeometry;

		#region Properties
		/// <summary> The text shown. </summary>
		public virtual string text
		{
			get { return m_Text; }
			set
			{
				if (string.IsNullOrEmpty(value))
				{
					if (string.IsNullOrEmpty(m_Text))
						return;
					m_Text = string.Empty;
					SetVerticesDirty();
				}
				else if (m_Text != value)
				{
					m_Text = value;
					SetVerticesDirty();
					SetLayoutDirty();
				}
			}
		}

		public Font font
		{
			get { return m_Font; }
			set { if (m_Font == value) return; m_Font = value; SetAllDirty(); }
		}

		public int fontSize
		{
			get { return m_FontSize; }
			set { if (m_FontSize == value) return; m_FontSize = value; SetVerticesDirty(); SetLayoutDirty(); }
		}

		public FontStyle fontStyle
		{
			get { return m_FontStyle; }
			set { if (m_FontStyle == value) return; m_FontStyle = value; SetVerticesDirty(); SetLayoutDirty(); }
		}

		public TextAnchor alignment
		{
			get { return m_Alignment; }
			set { if (m_Alignment == value) return; m_Alignment = value; SetVerticesDirty(); SetLayoutDirty(); }
		}

		/// <summary> Whether markup tags (b, i, size, color, material, quad) are read instead of shown. </summary>
		public bool supportRichText
		{
			get { return m_RichText; }
			set { if (m_RichText == value) return; m_RichText = value; SetVerticesDirty(); SetLayoutDirty(); }
		}

		public bool resizeTextForBestFit
		{
			get { return m_BestFit; }
			set { if (m_BestFit == value) return; m_BestFit = value; SetVerticesDirty(); SetLayoutDirty(); }
		}

		public int resizeTextMinSize
		{
			get { return m_MinSize; }
			set { m_MinSize = value; SetVerticesDirty(); }
		}

		public int resizeTextMaxSize
		{
			get { return m_MaxSize; }
			set { m_MaxSize = value; SetVerticesDirty(); }
		}

		public HorizontalWrapMode horizontalOverflow
		{
			get { return m_HorizontalOverflow; }
			set { if (m_HorizontalOverflow == value) return; m_HorizontalOverflow = value; SetVerticesDirty(); SetLayoutDirty(); }
		}

		public VerticalWrapMode verticalOverflow
		{
			get { return m_VerticalOverflow; }
			set { if (m_VerticalOverflow == value) return; m_VerticalOverflow = value; SetVerticesDirty(); SetLayoutDirty(); }
		}

		public float lineSpacing
		{
			get { return m_LineSpacing; }
			set { if (m_LineSpacing == value) return; m_LineSpacing = value; SetVerticesDirty(); SetLayoutDirty(); }
		}

		public bool alignByGeometry
		{
			get { return m_AlignByGeometry; }
			set { m_AlignByGeometry = value; SetVerticesDirty(); }
		}

		/// <summary> Pixels per unit of the canvas the text is on. </summary>
		public float pixelsPerUnit
		{
			get
			{
				Canvas c = canvas;
				return c == null ? 1f : c.scaleFactor;
			}
		}
		#endregion

		#region Plain layout
		/// <summary> Height of one line. </summary>
		private float LineHeight { get { return m_FontSize * m_LineSpacing; } }

		/// <summary> True for the characters drawn a full font size wide (CJK, Hangul, full-width forms). </summary>
		private static bool IsWide(char c)
		{
			return (c >= 0x1100 && c <= 0x11FF) || (c >= 0x2E80 && c <= 0xA4CF) || (c >= 0xAC00 && c <= 0xD7A3)
				|| (c >= 0xF900 && c <= 0xFAFF) || (c >= 0xFE30 && c <= 0xFE4F) || (c >= 0xFF00 && c <= 0xFF60)
				|| (c >= 0xFFE0 && c <= 0xFFE6);
		}

		private static readonly string[] s_Tags = { "b", "i", "size", "color", "material", "quad" };

		/// <summary> Length of the markup tag starting at index i, or 0 when no tag starts there. </summary>
		private static int TagLength(string s, int i)
		{
			if (s[i] != '<')
				return 0;
			int end = s.IndexOf('>', i + 1);
			if (end < 0)
				return 0;
			string inner = s.Substring(i + 1, end - i - 1).TrimStart('/');
			for (int t = 0; t < s_Tags.Length; t++)
			{
				string tag = s_Tags[t];
				if (inner.StartsWith(tag) && (inner.Length == tag.Length || inner[tag.Length] == '=' || inner[tag.Length] == ' '))
					return end - i + 1;
			}
			return 0;
		}

		/// <summary> Reads a number attribute (name=value) of a quad tag. </summary>
		private static float QuadAttribute(string tag, string name, float fallback)
		{
			int at = tag.IndexOf(" " + name + "=");
			if (at < 0)
				return fallback;
			int start = at + name.Length + 2;
			int end = start;
			while (end < tag.Length && (char.IsDigit(tag[end]) || tag[end] == '.'))
				end++;
			float value;
			return float.TryParse(tag.Substring(start, end - start), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out value) ? value : fallback;
		}

		/// <summary>
		/// The advance of every character: half or a full font size; zero for markup, except a quad tag,
		/// whose first character takes the quad's size times its width.
		/// </summary>
		private float[] Advances(string s)
		{
			float[] advances = new float[s.Length];
			int i = 0;
			while (i < s.Length)
			{
				int tagLength = m_RichText ? TagLength(s, i) : 0;
				if (tagLength > 0)
				{
					string tag = s.Substring(i, tagLength);
					if (tag.StartsWith("<quad"))
						advances[i] = QuadAttribute(tag, "size", m_FontSize) * QuadAttribute(tag, "width", 1f);
					i += tagLength;
					continue;
				}
				char c = s[i];
				advances[i] = c == '\n' ? 0f : (IsWide(c) ? m_FontSize : m_FontSize * 0.5f);
				i++;
			}
			return advances;
		}

		/// <summary>
		/// Splits the text into lines: at every newline, and, when maxWidth is positive, before a character
		/// that would pass it (after the line's last space when it has one). Each line gets its first index and width.
		/// </summary>
		private void BuildLines(string s, float[] advances, float maxWidth, List<int> lineStarts, List<float> lineWidths)
		{
			lineStarts.Clear();
			lineWidths.Clear();
			int start = 0;
			float width = 0f;
			int lastSpace = -1;
			for (int i = 0; i < s.Length; i++)
			{
				if (maxWidth > 0f && advances[i] > 0f && width + advances[i] > maxWidth && i > start)
				{
					int breakAt = lastSpace >= start ? lastSpace + 1 : i;
					float lineWidth = 0f;
					for (int k = start; k < breakAt; k++)
						lineWidth += advances[k];
					lineStarts.Add(start);
					lineWidths.Add(lineWidth);
					start = breakAt;
					width = 0f;
					for (int k = start; k < i; k++)
						width += advances[k];
					lastSpace = -1;
				}
				width += advances[i];
				if (s[i] == ' ')
					lastSpace = i;
				if (s[i] == '\n')
				{
					lineStarts.Add(start);
					lineWidths.Add(width);
					start = i + 1;
					width = 0f;
					lastSpace = -1;
				}
			}
			lineStarts.Add(start);
			lineWidths.Add(width);
		}

		/// <summary> The wrap width: the rectangle's width when wrapping, else none. </summary>
		private float WrapWidth
		{
			get { return m_HorizontalOverflow == HorizontalWrapMode.Wrap ? rectTransform.rect.width : 0f; }
		}
		#endregion

		#region Mesh
		/// <summary>
		/// One quad (four vertices: top left, top right, bottom right, bottom left) per character of the
		/// text, markup and newlines included as quads with no width, placed line by line by the alignment.
		/// </summary>
		protected override void OnPopulateMesh(VertexHelper toFill)
		{
			toFill.Clear();
			string s = m_Text ?? string.Empty;
			if (s.Length == 0)
				return;

			float[] advances = Advances(s);
			List<int> lineStarts = new List<int>();
			List<float> lineWidths = new List<float>();
			BuildLines(s, advances, WrapWidth, lineStarts, lineWidths);

			Rect r = rectTransform.rect;
			float lineHeight = LineHeight;
			float blockHeight = lineStarts.Count * lineHeight;
			int anchor = (int)m_Alignment;
			int column = anchor % 3;
			int row = anchor / 3;
			float top = row == 0 ? r.yMax : (row == 1 ? r.center.y + blockHeight * 0.5f : r.yMin + blockHeight);
			Color32 color32 = color;

			for (int line = 0; line < lineStarts.Count; line++)
			{
				int start = lineStarts[line];
				int end = line + 1 < lineStarts.Count ? lineStarts[line + 1] : s.Length;
				float x = column == 0 ? r.xMin : (column == 1 ? r.center.x - lineWidths[line] * 0.5f : r.xMax - lineWidths[line]);
				float yTop = top - line * lineHeight;
				float yBottom = yTop - lineHeight;
				for (int i = start; i < end; i++)
				{
					float x2 = x + advances[i];
					int v = toFill.currentVertCount;
					toFill.AddVert(new Vector3(x, yTop), color32, new Vector4(0f, 1f));
					toFill.AddVert(new Vector3(x2, yTop), color32, new Vector4(1f, 1f));
					toFill.AddVert(new Vector3(x2, yBottom), color32, new Vector4(1f, 0f));
					toFill.AddVert(new Vector3(x, yBottom), color32, new Vector4(0f, 0f));
					toFill.AddTriangle(v, v + 1, v + 2);
					toFill.AddTriangle(v + 2, v + 3, v);
					x = x2;
				}
			}
		}
		#endregion

		#region ILayoutElement
		public virtual void CalculateLayoutInputHorizontal() { }
		public virtual void CalculateLayoutInputVertical() { }

		public virtual float minWidth { get { return 0f; } }

		/// <summary> Width of the longest line with no wrapping. </summary>
		public virtual float preferredWidth
		{
			get
			{
				string s = m_Text ?? string.Empty;
				if (s.Length == 0)
					return 0f;
				List<int> lineStarts = new List<int>();
				List<float> lineWidths = new List<float>();
				BuildLines(s, Advances(s), 0f, lineStarts, lineWidths);
				float max = 0f;
				for (int i = 0; i < lineWidths.Count; i++)
					max = Mathf.Max(max, lineWidths[i]);
				return max;
			}
		}

		public virtual float flexibleWidth { get { return -1f; } }

		public virtual float minHeight { get { return 0f; } }

		/// <summary> Line count (wrapped at the rectangle's width when wrapping) times the line height. </summary>
		public virtual float preferredHeight
		{
			get
			{
				string s = m_Text ?? string.Empty;
				if (s.Length == 0)
					return 0f;
				List<int> lineStarts = new List<int>();
				List<float> lineWidths = new List<float>();
				BuildLines(s, Advances(s), WrapWidth, lineStarts, lineWidths);
				return lineStarts.Count * LineHeight;
			}
		}

		public virtual float flexibleHeight { get { return -1f; } }

		public virtual int layoutPriority { get { return 0; } }
		#endregion
	}
}
