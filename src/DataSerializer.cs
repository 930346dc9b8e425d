/*
 * Saves or loads one object with BinaryFormatter. File.Create overwrites any existing file, and a
 * stored type other than T makes the cast throw.
 */
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

public static class DataSerializer
{
	public static void WriteBinaryFile<T>(T obj, string path)
	{
		using (FileStream stream = File.Create(path))
		{
			new BinaryFormatter().Serialize(stream, obj);
		}
	}

	public static T ReadBinaryFile<T>(string path)
	{
		using (FileStream stream = File.OpenRead(path))
		{
			return (T)new BinaryFormatter().Deserialize(stream);
		}
	}
}
