// Stand-in for the Unity engine's UnityEngine.RectOffset (the engine can't be had here): the padding of
// a layout group.
namespace UnityEngine
{
	/// <summary> Offsets from the four edges of a rectangle. </summary>
	public class RectOffset
	{
		public int left { get; set; }
		public int right { get; set; }
		public int top { get; set; }
		public int bottom { get; set; }

		/// <summary> left + right. </summary>
		public int horizontal { get { return left + right; } }

		/// <summary> top + bottom. </summary>
		public int vertical { get { return top + bottom; } }

		public RectOffset() { }

		public RectOffset(int left, int right, int top, int bottom)
		{
			this.left = left;
			this.right = right;
			this.top = top;
			this.bottom = bottom;
		}

		public override string ToString()
		{
			return string.Format("RectOffset (l:{0} r:{1} t:{2} b:{3})", left, right, top, bottom);
		}
	}
}
