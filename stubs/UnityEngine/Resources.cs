// Stand-in for Unity's Resources: assets are JSON files in Resources/ next to the program; not the real engine.
using System;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace UnityEngine
{
	public static class Resources
	{
		static readonly JsonSerializerOptions options = new JsonSerializerOptions
		{
			IncludeFields = true,
			Converters = { new JsonStringEnumConverter() }
		};

		// Reads Resources/<path>.json: "m_Script" names the ScriptableObject class, the rest fills its fields. Missing file: null.
		public static Object Load(string path)
		{
			string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".json");
			if (!File.Exists(file))
				return null;
			string json = File.ReadAllText(file);
			string script;
			using (JsonDocument doc = JsonDocument.Parse(json))
				script = doc.RootElement.GetProperty("m_Script").GetString();
			Type type = AppDomain.CurrentDomain.GetAssemblies()
				.Select(a => a.GetType(script, false))
				.FirstOrDefault(t => t != null && typeof(ScriptableObject).IsAssignableFrom(t));
			if (type == null)
				throw new InvalidOperationException("Resources.Load: no ScriptableObject class " + script + " for " + path);
			Object asset = (Object)JsonSerializer.Deserialize(json, type, options);
			Serializer.FillDefaults(asset);
			asset.name = Path.GetFileName(path);
			return asset;
		}

		// Unity frees the asset's memory; here nothing is cached, so there is nothing to free.
		public static void UnloadAsset(Object assetToUnload) { }
	}
}
