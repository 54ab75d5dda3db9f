// Stand-in for the Spine runtime's Spine.Unity.SkeletonGraphic (the runtime can't be had here): a skeleton drawn as a UI graphic whose AnimationState advances every frame; it draws nothing.
using Spine;
using UnityEngine;
using UnityEngine.UI;

namespace Spine.Unity
{
	/// <summary>
	/// Plays a SkeletonDataAsset as a UI graphic. Awake initializes it from its asset; each Update
	/// advances the AnimationState by Time.deltaTime times timeScale and applies it, which calls the
	/// track entries' callbacks. There is no mesh to build.
	/// </summary>
	public class SkeletonGraphic : MaskableGraphic
	{
		#region Fields
		public SkeletonDataAsset skeletonDataAsset;
		/// <summary>The skin set when the skeleton is initialized; "default" keeps the default skin.</summary>
		public string initialSkinName = "default";
		/// <summary>The animation started on track 0 when the skeleton is initialized.</summary>
		public string startingAnimation;
		/// <summary>Whether startingAnimation loops.</summary>
		public bool startingLoop;
		/// <summary>Multiplies the time the animation advances by.</summary>
		public float timeScale = 1f;

		private Skeleton skeleton;
		private Spine.AnimationState state;
		#endregion

		#region Properties
		/// <summary>The skeleton, null until initialized.</summary>
		public Skeleton Skeleton { get { return skeleton; } }
		/// <summary>The skeleton's animation state, null until initialized.</summary>
		public Spine.AnimationState AnimationState { get { return state; } }
		/// <summary>True once the skeleton is initialized from an asset.</summary>
		public bool IsValid { get { return skeleton != null; } }
		#endregion

		#region Initialize
		protected override void Awake()
		{
			base.Awake();
			if (!IsValid) Initialize(false);
		}

		/// <summary>
		/// Builds the skeleton and its animation state from skeletonDataAsset: sets initialSkinName
		/// and starts startingAnimation. Does nothing when already valid, unless overwrite.
		/// </summary>
		public void Initialize(bool overwrite)
		{
			if (IsValid && !overwrite) return;

			skeleton = null;
			state = null;
			if (skeletonDataAsset == null) return;
			SkeletonData skeletonData = skeletonDataAsset.GetSkeletonData(false);
			if (skeletonData == null) return;

			skeleton = new Skeleton(skeletonData);
			if (!string.IsNullOrEmpty(initialSkinName) && initialSkinName != "default")
				skeleton.SetSkin(initialSkinName);

			state = new Spine.AnimationState(skeletonDataAsset.GetAnimationStateData());
			if (!string.IsNullOrEmpty(startingAnimation))
			{
				state.SetAnimation(0, startingAnimation, startingLoop);
				Update(0f);
			}
		}
		#endregion

		#region Update
		/// <summary>Advances the animation by this frame's Time.deltaTime.</summary>
		public virtual void Update()
		{
			Update(Time.deltaTime);
		}

		/// <summary>Advances the animation by deltaTime seconds times timeScale and applies it.</summary>
		public virtual void Update(float deltaTime)
		{
			if (!IsValid) return;
			deltaTime *= timeScale;
			state.Update(deltaTime);
			state.Apply(skeleton);
		}
		#endregion
	}
}
