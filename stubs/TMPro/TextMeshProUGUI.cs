// Stand-in for TextMesh Pro's TMPro.TextMeshProUGUI (the plug-in can't be had here): a UI text component that keeps its text; it draws nothing.
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
	/// <summary>
	/// A TextMesh Pro text on a UI canvas. It keeps the text it is given; colour comes from Graphic.
	/// </summary>
	public class TextMeshProUGUI : MaskableGraphic
	{
		#region Fields
		[SerializeField] protected string m_text = "";
		#endregion

		#region Properties
		/// <summary>The text shown. Setting a different text marks the mesh to be rebuilt.</summary>
		public virtual string text
		{
			get { return m_text; }
			set
			{
				if (m_text == value) return;
				m_text = value;
				SetVerticesDirty();
			}
		}
		#endregion
	}
}
