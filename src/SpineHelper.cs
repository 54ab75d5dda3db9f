using System.Collections;
using UnityEngine;
using Spine;
using Spine.Unity;

/// <summary>
/// The game's shortcuts on Spine's components: play an animation on track 0 when the skeleton has
/// it, set a skin, and blink the skeleton's colour (a hit or a level-up flash).
/// </summary>
public static class SpineHelper
{
	#region DefineVariable
	/// <summary>
	/// The tint a blink switches to, and back from.
	/// </summary>
	private static readonly Color BLINK_COLOR = new Color(1.0f, 0.3f, 0.3f, 1.0f);
	#endregion

	#region Animation
	public static bool CheckAnimation(this SkeletonAnimation skeletonAnimation, string animationName)
	{
		return FindAnimation(skeletonAnimation.skeletonDataAsset, animationName) != null;
	}

	public static bool CheckAnimation(this SkeletonGraphic skeletonGraphic, string animationName)
	{
		return FindAnimation(skeletonGraphic.skeletonDataAsset, animationName) != null;
	}

	/// <summary>
	/// Plays the animation on track 0; null when the skeleton has no such animation.
	/// </summary>
	public static TrackEntry PlayAnimation(this SkeletonAnimation skeletonAnimation, string animationName, bool loop)
	{
		if (!skeletonAnimation.valid || !skeletonAnimation.CheckAnimation(animationName))
		{
			return null;
		}
		return skeletonAnimation.AnimationState.SetAnimation(0, animationName, loop);
	}

	/// <summary>
	/// Plays the animation on track 0; null when the skeleton has no such animation, or when
	/// bKeepPlaying is set and the animation already plays (it then goes on undisturbed).
	/// </summary>
	public static TrackEntry PlayAnimation(this SkeletonGraphic skeletonGraphic, string animationName, bool loop = true, bool bKeepPlaying = false)
	{
		if (!skeletonGraphic.IsValid || !skeletonGraphic.CheckAnimation(animationName))
		{
			return null;
		}
		TrackEntry current = skeletonGraphic.AnimationState.GetCurrent(0);
		if (bKeepPlaying && current != null && current.Animation.Name == animationName)
		{
			return null;
		}
		return skeletonGraphic.AnimationState.SetAnimation(0, animationName, loop);
	}

	private static Spine.Animation FindAnimation(SkeletonDataAsset skeletonDataAsset, string animationName)
	{
		if (skeletonDataAsset == null || string.IsNullOrEmpty(animationName))
		{
			return null;
		}
		SkeletonData skeletonData = skeletonDataAsset.GetSkeletonData(true);
		return skeletonData == null ? null : skeletonData.FindAnimation(animationName);
	}
	#endregion

	#region Skin
	public static void SetSkin(this SkeletonAnimation skeletonAnimation, string skinName)
	{
		if (skeletonAnimation.valid)
		{
			skeletonAnimation.skeleton.SetSkin(skinName);
		}
	}

	public static void SetSkin(this SkeletonGraphic skeletonGraphic, string skinName)
	{
		if (skeletonGraphic.IsValid)
		{
			skeletonGraphic.Skeleton.SetSkin(skinName);
		}
	}
	#endregion

	#region Blink
	/// <summary>
	/// Tints the skeleton for duration seconds, then gives back its colour.
	/// </summary>
	public static void BlinkColor(this SkeletonAnimation skeletonAnimation, float duration)
	{
		if (skeletonAnimation.valid && skeletonAnimation.gameObject.activeInHierarchy)
		{
			skeletonAnimation.StartCoroutine(BlinkSkeleton(skeletonAnimation.skeleton, duration));
		}
	}

	/// <summary>
	/// Switches the graphic between the tint and its colour every interval seconds for duration
	/// seconds; StopBlinkColor ends it early.
	/// </summary>
	public static void BlinkColor(this SkeletonGraphic skeletonGraphic, float duration, float interval)
	{
		skeletonGraphic.StopBlinkColor();
		if (skeletonGraphic.gameObject.activeInHierarchy)
		{
			skeletonGraphic.StartCoroutine(BlinkGraphic(skeletonGraphic, duration, interval));
		}
	}

	public static void StopBlinkColor(this SkeletonGraphic skeletonGraphic)
	{
		skeletonGraphic.StopCoroutine("BlinkGraphic");
		skeletonGraphic.color = Color.white;
	}

	private static IEnumerator BlinkSkeleton(Skeleton skeleton, float duration)
	{
		skeleton.R = BLINK_COLOR.r;
		skeleton.G = BLINK_COLOR.g;
		skeleton.B = BLINK_COLOR.b;
		yield return new WaitForSeconds(duration);
		skeleton.R = skeleton.G = skeleton.B = 1.0f;
	}

	private static IEnumerator BlinkGraphic(SkeletonGraphic skeletonGraphic, float duration, float interval)
	{
		for (float time = 0.0f; time < duration; time += interval)
		{
			skeletonGraphic.color = (skeletonGraphic.color == Color.white) ? BLINK_COLOR : Color.white;
			yield return new WaitForSeconds(interval);
		}
		skeletonGraphic.color = Color.white;
	}
	#endregion
}
