// Stand-in for Easy Save 2's internal file layer (namespace ES2Internal): maps a key to a file under
// Application.persistentDataPath and reads/writes it.
using System;
using System.IO;
using System.Text;
using UnityEngine;

namespace ES2Internal
{
	public static class ES2File
	{
		/// <summary>
		/// Letters, digits, '-', '_' and non-leading '.' are kept; every other character becomes '%' and four hex
		/// digits, so two keys never share a file and no key can leave the folder.
		/// </summary>
		public static string PathOf(string identifier)
		{
			if (string.IsNullOrEmpty(identifier))
				throw new ArgumentException("ES2: empty identifier", nameof(identifier));
			var name = new StringBuilder();
			foreach (char c in identifier)
			{
				if (char.IsAsciiLetterOrDigit(c) || c == '-' || c == '_' || (c == '.' && name.Length > 0))
					name.Append(c);
				else
					name.Append('%').Append(((int)c).ToString("X4"));
			}
			return Path.Combine(Application.persistentDataPath, name.ToString());
		}

		public static void WriteText(string identifier, string text)
		{
			WriteBytes(identifier, Encoding.UTF8.GetBytes(text));
		}

		public static string ReadText(string identifier)
		{
			return Encoding.UTF8.GetString(ReadBytes(identifier));
		}

		/// <summary>
		/// Written to a temporary file first, so an interrupted save keeps the old value ("%tmp" cannot end an
		/// encoded key).
		/// </summary>
		public static void WriteBytes(string identifier, byte[] data)
		{
			string path = PathOf(identifier);
			Directory.CreateDirectory(Path.GetDirectoryName(path));
			string temp = path + "%tmp";
			File.WriteAllBytes(temp, data);
			File.Move(temp, path, true);
		}

		public static byte[] ReadBytes(string identifier)
		{
			string path = PathOf(identifier);
			if (!File.Exists(path))
				throw new InvalidOperationException("ES2: nothing is saved under '" + identifier + "'");
			return File.ReadAllBytes(path);
		}
	}
}
