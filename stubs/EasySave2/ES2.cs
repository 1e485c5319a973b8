// Stand-in for Easy Save 2's ES2 class: each key is one file under Application.persistentDataPath.
using System;
using System.Collections.Generic;
using System.IO;
using ES2Internal;
using ES2Types;
using UnityEngine;

public static class ES2
{
	public static void Save<T>(T param, string identifier)
	{
		ES2File.WriteText(identifier, ES2Value.Write(param));
	}

	/// <summary>Throws when nothing is saved under the key, as Easy Save does; callers check Exists first.</summary>
	public static T Load<T>(string identifier)
	{
		return ES2Value.Read<T>(ES2File.ReadText(identifier));
	}

	public static List<T> LoadList<T>(string identifier)
	{
		return ES2Value.Read<List<T>>(ES2File.ReadText(identifier));
	}

	public static bool Exists(string identifier)
	{
		return File.Exists(ES2File.PathOf(identifier));
	}

	public static void Delete(string identifier)
	{
		string path = ES2File.PathOf(identifier);
		if (File.Exists(path))
			File.Delete(path);
	}

	public static void SaveImage(Texture2D param, string path)
	{
		if (param == null)
			throw new ArgumentNullException(nameof(param));
		ES2File.WriteBytes(path, param.EncodeToPNG());
	}

	public static Texture2D LoadImage(string path)
	{
		byte[] png = ES2File.ReadBytes(path);
		var texture = new Texture2D(2, 2, TextureFormat.RGBA32, false);
		if (!texture.LoadImage(png))
			Debug.LogWarning("ES2.LoadImage: '" + path + "' holds no readable image.");
		return texture;
	}
}
