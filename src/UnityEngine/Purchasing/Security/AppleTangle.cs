using System;

namespace UnityEngine.Purchasing.Security {
	public class AppleTangle 
	{
		public static byte[] Data() {
			if (!IsPopulated) {
				return null;
			}
			return Obfuscator.DeObfuscate(data, order, key);
		}
      		/// <summary>
      		/// Decoded once during static initialisation. A malformed string would throw
      		/// FormatException there, which reaches callers as TypeInitializationException the
      		/// first time the class is used.
      		/// </summary>
      		private static byte[] data = Convert.FromBase64String("h4LUnI+Fl4WVqlHoxhX3iH916gylY2pQNvFejsRgpktw7PlsZjSWlrSzsLWxsrfbloyytLGzsbizsLWxyFn3HrKV5CD2FUisg4KAgYAiA4CeEFqfxtFqhGzf+AWsarcj1s3UbasHyQd2jICAhISBseOwirGIh4LUtxjNrPk2bA0aXXL2GnP3U/axzkAUH/uNJcYK2lWXtrJKRY7MT5XoULK327HjsIqxiIeC1IWHkoPU0rCSl7GVh4LUhYKSjMDx8e3kodPu7vWusQBCh4mqh4CEhIaDg7EAN5sAMkiY83Tcj1T+3hpzpII71A7M3IxwraHi5PP16Ofo4uD15KHx7u3o4viOHLxyqsipm0l/TzQ4j1jfnVdKvPPg4vXo4uSh8vXg9eTs5O/18q+xsQOFOrEDgiIhgoOAg4OAg7GMh4jT5O3o4O/i5KHu76H16ejyoeLk86/BJ3bGzP6J37Geh4LUnKKFmbGX9vav4PHx7eSv4u7sruDx8e3k4uD7sQOA97GPh4LUnI6AgH6FhYKDgLyn5qELsut2jANOX2oirnjS69rlh7GOh4LUnJKAgH6FhLGCgIB+sZyFh5KD1NKwkrGQh4LUhYuSi8Dx8Soi8BPG0tRALq7AMnl6YvFMZyLNDvIA4Uea2oiuEzN5xclx4bkflHSJqoeAhISGg4CXn+n19fHyu66u9qHu56H16eSh9enk76Hg8fHt6OLg5g6JNaF2Si2toe7xN76AsQ02wk74oeDy8vTs5PKh4OLi5PH14O/i5NgmhIj9lsHXkJ/1UjYKorrGIlTuA4CBh4irB8kHduLlhICxAHOxq4cwsdlt24WzDekyDpxf5PJ+5t/kPeW0opTKlNicMhV2dx0fTtE7QNnR/sApGXhQS+cdpeqQUSI6ZZqrQp716Ofo4uD15KHj+KHg7/ih8eDz9TS7LHWOj4ETijCgl6/1VL2MWuOX7eShyO/ir7CnsaWHgtSFipKcwPGGbfy4AgrSoVK5RTA+G86L6n6qfUHisvZ2u4at12pbjqCPWzvymM40id+xA4CQh4LUnKGFA4CJsQOAhbGhwsCxA4CjsYyHiKsHyQd2jICAgD918hpvU+WOSvjOtVkjv3j5fupJKV3/o7RLpFRYjlfqVSOlopB2IC2nsaWHgtSFipKcwPHx7eShwuTz9Vi3/kAG1FgmGDizw3pZVPAf/yDT6Ofo4uD16O7vocD09enu8+j1+LCEgYIDgI6BsQOAi4MDgICBZRAoiOPt5KHy9eDv5eDz5aH15PPs8qHgxP+ezerRF8AIRfXjipECwAayCwDx7eShwuTz9ejn6OLg9eju76HA9DaaPBLDpZOrRo6cN8wd3+JJygGWCpgIX3jK7XSGKqOxg2mZv3nRiFKeBAIEmhi8xrZzKBrBD61VMBGTWYyHiKsHyQd2jICAhISBggOAgIHdAZWqUejGFfeIf3XqDK/BJ3bGzP7x7eSh0+7u9aHCwLGfloyxt7G1s/Xp7vPo9fiwl7GVh4LUhYKSjMDxoeDv5aHi5PP16Ofo4uD16O7vofGxkIeC1IWLkovA8fHt5KHI7+KvsO/loeLu7+Xo9eju7/Kh7ueh9PLk0SsLVFtlfVGIhrYx9PSg"); private static int[] order = new int[] { 30,53,7,27,15,53,48,18,8,12,37,19,44,22,46,30,38,31,36,28,56,29,36,24,55,35,41,29,40,52,34,41,56,41,39,55,52,51,57,41,52,50,54,51,58,52,46,54,55,50,59,57,59,54,56,55,56,59,58,59,60 };
            private static int key = 129;

	/// <summary>
	/// Checked before the other fields are used. It is readonly, so it cannot change after type
	/// initialisation.
	/// </summary>
	public static readonly bool IsPopulated = true;
	}
}
