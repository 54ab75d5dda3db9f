// Stand-in for the Spine runtime's Spine.Unity.SkeletonDataAsset (the runtime can't be had here): the asset a skeleton plays from; its exported skeleton file (the art) can't be had, so its data names animations and skins on demand.
using Spine;
using UnityEngine;

namespace Spine.Unity
{
	/// <summary>
	/// A skeleton asset. Without its skeleton file the data it gives holds no art: every animation
	/// it is asked for has length 0 and no events, and every skin is empty. The data is made once
	/// and kept, so animations and skins added to it stay.
	/// </summary>
	public class SkeletonDataAsset : ScriptableObject
	{
		#region Fields
		private SkeletonData skeletonData;
		private AnimationStateData stateData;
		#endregion

		#region Data
		/// <summary>The asset's skeleton data, made on first use.</summary>
		public SkeletonData GetSkeletonData(bool quiet)
		{
			if (skeletonData == null)
			{
				skeletonData = new SkeletonData();
				skeletonData.Name = name;
				skeletonData.DefaultSkin = new Skin("default");
				skeletonData.namesOnDemand = true;
			}
			return skeletonData;
		}

		/// <summary>The data animation states of this asset play from.</summary>
		public AnimationStateData GetAnimationStateData()
		{
			if (stateData == null) stateData = new AnimationStateData(GetSkeletonData(false));
			return stateData;
		}
		#endregion
	}
}
