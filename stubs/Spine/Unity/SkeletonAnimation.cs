// Stand-in for the Spine runtime's Spine.Unity.SkeletonAnimation (the runtime can't be had here): a skeleton on a GameObject whose AnimationState advances every frame; it draws nothing.
using Spine;
using UnityEngine;

namespace Spine.Unity
{
	/// <summary>
	/// Plays a SkeletonDataAsset on a GameObject. Awake initializes it from its asset; each Update
	/// advances the AnimationState by Time.deltaTime times timeScale and applies it, which calls the
	/// track entries' callbacks. There is no mesh to build.
	/// </summary>
	[RequireComponent(typeof(MeshRenderer))]
	public class SkeletonAnimation : MonoBehaviour
	{
		#region Fields
		public SkeletonDataAsset skeletonDataAsset;
		/// <summary>The skin set when the skeleton is initialized; "default" keeps the default skin.</summary>
		public string initialSkinName = "default";
		/// <summary>Whether AnimationName plays looping.</summary>
		public bool loop;
		/// <summary>Multiplies the time the animation advances by.</summary>
		public float timeScale = 1;
		/// <summary>Whether disabling the component clears its animation tracks.</summary>
		public bool clearStateOnDisable;
		/// <summary>True once the skeleton is initialized from an asset.</summary>
		[System.NonSerialized] public bool valid;
		[System.NonSerialized] public Skeleton skeleton;

		[SerializeField] private string _animationName;
		private Spine.AnimationState state;
		private MeshRenderer m_meshRenderer;
		#endregion

		#region Properties
		/// <summary>The skeleton's animation state, null until initialized.</summary>
		public Spine.AnimationState AnimationState { get { return state; } }

		/// <summary>
		/// The name of the animation on track 0. Setting it plays that animation (looping as loop
		/// says), or clears the track when empty.
		/// </summary>
		public string AnimationName
		{
			get
			{
				if (!valid) return _animationName;
				TrackEntry entry = state.GetCurrent(0);
				return entry == null ? null : entry.Animation.Name;
			}
			set
			{
				if (_animationName == value) return;
				_animationName = value;
				if (!valid) return;
				if (string.IsNullOrEmpty(value))
					state.ClearTrack(0);
				else
					state.SetAnimation(0, value, loop);
			}
		}

		/// <summary>The renderer that would draw the skeleton's mesh.</summary>
		public MeshRenderer meshRenderer
		{
			get
			{
				if (m_meshRenderer == null)
				{
					m_meshRenderer = GetComponent<MeshRenderer>();
					if (m_meshRenderer == null) m_meshRenderer = gameObject.AddComponent<MeshRenderer>();
				}
				return m_meshRenderer;
			}
		}
		#endregion

		#region Initialize
		public virtual void Awake()
		{
			Initialize(false);
		}

		/// <summary>
		/// Builds the skeleton and its animation state from skeletonDataAsset: sets initialSkinName
		/// and starts AnimationName. Does nothing when already valid, unless reset.
		/// </summary>
		public virtual void Initialize(bool reset)
		{
			if (valid && !reset) return;

			valid = false;
			skeleton = null;
			state = null;
			if (skeletonDataAsset == null) return;
			SkeletonData skeletonData = skeletonDataAsset.GetSkeletonData(false);
			if (skeletonData == null) return;

			valid = true;
			skeleton = new Skeleton(skeletonData);
			if (!string.IsNullOrEmpty(initialSkinName) && initialSkinName != "default")
				skeleton.SetSkin(initialSkinName);

			state = new Spine.AnimationState(skeletonDataAsset.GetAnimationStateData());
			if (!string.IsNullOrEmpty(_animationName))
				state.SetAnimation(0, _animationName, loop);
		}

		/// <summary>Clears the tracks when clearStateOnDisable is set.</summary>
		public virtual void OnDisable()
		{
			if (clearStateOnDisable && valid) state.ClearTracks();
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
			if (!valid) return;
			deltaTime *= timeScale;
			state.Update(deltaTime);
			state.Apply(skeleton);
		}

		/// <summary>Where the mesh would be rebuilt; there is no art to draw.</summary>
		public virtual void LateUpdate()
		{
		}
		#endregion
	}
}
