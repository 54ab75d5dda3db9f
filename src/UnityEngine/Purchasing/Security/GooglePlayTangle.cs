using System;

namespace UnityEngine.Purchasing.Security {
	public class GooglePlayTangle 
	{
		public static byte[] Data() {
			if (!IsPopulated) {
				return null;
			}
			return Obfuscator.DeObfuscate(data, order, key);
		}
      		/// <summary>
      		/// Decoded from Base64 when the class is first initialised.
      		/// </summary>
      		private static byte[] data = Convert.FromBase64String("lNa8jWVzPjHh54d8y5BV8iUqbvAioa+gkCKhqqIioaGgLYXrmn01EVnuR/SNNmRBub+cF80OXBVRG1rerTtcKfv3QIV4hsywtlqjgXm38odxjEHUjwJRjd0Zf0bEdZczikTW/G0NALJBPKGu7VEZX6lNcWutfR8ce1Eab+Cbxqv/pdKE/BV/22enqkQG0YGOdo2U3g3I4L/FkT7qaOl49h0qDfK3aZVlJu8m9elHbgDfbu5wF+O6kEvPgdpVX7FZnK9DYn/M/6HZxCpSwGeO6oTFGH7jc5ot1LxO0cZJcKmbwL60vLh3Zw170bmlP5c5V5VSXEJvPhw3sspPA3EHioRXhI+QIqGCkK2mqYom6CZXraGhoaWgo6vMsug76sVBgaKjoaCh"); private static int[] order = new int[] { 6,1,7,13,13,5,7,12,10,11,11,13,13,13,14 };
            private static int key = 160;

	public static readonly bool IsPopulated = true;
	}
}
