/*
 * Reads and writes payload JSON with System.Text.Json, set to include public fields.
 */
using System.Text.Json;

/// <summary>
/// JSON of an ISerializableJson payload's public fields.
/// </summary>
public static class JsonConvert
{
    private static JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };

    public static string Serialize(ISerializableJson payload)
    {
        // Serializing by runtime type, not the empty interface, keeps the payload's fields.
        return JsonSerializer.Serialize(payload, payload.GetType(), options);
    }

    public static T Deserialize<T>(string json) where T : ISerializableJson, new()
    {
        return JsonSerializer.Deserialize<T>(json, options);
    }
}
