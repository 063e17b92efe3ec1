/*
 * Saves and loads objects at a file path using BinaryFormatter.
 */
using UnityEngine;
using System.IO;
using System;
using System.Runtime.Serialization.Formatters.Binary;

public static class Serializer
{
	/// <summary>
	/// Returns null if the file is missing, if reading throws (the message is logged), or if the
	/// stored object is not a T.
	/// </summary>
	public static T Load<T>(string fileName) where T : class
	{
		if (File.Exists(fileName))
		{
			try
			{
				using (Stream openFileStream = File.OpenRead(fileName))
				{
					BinaryFormatter deserializer = new BinaryFormatter();
					var loadedObject = deserializer.Deserialize(openFileStream);
					
					return (loadedObject as T);
				}
			}
			catch (Exception e)
			{
				Debug.Log("Save error! " + e.Message);
			}
		}
		
		return null;
	}
	
	public static void Save<T>(string fileName, T data) where T : class
	{
		// Unlike Load, this method does not catch errors, so they reach the caller.
		using (Stream openFileStream = File.OpenWrite(fileName))
		{
			BinaryFormatter serializer = new BinaryFormatter();
			serializer.Serialize(openFileStream, data);
		}
	}

	public static bool SaveExists<T>(string fileName) where T : class
	{
		return File.Exists(fileName);
	}
}
