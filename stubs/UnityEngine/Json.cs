// Stand-in for Unity's JsonUtility, on Newtonsoft.Json: fields only (public or [SerializeField]), enums as numbers,
// nested [Serializable] classes and arrays; objects without a parameterless constructor are created uninitialized.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    public static class JsonUtility
    {
        private sealed class FieldContractResolver : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type objectType) =>
                Engine.SerializedFields(objectType).Cast<MemberInfo>().ToList();

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                var property = base.CreateProperty(member, memberSerialization);
                property.PropertyName = member.Name;
                property.Readable = true;
                property.Writable = true;
                return property;
            }

            protected override JsonObjectContract CreateObjectContract(Type objectType)
            {
                var contract = base.CreateObjectContract(objectType);
                if (!objectType.IsValueType && !objectType.IsAbstract)
                {
                    contract.DefaultCreator = () => Engine.NewInstance(objectType);
                    contract.DefaultCreatorNonPublic = false;
                    contract.OverrideCreator = null;
                }
                return contract;
            }
        }

        private static readonly JsonSerializerSettings s_Settings = new JsonSerializerSettings
        {
            ContractResolver = new FieldContractResolver(),
            ObjectCreationHandling = ObjectCreationHandling.Replace,
        };

        /// <summary>
        /// Newtonsoft writes and reads Dictionary fields, which Unity's JsonUtility skips. A null
        /// nested class field is written as null here, where Unity writes an object with default
        /// values.
        /// </summary>
        public static string ToJson(object obj) => obj == null ? "" : JsonConvert.SerializeObject(obj, s_Settings);
        public static T FromJson<T>(string json) => JsonConvert.DeserializeObject<T>(json, s_Settings);
        public static void FromJsonOverwrite(string json, object objectToOverwrite) => JsonConvert.PopulateObject(json, objectToOverwrite, s_Settings);
    }
}
