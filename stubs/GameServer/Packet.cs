// Stand-in for the game server (it can't be had here): reads the request packet as the client's
// WebRequest frames it (a protocol encoding) into its header fields and its bodies.
using System;
using System.Collections.Generic;
using System.Text;

namespace GameServer
{
	/// <summary>
	/// One API body of a request: _ak, _op, _sk, _rt and its own fields.
	/// </summary>
	public class PacketBody
	{
		#region Properties
		/// <summary>
		/// The API key (_ak) that the answer carries back as ak.
		/// </summary>
		public long ApiKey { get; set; }
		/// <summary>
		/// The op code (_op).
		/// </summary>
		public int Op { get; set; }
		/// <summary>
		/// The sub-key (_sk).
		/// </summary>
		public int SubKey { get; set; }
		/// <summary>
		/// Every field of the body, the underscored ones included, as sent (text).
		/// </summary>
		public Dictionary<string, string> Fields { get; } = new Dictionary<string, string>();
		#endregion
	}

	/// <summary>
	/// A whole request: the header fields (_rk, _un, _lt, _mt, _vr) and the bodies in order.
	/// </summary>
	public class Packet
	{
		#region Constants
		/// <summary>
		/// The client's Define.SERVER.ENCRYPT_FIX_KEY: the checksum and the random key are XORed with
		/// it; its length is the length of both.
		/// </summary>
		private static readonly byte[] ENCRYPT_FIX_KEY = { 0, 0, 0, 0 };
		#endregion

		#region Properties
		/// <summary>
		/// The header fields, as sent (text).
		/// </summary>
		public Dictionary<string, string> Header { get; } = new Dictionary<string, string>();
		public List<PacketBody> Bodies { get; } = new List<PacketBody>();

		/// <summary>
		/// The request key (_rk) that the answer carries back as rk.
		/// </summary>
		public long RequestKey { get { return ReadLong(Header, "_rk"); } }
		/// <summary>
		/// The user number (_un); 0 before login.
		/// </summary>
		public int UserNumber { get { return (int)ReadLong(Header, "_un"); } }
		#endregion

		#region Decode
		/// <summary>
		/// Undoes the framing: [checksum ^ fix key][random key ^ fix key][data ^ random key], the
		/// checksum being the sum of the data bytes (back to 0 past 2000000000) as a big-endian int.
		/// Null when the frame is too short or the checksum does not match.
		/// </summary>
		public static byte[] Unframe(byte[] frame)
		{
			int keyLength = ENCRYPT_FIX_KEY.Length;
			if (frame == null || frame.Length < keyLength * 2)
			{
				return null;
			}

			byte[] key = new byte[keyLength];
			byte[] sumForm = new byte[keyLength];
			for (int i = 0; i < keyLength; i++)
			{
				sumForm[i] = (byte)(frame[i] ^ ENCRYPT_FIX_KEY[i]);
				key[i] = (byte)(frame[i + keyLength] ^ ENCRYPT_FIX_KEY[i]);
			}

			byte[] data = new byte[frame.Length - keyLength * 2];
			int sum = 0;
			for (int i = 0; i < data.Length; i++)
			{
				data[i] = (byte)(frame[i + keyLength * 2] ^ key[i % keyLength]);
				if (sum > 2000000000) sum = 0;
				sum += data[i];
			}

			int sentSum = (sumForm[0] << 24) | (sumForm[1] << 16) | (sumForm[2] << 8) | sumForm[3];
			return sentSum == sum ? data : null;
		}

		/// <summary>
		/// Reads a framed request: the header form, "&amp;&amp;&amp;", then the body forms joined by
		/// "&amp;&amp;". Null when the frame can't be undone.
		/// </summary>
		public static Packet Parse(byte[] frame)
		{
			byte[] data = Unframe(frame);
			if (data == null)
			{
				return null;
			}

			// Form text is ASCII (everything else is %-encoded), so "&&" only ever separates forms.
			string text = Encoding.ASCII.GetString(data);
			Packet packet = new Packet();
			int split = text.IndexOf("&&&", StringComparison.Ordinal);
			string header = split < 0 ? text : text.Substring(0, split);
			ReadForm(header, packet.Header);

			if (split >= 0)
			{
				string[] bodies = text.Substring(split + 3).Split(new[] { "&&" }, StringSplitOptions.None);
				foreach (string bodyText in bodies)
				{
					PacketBody body = new PacketBody();
					ReadForm(bodyText, body.Fields);
					body.ApiKey = ReadLong(body.Fields, "_ak");
					body.Op = (int)ReadLong(body.Fields, "_op");
					body.SubKey = (int)ReadLong(body.Fields, "_sk");
					packet.Bodies.Add(body);
				}
			}
			return packet;
		}
		#endregion

		#region Form
		/// <summary>
		/// An application/x-www-form-urlencoded form ("a=1&amp;b=x+y") into fields.
		/// </summary>
		private static void ReadForm(string form, Dictionary<string, string> fields)
		{
			foreach (string pair in form.Split('&'))
			{
				if (pair.Length == 0)
				{
					continue;
				}
				int eq = pair.IndexOf('=');
				string name = eq < 0 ? pair : pair.Substring(0, eq);
				string value = eq < 0 ? string.Empty : pair.Substring(eq + 1);
				fields[UrlDecode(name)] = UrlDecode(value);
			}
		}

		private static string UrlDecode(string text)
		{
			return Uri.UnescapeDataString(text.Replace('+', ' '));
		}

		private static long ReadLong(Dictionary<string, string> fields, string name)
		{
			string text;
			long value;
			return fields.TryGetValue(name, out text) && long.TryParse(text, out value) ? value : 0;
		}
		#endregion
	}
}
