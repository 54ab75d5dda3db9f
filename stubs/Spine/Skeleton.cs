// Stand-in for the Spine runtime's Spine.SkeletonData, Spine.Skin and Spine.Skeleton (the runtime can't be had here): the named animations and skins of a skeleton and its current skin and alpha; no bones are posed (there is no art).
using System;
using System.Collections.Generic;

namespace Spine
{
	/// <summary>
	/// A named set of attachments. Without art a skin holds only its name.
	/// </summary>
	public class Skin
	{
		public string Name { get; private set; }

		public Skin(string name)
		{
			if (name == null) throw new ArgumentNullException("name", "name cannot be null.");
			Name = name;
		}

		public override string ToString() { return Name; }
	}

	/// <summary>
	/// The setup data of a skeleton: its animations and skins, found by name.
	/// </summary>
	public class SkeletonData
	{
		#region Fields
		/// <summary>
		/// Set for the data of an asset whose art can't be had: the art would have held the animations
		/// and skins the game names, so a name not yet known is taken as an empty one (an animation of
		/// length 0 with no events, a skin with no attachments) and kept.
		/// </summary>
		internal bool namesOnDemand;
		#endregion

		#region Properties
		public string Name { get; set; }
		public List<Animation> Animations { get; private set; }
		public List<Skin> Skins { get; private set; }
		/// <summary>The skin named "default", used when a skeleton has no skin set.</summary>
		public Skin DefaultSkin { get; set; }
		#endregion

		#region Constructors
		public SkeletonData()
		{
			Animations = new List<Animation>();
			Skins = new List<Skin>();
		}
		#endregion

		#region Find
		/// <summary>The animation with the name, or null when there is none.</summary>
		public Animation FindAnimation(string animationName)
		{
			if (animationName == null) throw new ArgumentNullException("animationName", "animationName cannot be null.");
			for (int i = 0; i < Animations.Count; i++)
			{
				if (Animations[i].Name == animationName) return Animations[i];
			}
			if (!namesOnDemand) return null;

			Animation animation = new Animation(animationName, 0);
			Animations.Add(animation);
			return animation;
		}

		/// <summary>The skin with the name, or null when there is none.</summary>
		public Skin FindSkin(string skinName)
		{
			if (skinName == null) throw new ArgumentNullException("skinName", "skinName cannot be null.");
			if (DefaultSkin != null && DefaultSkin.Name == skinName) return DefaultSkin;
			for (int i = 0; i < Skins.Count; i++)
			{
				if (Skins[i].Name == skinName) return Skins[i];
			}
			if (!namesOnDemand) return null;

			Skin skin = new Skin(skinName);
			Skins.Add(skin);
			return skin;
		}
		#endregion

		public override string ToString() { return Name ?? base.ToString(); }
	}

	/// <summary>
	/// One instance of a skeleton: its data, current skin and colour.
	/// </summary>
	public class Skeleton
	{
		#region Properties
		public SkeletonData Data { get; private set; }
		/// <summary>The current skin, or null when the default skin is used.</summary>
		public Skin Skin { get; set; }
		/// <summary>The skeleton's colour, white and opaque at first, tinting every slot.</summary>
		public float R { get; set; }
		public float G { get; set; }
		public float B { get; set; }
		public float A { get; set; }
		#endregion

		#region Constructors
		public Skeleton(SkeletonData data)
		{
			if (data == null) throw new ArgumentNullException("data", "data cannot be null.");
			Data = data;
			R = G = B = A = 1;
		}
		#endregion

		#region Skin
		/// <summary>Sets the skin by name. Throws when the data has no such skin, as Spine does.</summary>
		public void SetSkin(string skinName)
		{
			Skin foundSkin = Data.FindSkin(skinName);
			if (foundSkin == null) throw new ArgumentException("Skin not found: " + skinName, "skinName");
			SetSkin(foundSkin);
		}

		/// <summary>Sets the skin; null goes back to the default skin.</summary>
		public void SetSkin(Skin newSkin)
		{
			Skin = newSkin;
		}
		#endregion
	}
}
