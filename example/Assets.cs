/*
 * Loads a JSON file into a new ScriptableObject in two passes. First, Json.NET fills a fresh
 * instance. UnityContractResolver limits it to the fields Engine.SerializedFields reports and
 * builds every nested object through Engine.CreateSerializable, while ReferenceConverter turns
 * name strings into engine objects. Then FillDefaults walks the result and replaces the nulls left
 * behind. FillDefaults is internal so that component setup elsewhere can run the same pass.
 */
using System.Collections;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Example
{
    /// <summary>
    /// Reads an installer ScriptableObject from its JSON asset under Resources/Installers, as
    /// Unity deserializes an asset: classes are made without running a constructor that takes
    /// arguments, a null serializable class, list or string becomes an empty one, and references to
    /// prefabs, sprites and sounds are names: prefabs from the scene's prefabs, sprites as blank
    /// placeholders, sounds from Resources or a one-second placeholder.
    /// </summary>
    public static class Assets
    {
        /// <summary>
        /// The file path is Resources.root/Installers/&lt;name&gt;.json. The prefabs function must
        /// already answer every prefab name the JSON holds, because names are resolved during
        /// parsing and a null answer throws.
        /// </summary>
        public static T Load<T>(string name, Func<string, GameObject> prefabs) where T : ScriptableObject
        {
            var asset = ScriptableObject.CreateInstance<T>();
            var json = File.ReadAllText(Path.Combine(Resources.root, "Installers", name + ".json"));
            // Replace makes Json.NET build new nested objects and lists instead of merging into
            // the ones the fresh instance already holds.
            var settings = new JsonSerializerSettings
            {
                ContractResolver = new UnityContractResolver(),
                ObjectCreationHandling = ObjectCreationHandling.Replace,
                Converters = { new ReferenceConverter(prefabs) }
            };
            JsonConvert.PopulateObject(json, asset, settings);
            // This runs after population, so fields the JSON omits or sets to null still end up as
            // empty strings, lists, arrays or objects.
            FillDefaults(asset, 0);
            return asset;
        }

        /// <summary>
        /// True only for concrete [Serializable] classes that declare the attribute themselves,
        /// excluding strings, engine objects, delegates and types in namespaces starting with
        /// System.
        /// </summary>
        static bool IsSerializableClass(Type t) =>
            t.IsClass && !t.IsAbstract && t != typeof(string) && !typeof(Object).IsAssignableFrom(t) && t.IsDefined(typeof(SerializableAttribute), false)
            && !(t.Namespace ?? "").StartsWith("System") && !typeof(Delegate).IsAssignableFrom(t);

        internal static void FillDefaults(object obj, int depth)
        {
            // The depth limit ends the walk after ten nested levels, so classes that refer to one
            // another cannot recurse without end.
            if (obj == null || depth > 10) return;
            foreach (var f in Engine.SerializedFields(obj.GetType()))
            {
                var value = f.GetValue(obj);
                var t = f.FieldType;
                if (value == null)
                {
                    // Only these branches give a value; a null field of any other type, such as a
                    // GameObject or Sprite, stays null.
                    if (t == typeof(string)) value = "";
                    else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) value = Activator.CreateInstance(t);
                    else if (t.IsArray) value = Array.CreateInstance(t.GetElementType(), 0);
                    else if (IsSerializableClass(t) || typeof(UnityEngine.Events.UnityEventBase).IsAssignableFrom(t)) value = Engine.CreateSerializable(t);
                    if (value != null) f.SetValue(obj, value);
                }
                // Lists and arrays of non-primitive elements are walked item by item, and each
                // serializable item is filled one level deeper; an int[] is skipped whole.
                if (value is IList list && !(value is Array a && a.GetType().GetElementType().IsPrimitive))
                    foreach (var item in list) { if (item != null && IsSerializableClass(item.GetType())) FillDefaults(item, depth + 1); }
                else if (value != null && IsSerializableClass(value.GetType())) FillDefaults(value, depth + 1);
            }
        }

        sealed class UnityContractResolver : DefaultContractResolver
        {
            protected override JsonObjectContract CreateObjectContract(Type objectType)
            {
                var contract = base.CreateObjectContract(objectType);
                // Clearing the override creator and its parameters keeps Json.NET from picking a
                // constructor with arguments over this creator.
                contract.DefaultCreator = () => Engine.CreateSerializable(objectType);
                contract.OverrideCreator = null;
                contract.CreatorParameters.Clear();
                return contract;
            }

            /// <summary>
            /// Only the listed fields are read or written; properties and other fields are ignored.
            /// </summary>
            protected override List<MemberInfo> GetSerializableMembers(Type objectType) =>
                Engine.SerializedFields(objectType).Cast<MemberInfo>().ToList();

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                var property = base.CreateProperty(member, memberSerialization);
                // Forces every listed field to be both read and written, whatever flags the base
                // resolver gave it.
                property.Readable = property.Writable = true;
                return property;
            }
        }

        sealed class ReferenceConverter : JsonConverter
        {
            readonly Func<string, GameObject> prefabs;
            public ReferenceConverter(Func<string, GameObject> prefabs) { this.prefabs = prefabs; }

            public override bool CanConvert(Type t) => t == typeof(GameObject) || t == typeof(Sprite) || t == typeof(AudioClip) || typeof(Component).IsAssignableFrom(t);

            public override object ReadJson(JsonReader reader, Type t, object existing, JsonSerializer serializer)
            {
                var name = reader.Value as string;
                if (string.IsNullOrEmpty(name)) return null;
                if (t == typeof(Sprite)) return Sprite.Create(name);
                // A sound missing from Resources/Game/Sounds becomes a one-second clip with the
                // same name.
                if (t == typeof(AudioClip)) return Resources.Load<AudioClip>("Game/Sounds/" + name) ?? AudioClip.Create(name, 1f);
                var prefab = prefabs(name) ?? throw new InvalidOperationException("No prefab named " + name);
                return t == typeof(GameObject) ? prefab : prefab.GetComponent(t);
            }

            public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer) =>
                writer.WriteValue((value as Object)?.name);
        }
    }
}
