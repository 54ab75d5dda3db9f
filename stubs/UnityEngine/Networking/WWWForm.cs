// Stand-in for the Unity engine's UnityEngine.WWWForm (the engine can't be had here): builds real
// form bytes, URL-encoded or multipart as the engine does.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
	/// <summary>
	/// Form data for a web request, as the engine's WWWForm. Text fields alone give
	/// application/x-www-form-urlencoded bytes ("a=1&amp;b=x+y"); once binary data is added the
	/// form is multipart/form-data.
	/// </summary>
	public class WWWForm
	{
		#region Fields

		readonly List<string> fieldNames = new List<string>();
		readonly List<byte[]> values = new List<byte[]>();
		readonly List<string> fileNames = new List<string>();
		readonly List<string> types = new List<string>();
		readonly string boundary;
		bool containsFiles;

		#endregion

		#region Constructor

		public WWWForm()
		{
			boundary = Guid.NewGuid().ToString("N").Substring(0, 24);
		}

		#endregion

		#region Fields API

		public void AddField(string fieldName, string value)
		{
			AddField(fieldName, value, Encoding.UTF8);
		}

		public void AddField(string fieldName, string value, Encoding e)
		{
			fieldNames.Add(fieldName);
			fileNames.Add(null);
			values.Add(e.GetBytes(value ?? string.Empty));
			types.Add("text/plain; charset=\"" + e.WebName + "\"");
		}

		public void AddField(string fieldName, int i)
		{
			AddField(fieldName, i.ToString());
		}

		public void AddBinaryData(string fieldName, byte[] contents)
		{
			AddBinaryData(fieldName, contents, null, null);
		}

		public void AddBinaryData(string fieldName, byte[] contents, string fileName)
		{
			AddBinaryData(fieldName, contents, fileName, null);
		}

		public void AddBinaryData(string fieldName, byte[] contents, string fileName, string mimeType)
		{
			containsFiles = true;
			fieldNames.Add(fieldName);
			fileNames.Add(fileName ?? fieldName + ".dat");
			values.Add(contents ?? new byte[0]);
			types.Add(mimeType ?? "application/octet-stream");
		}

		#endregion

		#region Output

		/// <summary>
		/// Headers to send with the form (its Content-Type).
		/// </summary>
		public Dictionary<string, string> headers
		{
			get
			{
				Dictionary<string, string> result = new Dictionary<string, string>();
				result["Content-Type"] = containsFiles
					? "multipart/form-data; boundary=\"" + boundary + "\""
					: "application/x-www-form-urlencoded";
				return result;
			}
		}

		/// <summary>
		/// The encoded form body.
		/// </summary>
		public byte[] data
		{
			get
			{
				MemoryStream ms = new MemoryStream();
				if (containsFiles)
				{
					for (int i = 0; i < fieldNames.Count; i++)
					{
						Ascii(ms, "--" + boundary + "\r\n");
						Ascii(ms, "Content-Type: " + types[i] + "\r\n");
						string disposition = "Content-disposition: form-data; name=\"" + fieldNames[i] + "\"";
						if (fileNames[i] != null)
							disposition += "; filename=\"" + fileNames[i] + "\"";
						Utf8(ms, disposition + "\r\n\r\n");
						ms.Write(values[i], 0, values[i].Length);
						Ascii(ms, "\r\n");
					}
					Ascii(ms, "--" + boundary + "--\r\n");
				}
				else
				{
					for (int i = 0; i < fieldNames.Count; i++)
					{
						if (i > 0)
							Ascii(ms, "&");
						Ascii(ms, UrlEncode(Encoding.UTF8.GetBytes(fieldNames[i])));
						Ascii(ms, "=");
						Ascii(ms, UrlEncode(values[i]));
					}
				}
				return ms.ToArray();
			}
		}

		#endregion

		#region Encoding helpers

		/// <summary>
		/// URL-encodes bytes: letters, digits and -_. stay, a space becomes +, any other byte %XX.
		/// </summary>
		internal static string UrlEncode(byte[] bytes)
		{
			const string hex = "0123456789ABCDEF";
			StringBuilder sb = new StringBuilder(bytes.Length);
			for (int i = 0; i < bytes.Length; i++)
			{
				byte b = bytes[i];
				if ((b >= (byte)'a' && b <= (byte)'z') || (b >= (byte)'A' && b <= (byte)'Z') || (b >= (byte)'0' && b <= (byte)'9')
					|| b == (byte)'-' || b == (byte)'_' || b == (byte)'.')
					sb.Append((char)b);
				else if (b == (byte)' ')
					sb.Append('+');
				else
				{
					sb.Append('%');
					sb.Append(hex[b >> 4]);
					sb.Append(hex[b & 15]);
				}
			}
			return sb.ToString();
		}

		static void Ascii(MemoryStream ms, string s)
		{
			byte[] b = Encoding.ASCII.GetBytes(s);
			ms.Write(b, 0, b.Length);
		}

		static void Utf8(MemoryStream ms, string s)
		{
			byte[] b = Encoding.UTF8.GetBytes(s);
			ms.Write(b, 0, b.Length);
		}

		#endregion
	}
}
