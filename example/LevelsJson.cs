using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using System.Text.Json.Serialization;
using UnityEngine;

/// <summary>
/// Reads Levels.json (one LevelData per array element, enums by name, Vector2 as [x, y]) into
/// LevelData assets, as Unity would load them.
/// </summary>
public static class LevelsJson
{
    /// <summary>Levels.json next to the built Game assembly.</summary>
    public static string DefaultPath => Path.Combine(AppContext.BaseDirectory, "Levels.json");

    public static List<LevelData> Load(string path = null)
    {
        var options = new JsonSerializerOptions { IncludeFields = true };
        options.Converters.Add(new JsonStringEnumConverter());
        options.Converters.Add(new Vector2Converter());
        var levels = JsonSerializer.Deserialize<List<LevelData>>(File.ReadAllText(path ?? DefaultPath), options);
        for (int i = 0; i < levels.Count; i++)
            levels[i].name = $"Level{i + 1}";
        return levels;
    }

    class Vector2Converter : JsonConverter<Vector2>
    {
        public override Vector2 Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
        {
            var v = JsonSerializer.Deserialize<float[]>(ref reader, options);
            return new Vector2(v[0], v[1]);
        }

        public override void Write(Utf8JsonWriter writer, Vector2 value, JsonSerializerOptions options)
        {
            JsonSerializer.Serialize(writer, new[] { value.x, value.y }, options);
        }
    }
}
