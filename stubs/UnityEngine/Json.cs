// Stand-in for Unity's UnityEngine.JsonUtility (no Unity here): Unity's field rules, with the text work done by Newtonsoft.Json.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    public static class JsonUtility
    {
        static readonly JsonSerializer serializer = JsonSerializer.Create(new JsonSerializerSettings
        {
            ContractResolver = new UnityContractResolver(),
            ObjectCreationHandling = ObjectCreationHandling.Replace,
            MissingMemberHandling = MissingMemberHandling.Ignore,
            NullValueHandling = NullValueHandling.Include,
            ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
            FloatParseHandling = FloatParseHandling.Double,
            MaxDepth = 64,
            Error = (sender, e) => { if (!(e.ErrorContext.Error is JsonReaderException)) e.ErrorContext.Handled = true; },
        });

        public static string ToJson(object obj) { return ToJson(obj, false); }

        public static string ToJson(object obj, bool prettyPrint)
        {
            if (obj == null) return "";
            Type t = obj.GetType();
            if (t.IsPrimitive || obj is string || t.IsEnum || obj is IEnumerable) return "{}";
            var sw = new StringWriter(System.Globalization.CultureInfo.InvariantCulture);
            using (var writer = new JsonTextWriter(sw))
            {
                writer.Formatting = prettyPrint ? Formatting.Indented : Formatting.None;
                writer.Indentation = 4;
                serializer.Serialize(writer, obj);
            }
            return sw.ToString();
        }

        public static T FromJson<T>(string json) { return (T)FromJson(json, typeof(T)); }

        public static object FromJson(string json, Type type)
        {
            if (type == null) throw new ArgumentNullException(nameof(type));
            if (typeof(Object).IsAssignableFrom(type))
                throw new ArgumentException("Cannot deserialize JSON to new instances of type '" + type.Name + ".'");
            if (string.IsNullOrWhiteSpace(json)) return type.IsValueType ? Activator.CreateInstance(type) : null;
            object target = UnityContractResolver.NewInstance(type);
            Populate(json, target);
            return target;
        }

        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            if (objectToOverwrite == null) throw new ArgumentNullException(nameof(objectToOverwrite));
            if (string.IsNullOrWhiteSpace(json)) return;
            Populate(json, objectToOverwrite);
        }

        static void Populate(string json, object target)
        {
            JObject root;
            try
            {
                using (var reader = new JsonTextReader(new StringReader(json)) { FloatParseHandling = FloatParseHandling.Double })
                {
                    JToken token = JToken.ReadFrom(reader);
                    root = token as JObject;
                    if (root == null) throw new ArgumentException("JSON must represent an object type.");
                }
            }
            catch (JsonReaderException e) { throw new ArgumentException("JSON parse error: " + e.Message, e); }
            using (var reader = root.CreateReader()) serializer.Populate(reader, target);
        }
    }

    // Unity's rules: public or [SerializeField] instance fields (not readonly, not [NonSerialized]) whose type Unity
    // serializes; no properties, no dictionaries; null strings/lists/nested classes are written as empty values;
    // references to UnityEngine.Object are written as {"instanceID":n}; enums as numbers.
    class UnityContractResolver : DefaultContractResolver
    {
        static readonly Assembly coreLib = typeof(object).Assembly;

        internal static object NewInstance(Type t)
        {
            if (t.IsValueType) return Activator.CreateInstance(t);
            try { return Activator.CreateInstance(t, true); }
            catch (MissingMethodException) { return RuntimeHelpers.GetUninitializedObject(t); }
        }

        static bool IsPlain(Type t)
        {
            return t.IsPrimitive || t == typeof(string) || t.IsEnum;
        }

        internal static bool IsCollection(Type t, out Type element)
        {
            element = null;
            if (t.IsArray && t.GetArrayRank() == 1) element = t.GetElementType();
            else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) element = t.GetGenericArguments()[0];
            return element != null;
        }

        static bool IsSerializableType(Type t, bool allowCollection)
        {
            Type element;
            if (IsPlain(t) || typeof(Object).IsAssignableFrom(t)) return true;
            if (IsCollection(t, out element)) return allowCollection && IsSerializableType(element, false);
            if (t.IsAbstract || t.IsInterface || t.IsGenericTypeDefinition || t.IsPointer || typeof(Delegate).IsAssignableFrom(t)) return false;
            if (t.Assembly == coreLib || (t.Namespace != null && t.Namespace.StartsWith("System"))) return false;
            return t.IsDefined(typeof(SerializableAttribute), false);
        }

        protected override List<MemberInfo> GetSerializableMembers(Type objectType)
        {
            var members = new List<MemberInfo>();
            var names = new HashSet<string>();
            for (Type t = objectType; t != null && t != typeof(object) && t != typeof(MonoBehaviour) && t != typeof(Object)
                 && t != typeof(ScriptableObject) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
            {
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
                    if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), true)) continue;
                    if (!IsSerializableType(f.FieldType, true)) continue;
                    if (names.Add(f.Name)) members.Add(f);
                }
            }
            return members;
        }

        protected override JsonObjectContract CreateObjectContract(Type objectType)
        {
            JsonObjectContract contract = base.CreateObjectContract(objectType);
            contract.DefaultCreator = () => NewInstance(objectType);
            contract.DefaultCreatorNonPublic = false;
            contract.OverrideCreator = null;
            contract.CreatorParameters.Clear();
            return contract;
        }

        protected override JsonContract CreateContract(Type objectType)
        {
            Type element;
            if (!IsPlain(objectType) && !IsCollection(objectType, out element) && !objectType.IsPrimitive)
                return CreateObjectContract(objectType);
            return base.CreateContract(objectType);
        }

        protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
        {
            JsonProperty p = base.CreateProperty(member, memberSerialization);
            var field = (FieldInfo)member;
            p.PropertyName = field.Name;
            p.Readable = true;
            p.Writable = true;
            p.Ignored = false;
            Type element;
            if (typeof(Object).IsAssignableFrom(field.FieldType))
            {
                p.PropertyType = typeof(InstanceRef);
                p.ValueProvider = new ReferenceValueProvider(field);
            }
            else if (IsCollection(field.FieldType, out element) && typeof(Object).IsAssignableFrom(element))
            {
                p.PropertyType = typeof(InstanceRef[]);
                p.ValueProvider = new ReferenceValueProvider(field);
            }
            else p.ValueProvider = new FilledValueProvider(field);
            return p;
        }

        // Gives Unity's "never null" values when writing.
        class FilledValueProvider : IValueProvider
        {
            readonly FieldInfo field;
            public FilledValueProvider(FieldInfo field) { this.field = field; }

            public object GetValue(object target)
            {
                object v = field.GetValue(target);
                return v ?? EmptyValue(field.FieldType, field.DeclaringType);
            }

            public void SetValue(object target, object value)
            {
                if (value == null && field.FieldType.IsValueType) return;
                field.SetValue(target, value);
            }

            static object EmptyValue(Type t, Type owner)
            {
                Type element;
                if (t == typeof(string)) return "";
                if (typeof(Object).IsAssignableFrom(t)) return null;
                if (t.IsArray) return Array.CreateInstance(t.GetElementType(), 0);
                if (IsCollection(t, out element)) return Activator.CreateInstance(t);
                // A field whose type is its own class, or a base of it, is written as null in this
                // stub; Unity never writes null for such a field and expands it down to its depth
                // limit of ten.
                if (t == owner || t.IsAssignableFrom(owner)) return null; // a class holding itself: stop here
                return NewInstance(t);
            }
        }
    }

    // How a reference to a UnityEngine.Object is written: {"instanceID":n} (0 for none).
    class InstanceRef
    {
        public int instanceID;
    }

    // Writes references as instance ids; reading them back leaves the field as it was (no object lookup at run time).
    class ReferenceValueProvider : IValueProvider
    {
        readonly FieldInfo field;
        public ReferenceValueProvider(FieldInfo field) { this.field = field; }

        static InstanceRef Ref(object o) { return new InstanceRef { instanceID = ReferenceEquals(o, null) ? 0 : ((Object)o).GetInstanceID() }; }

        public object GetValue(object target)
        {
            object v = field.GetValue(target);
            if (!(v is IEnumerable items) || v is Object) return Ref(v);
            var list = new List<InstanceRef>();
            foreach (var item in items) list.Add(Ref(item));
            return list.ToArray();
        }

        public void SetValue(object target, object value) { }
    }
}
