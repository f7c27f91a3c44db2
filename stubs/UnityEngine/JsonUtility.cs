// Stand-in for UnityEngine (Unity engine): JsonUtility, on Newtonsoft.Json with Unity's field rules.
using System;
using System.Collections.Generic;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    public static class JsonUtility
    {
        internal static readonly JsonSerializerSettings Settings = new JsonSerializerSettings
        {
            ContractResolver = new SerializedFieldResolver(),
            ObjectCreationHandling = ObjectCreationHandling.Replace,
            Converters = { new ObjectReferenceConverter() },
        };

        public static string ToJson(object obj)
        {
            return ToJson(obj, false);
        }

        public static string ToJson(object obj, bool prettyPrint)
        {
            if (obj == null) return "";
            return JsonConvert.SerializeObject(obj, prettyPrint ? Formatting.Indented : Formatting.None, Settings);
        }

        public static T FromJson<T>(string json)
        {
            return (T)FromJson(json, typeof(T));
        }

        public static object FromJson(string json, Type type)
        {
            if (typeof(Object).IsAssignableFrom(type)) throw new ArgumentException("Cannot deserialize JSON to new instances of type '" + type.Name + ".'");
            return JsonConvert.DeserializeObject(json, type, Settings);
        }

        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            JsonConvert.PopulateObject(json, objectToOverwrite, Settings);
        }
    }

    /// <summary>Serializes the fields Unity would: public or [SerializeField], not static, readonly or [NonSerialized].</summary>
    internal sealed class SerializedFieldResolver : DefaultContractResolver
    {
        protected override List<MemberInfo> GetSerializableMembers(Type objectType)
        {
            List<MemberInfo> members = new List<MemberInfo>();
            HashSet<string> names = new HashSet<string>();
            for (Type t = objectType; t != null && t != typeof(object) && t != typeof(Object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    // Unlike Unity, no [Serializable] check is made on a field's class, and
                    // Newtonsoft writes whatever the field holds. So a Dictionary field, or a
                    // field whose class is not marked [Serializable], is written and read here,
                    // where Unity's JsonUtility skips it.
                    if ((f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && !f.IsInitOnly && !Cloner.IsNonSerialized(f)
                        && !typeof(Delegate).IsAssignableFrom(f.FieldType) && names.Add(f.Name))
                    {
                        members.Add(f);
                    }
                }
            }
            return members;
        }

        protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
        {
            JsonProperty p = base.CreateProperty(member, memberSerialization);
            p.Readable = true;
            p.Writable = true;
            return p;
        }
    }

    /// <summary>
    /// A reference to an engine object: written as {"instanceID":n} like Unity; read from a string as
    /// the Resources path of the object, anything else reads as null.
    /// </summary>
    internal sealed class ObjectReferenceConverter : JsonConverter
    {
        public override bool CanConvert(Type objectType)
        {
            return typeof(Object).IsAssignableFrom(objectType);
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            if (reader.TokenType == JsonToken.String) return Resources.Load((string)reader.Value, objectType);
            if (reader.TokenType != JsonToken.Null) reader.Skip();
            return null;
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            writer.WriteStartObject();
            writer.WritePropertyName("instanceID");
            writer.WriteValue(value == null ? 0 : ((Object)value).GetInstanceID());
            writer.WriteEndObject();
        }
    }
}
