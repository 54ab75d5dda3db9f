using System;

namespace UnityEngine.Purchasing.Security {
	public class UnityChannelTangle 
	{
		public static byte[] Data() {
			if (!IsPopulated) {
				return null;
			}
			return Obfuscator.DeObfuscate(data, order, key);
		}
      /// <summary>
      /// data, order and key belong together; replacing any one alone breaks what Data returns.
      /// </summary>
      private static byte[] data = Convert.FromBase64String("giJgtOOPLOIuohhigOpKiuPJPgPhgpIP"); private static int[] order = new int[] { 0,1 };
            private static int key = 85;
	public static readonly bool IsPopulated = true;
	}
}
