// Part of the plain stand-in for the Unity engine: JsonUtility, handed on to System.Text.Json.
using System;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Serialization.Metadata;

namespace UnityEngine
{
    /// <summary>Serializes the fields the engine serializes: public ones and [SerializeField] ones, not properties.</summary>
    public static class JsonUtility
    {
        static readonly JsonSerializerOptions _options = new JsonSerializerOptions {
            TypeInfoResolver = new DefaultJsonTypeInfoResolver { Modifiers = { UseSerializedFields } }
        };

        public static string ToJson(object in_obj) { return JsonSerializer.Serialize(in_obj, in_obj.GetType(), _options); }

        public static T FromJson<T>(string in_json) { return JsonSerializer.Deserialize<T>(in_json, _options); }

        static void UseSerializedFields(JsonTypeInfo in_info) {
            if (in_info.Kind != JsonTypeInfoKind.Object) { return; }
            in_info.Properties.Clear();
            for (Type t = in_info.Type; t != null && t != typeof(object); t = t.BaseType) {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
                    // A field of any type is written here, a Dictionary too, which Unity's
                    // serializer skips.
                    if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute)) || (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null)) { continue; }
                    JsonPropertyInfo p = in_info.CreateJsonPropertyInfo(f.FieldType, f.Name);
                    p.Get = f.GetValue;
                    p.Set = f.SetValue;
                    in_info.Properties.Add(p);
                }
            }
        }
    }
}
