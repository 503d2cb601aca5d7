using System.Collections.Generic;

/// <summary>
/// One store for the whole run, kept across scenes: the checkpoint, health and score.
/// </summary>
public class DataStore
{
    public static readonly DataStore Instance = new DataStore();

    private readonly Dictionary<string, float> floats = new Dictionary<string, float>();
    private readonly Dictionary<string, int> ints = new Dictionary<string, int>();

    public void SetFloat(string key, float value)
    {
        floats[key] = value;
    }

    public float GetFloat(string key, float defaultValue)
    {
        return floats.TryGetValue(key, out float value) ? value : defaultValue;
    }

    public void SetInt(string key, int value)
    {
        ints[key] = value;
    }

    public int GetInt(string key, int defaultValue)
    {
        return ints.TryGetValue(key, out int value) ? value : defaultValue;
    }
}
