// Part of the Firebase SDK stand-in (the SDK can't be had here): the ids that the stand-in makes
// on this machine and keeps under the engine's Application.persistentDataPath.
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

namespace Firebase
{
	/// <summary>
	/// Makes and keeps the local ids: the anonymous user's id and the push token, each in a file
	/// under &lt;persistentDataPath&gt;/Firebase, and user ids derived from a sign-in credential.
	/// </summary>
	internal static class LocalIds
	{
		#region Fields

		const string Alphabet = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789";

		#endregion

		#region Ids

		/// <summary>
		/// The id kept in the named file, made with the given maker the first time.
		/// </summary>
		internal static string Kept(string fileName, Func<string> make)
		{
			string path = Path.Combine(Application.persistentDataPath, "Firebase", fileName);
			if (File.Exists(path))
			{
				string kept = File.ReadAllText(path).Trim();
				if (kept.Length > 0)
					return kept;
			}
			string id = make();
			Directory.CreateDirectory(Path.GetDirectoryName(path));
			File.WriteAllText(path, id);
			return id;
		}

		/// <summary>
		/// A random id of the given length, in letters and digits like Firebase's user ids.
		/// </summary>
		internal static string Random(int length)
		{
			byte[] bytes = RandomNumberGenerator.GetBytes(length);
			return FromBytes(bytes, length);
		}

		/// <summary>
		/// A 28-character user id that always comes out the same for the same text.
		/// </summary>
		internal static string Derived(string text)
		{
			byte[] bytes = SHA256.HashData(Encoding.UTF8.GetBytes(text));
			return FromBytes(bytes, 28);
		}

		static string FromBytes(byte[] bytes, int length)
		{
			StringBuilder id = new StringBuilder(length);
			for (int i = 0; i < length; i++)
				id.Append(Alphabet[bytes[i % bytes.Length] % Alphabet.Length]);
			return id.ToString();
		}

		#endregion
	}
}
