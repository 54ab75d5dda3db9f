using System.Collections.Generic;
using UnityEngine;

namespace uTools
{
	/// <summary>
	/// Tweens a hue shift, saturation, brightness and alpha on the object's renderers (and its
	/// children's with includeChilds) through their HSV shader's properties: _Hue (shift, 0 keeps
	/// the hue), _Saturation and _Brightness (factors, 1 keeps the colour) and _Alpha (factor).
	/// Each renderer gets its own copy of its material on first use; ResetMaterial gives the
	/// renderers their original materials back.
	/// </summary>
	public class uTweenHSV : uTweener
	{
		#region Constant
		private const string PROPERTY_HUE = "_Hue";
		private const string PROPERTY_SATURATION = "_Saturation";
		private const string PROPERTY_BRIGHTNESS = "_Brightness";
		private const string PROPERTY_ALPHA = "_Alpha";
		#endregion

		#region Variable
		public float fromHue = 0f;
		public float toHue = 0f;
		public float fromSaturation = 1f;
		public float toSaturation = 1f;
		public float fromBrightness = 1f;
		public float toBrightness = 1f;
		public float fromAlpha = 1f;
		public float toAlpha = 1f;
		public bool includeChilds = false;

		/// <summary>
		/// The material each touched renderer had before its copy was made.
		/// </summary>
		private Dictionary<Renderer, Material> m_dtOriginalMaterial = new Dictionary<Renderer, Material>();
		#endregion

		#region HSV
		/// <summary>
		/// Sets hue shift, saturation, brightness and alpha on the renderers at once.
		/// </summary>
		public void SetHSV(float fHue, float fSaturation, float fBrightness, float fAlpha)
		{
			foreach (Renderer renderer in Targets())
			{
				Material material = OwnMaterial(renderer);
				if (material == null)
				{
					continue;
				}

				material.SetFloat(PROPERTY_HUE, fHue);
				material.SetFloat(PROPERTY_SATURATION, fSaturation);
				material.SetFloat(PROPERTY_BRIGHTNESS, fBrightness);
				material.SetFloat(PROPERTY_ALPHA, fAlpha);
			}
		}

		/// <summary>
		/// Gives every renderer touched so far its original material back and forgets the copies.
		/// </summary>
		public void ResetMaterial()
		{
			foreach (KeyValuePair<Renderer, Material> item in m_dtOriginalMaterial)
			{
				if (item.Key != null)
				{
					item.Key.sharedMaterial = item.Value;
				}
			}
			m_dtOriginalMaterial.Clear();
		}
		#endregion

		#region Target
		/// <summary>
		/// The renderers tweened: the object's own, or with includeChilds also its children's.
		/// </summary>
		private List<Renderer> Targets()
		{
			List<Renderer> ltRenderer = new List<Renderer>();
			if (includeChilds)
			{
				ltRenderer.AddRange(GetComponentsInChildren<Renderer>(true));
			}
			else
			{
				Renderer renderer = GetComponent<Renderer>();
				if (renderer != null)
				{
					ltRenderer.Add(renderer);
				}
			}
			return ltRenderer;
		}

		/// <summary>
		/// The renderer's own copy of its material, remembering the original on first use. Null
		/// when the renderer has no material.
		/// </summary>
		private Material OwnMaterial(Renderer renderer)
		{
			if (!m_dtOriginalMaterial.ContainsKey(renderer))
			{
				if (renderer.sharedMaterial == null)
				{
					return null;
				}
				m_dtOriginalMaterial.Add(renderer, renderer.sharedMaterial);
			}
			return renderer.material;
		}
		#endregion

		#region uTweener
		protected override void OnUpdate(float _factor, bool _isFinished)
		{
			SetHSV(Mathf.LerpUnclamped(fromHue, toHue, _factor),
				Mathf.LerpUnclamped(fromSaturation, toSaturation, _factor),
				Mathf.LerpUnclamped(fromBrightness, toBrightness, _factor),
				Mathf.Clamp01(Mathf.LerpUnclamped(fromAlpha, toAlpha, _factor)));
		}

		public override void SetCurrentValueToStart() { SetHSV(fromHue, fromSaturation, fromBrightness, fromAlpha); }
		public override void SetCurrentValueToEnd() { SetHSV(toHue, toSaturation, toBrightness, toAlpha); }
		#endregion
	}
}
