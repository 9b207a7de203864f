using System;
using Newtonsoft.Json;

/// <summary>
/// An int kept XOR-ed with a random key of its own while in memory, so the plain number is not
/// there to be found. Converts to and from int implicitly; saved as the plain number.
/// </summary>
[Serializable]
[JsonConverter(typeof(SecuredInt.Converter))]
public struct SecuredInt {

    private int key;
    private int hidden;

    private SecuredInt(int value) {
        key = Random.Shared.Next();
        hidden = value ^ key;
    }

    public static implicit operator int(SecuredInt value) {
        return value.hidden ^ value.key;
    }

    public static implicit operator SecuredInt(int value) {
        return new SecuredInt(value);
    }

    public static SecuredInt operator ++(SecuredInt value) {
        return (int)value + 1;
    }

    public static SecuredInt operator --(SecuredInt value) {
        return (int)value - 1;
    }

    public override string ToString() {
        return ((int)this).ToString();
    }

    /// <summary>
    /// Writes and reads the plain number in JSON.
    /// </summary>
    private class Converter : JsonConverter<SecuredInt> {
        public override void WriteJson(JsonWriter writer, SecuredInt value, JsonSerializer serializer) {
            writer.WriteValue((int)value);
        }

        public override SecuredInt ReadJson(JsonReader reader, Type objectType, SecuredInt existingValue, bool hasExistingValue, JsonSerializer serializer) {
            return Convert.ToInt32(reader.Value);
        }
    }
}
