using Newtonsoft.Json;

/// <summary>
/// Turns an object (the whole SaveData) into JSON text and back.
/// </summary>
public static class Serializer {

    public static string SerializeObject(object obj) {
        return JsonConvert.SerializeObject(obj);
    }

    public static T DeserializeObject<T>(string text) {
        return JsonConvert.DeserializeObject<T>(text);
    }
}
