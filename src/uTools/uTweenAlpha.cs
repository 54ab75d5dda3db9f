using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace uTools
{
	/// <summary>
	/// Tweens transparency from 'from' to 'to'. With UseCanvasGroup the object's CanvasGroup alpha
	/// is tweened (one is added when missing), which fades the whole UI branch at once. Otherwise
	/// the colour alpha of the object's UI graphics and sprite renderers is tweened, and of those
	/// of its children too with includeChilds.
	/// </summary>
	public class uTweenAlpha : uTweener
	{
		#region Variable
		public float from = 1f;
		public float to = 1f;
		public bool includeChilds = false;
		public bool UseCanvasGroup = false;
		#endregion

		#region Properties
		/// <summary>
		/// The alpha being tweened: the CanvasGroup's, or the first graphic's or sprite's (1 when
		/// there is none).
		/// </summary>
		public float value
		{
			get
			{
				if (UseCanvasGroup)
				{
					return TargetCanvasGroup.alpha;
				}

				List<Graphic> ltGraphic = Targets<Graphic>();
				if (ltGraphic.Count > 0)
				{
					return ltGraphic[0].color.a;
				}

				List<SpriteRenderer> ltSprite = Targets<SpriteRenderer>();
				if (ltSprite.Count > 0)
				{
					return ltSprite[0].color.a;
				}
				return 1f;
			}
			set
			{
				if (UseCanvasGroup)
				{
					TargetCanvasGroup.alpha = value;
					return;
				}

				foreach (Graphic graphic in Targets<Graphic>())
				{
					Color color = graphic.color;
					color.a = value;
					graphic.color = color;
				}
				foreach (SpriteRenderer sprite in Targets<SpriteRenderer>())
				{
					Color color = sprite.color;
					color.a = value;
					sprite.color = color;
				}
			}
		}

		/// <summary>
		/// The object's CanvasGroup, added when missing.
		/// </summary>
		private CanvasGroup TargetCanvasGroup
		{
			get
			{
				CanvasGroup canvasGroup = GetComponent<CanvasGroup>();
				if (canvasGroup == null)
				{
					canvasGroup = gameObject.AddComponent<CanvasGroup>();
				}
				return canvasGroup;
			}
		}
		#endregion

		#region Target
		/// <summary>
		/// The T components the alpha applies to: the object's own, or with includeChilds also
		/// those of its children (inactive ones too, so they show faded when switched on).
		/// </summary>
		private List<T> Targets<T>() where T : Component
		{
			List<T> ltTarget = new List<T>();
			if (includeChilds)
			{
				ltTarget.AddRange(GetComponentsInChildren<T>(true));
			}
			else
			{
				T target = GetComponent<T>();
				if (target != null)
				{
					ltTarget.Add(target);
				}
			}
			return ltTarget;
		}
		#endregion

		#region uTweener
		protected override void OnUpdate(float _factor, bool _isFinished)
		{
			value = Mathf.Clamp01(from + (to - from) * _factor);
		}

		public override void SetStartToCurrentValue() { from = value; }
		public override void SetEndToCurrentValue() { to = value; }
		public override void SetCurrentValueToStart() { value = from; }
		public override void SetCurrentValueToEnd() { value = to; }
		#endregion
	}
}
