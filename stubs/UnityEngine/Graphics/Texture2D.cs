// Stand-in for the Unity engine's UnityEngine.Texture2D (the engine can't be had here): a 2D
// texture of a given size, with no pixels drawn.
using System;

namespace UnityEngine
{
	/// <summary>
	/// A 2D texture asset.
	/// </summary>
	public class Texture2D : Texture
	{
		#region Constructors

		private Texture2D()
		{
		}

		public Texture2D(int width, int height)
		{
			this.width = width;
			this.height = height;
		}

		#endregion

		/// <summary>
		/// Takes a PNG or JPEG image: its size is read from the file's header (nothing is drawn).
		/// False when the bytes are neither.
		/// </summary>
		public bool LoadImage(byte[] data)
		{
			if (data == null || data.Length < 24)
			{
				return false;
			}
			if (data[0] == 0x89 && data[1] == 'P' && data[2] == 'N' && data[3] == 'G')
			{
				width = BigEndian(data, 16, 4);
				height = BigEndian(data, 20, 4);
				return true;
			}
			for (int i = 2; data[0] == 0xFF && data[1] == 0xD8 && i + 9 < data.Length; i += 2 + BigEndian(data, i + 2, 2))
			{
				byte marker = data[i + 1];
				if (data[i] == 0xFF && marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC)
				{
					height = BigEndian(data, i + 5, 2);
					width = BigEndian(data, i + 7, 2);
					return true;
				}
			}
			return false;
		}

		private static int BigEndian(byte[] data, int offset, int count)
		{
			int value = 0;
			for (int i = 0; i < count; i++)
			{
				value = (value << 8) | data[offset + i];
			}
			return value;
		}
	}
}
