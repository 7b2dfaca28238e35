using System.IO;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// Saves PlatformUtils' items as JSON in a file under Application.persistentDataPath.
/// </summary>
public static class PersistancePays
{
    private static string FilePath
    {
        get { return Path.Combine(Application.persistentDataPath, "platformutilitems.json"); }
    }

    public static void SavePlatformUtils(PlatformUtilItems items)
    {
        File.WriteAllText(FilePath, JsonConvert.SerializeObject(items));
    }

    /// <summary>
    /// Null when nothing has been saved yet.
    /// </summary>
    public static PlatformUtilItems LoadPlatformUtils()
    {
        if (!File.Exists(FilePath))
        {
            return null;
        }
        return JsonConvert.DeserializeObject<PlatformUtilItems>(File.ReadAllText(FilePath));
    }
}
