/// <summary>
/// Marks a payload class whose public fields JsonConvert writes and reads as JSON.
/// </summary>
public interface ISerializableJson
{
}
