/*
 * Stores game state as a string-keyed dictionary of arbitrary values, plus creation, update and
 * save timestamps. The dictionary itself is not serialized. BeforeWriting must run before the Save
 * is written out, packing the values into the data string as Json.NET JSON with type names, and
 * AfterReading must run after it is read back to rebuild the dictionary. A nested binder limits
 * which types that JSON may name on reading.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using LorvaTor;
using Newtonsoft.Json;
using UnityEngine;

namespace LorvaTor {
    [Serializable]
    public class Save {
        /// <summary>
        /// Both stamps are local DateTime.Now ticks, and Set refreshes updated.
        /// </summary>
        public long created = DateTime.Now.Ticks;
        public long updated = DateTime.Now.Ticks;

        public string deviceModel;
        public string deviceName;
        public long saved;

        [NonSerialized]
        private Dictionary<string, object> values = new Dictionary<string, object>();

        [SerializeField]
        private string data;
        [NonSerialized]
        JsonSerializerSettings settings;

        public Save() {}

        public T Get<T>(string key) {
            if(!values.ContainsKey(key)) {
                return default(T);
            }
            // Converts a value whose stored type differs from T, for example a long read back from
            // JSON and requested through Get<int>. Values already of type T, and values that are
            // not convertible, are cast directly, and that cast throws InvalidCastException on a
            // mismatch.
            if(values[key] is IConvertible && !(values[key] is T)) {
                return (T)Convert.ChangeType(values[key], typeof(T));
            }
            return (T)values[key];
        }

        public void Set(string key, object value) {
            values[key] = value;
            updated = DateTime.Now.Ticks;
        }

        // Only used for storage.

        public void BeforeWriting() {
            // Runs just before storage: records the device and the save time, then writes values
            // into data.
            deviceModel = SystemInfo.deviceModel;
            deviceName = SystemInfo.deviceName;
            saved = DateTime.Now.Ticks;
            data = JsonConvert.SerializeObject(values, GetSettings());
        }

        public void AfterReading() {
            if(data != null) {
                values = JsonConvert.DeserializeObject<Dictionary<string, object>>(data, GetSettings());
            }
        }

        private JsonSerializerSettings GetSettings() {
            if(settings == null) {
                settings = new JsonSerializerSettings();
                settings.Binder = new JsonSerializerSettingsBinder();
                // Type names are written for every value, so each value comes back as its original
                // type, within the limits the binder below allows.
                settings.TypeNameHandling = TypeNameHandling.All;
            }
            return settings;
        }

        private class JsonSerializerSettingsBinder : SerializationBinder {
            private Dictionary<string, Type> types = new Dictionary<string, Type>();

            private System.Reflection.Assembly assembly = typeof(Save).Assembly;

            public override void BindToName(Type serializedType, out string assemblyName, out string typeName) {
                // Writes the short assembly name and the full type name. Reading ignores the
                // assembly name and resolves by typeName alone.
                assemblyName = serializedType.Assembly.GetName().Name;
                typeName = serializedType.FullName;
            }

            public override Type BindToType(string assemblyName, string typeName) {
                // Each type name is resolved once. A name that is unknown or not storable is
                // cached as null.
                if(!types.ContainsKey(typeName)) {
                    var type = GetTypeByName(typeName);
                    types.Add(typeName, IsStorableType(type) ? type : null);
                }
                return types[typeName];
            }

            // Save values are game types, simple values and generic collections of them.
            private bool IsStorableType(Type type) {
                if(type == null) {
                    return false;
                }
                if(type.IsArray) {
                    return IsStorableType(type.GetElementType());
                }
                if(type.IsGenericType) {
                    var definition = type.GetGenericTypeDefinition();
                    // A generic type passes only if its definition comes from this assembly or
                    // System.Collections.Generic, or is Nullable<>, and every type argument passes
                    // too: Dictionary<string, int[]> passes, while Func<int> does not.
                    if(definition.Assembly != assembly && definition.Namespace != "System.Collections.Generic" && definition != typeof(Nullable<>)) {
                        return false;
                    }
                    foreach(var argument in type.GetGenericArguments()) {
                        if(!IsStorableType(argument)) {
                            return false;
                        }
                    }
                    return true;
                }
                if(type.Assembly == assembly) {
                    return true;
                }
                // Types outside this assembly must be primitives, enums or one of the listed
                // framework types.
                return type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(object)
                    || type == typeof(decimal) || type == typeof(DateTime) || type == typeof(TimeSpan) || type == typeof(Guid);
            }

            private Type GetTypeByName(string name) {
                // Direct Match.
                var type = Type.GetType(name);
                if(type != null) {
                    return type;
                }
                // Match by lower-case full name.
                foreach(var local in assembly.GetTypes()) {
                    // Only the local name is lowered, so this matches only an incoming name that
                    // is already all lower-case.
                    if(local.FullName.ToLower() == name) {
                        return local;
                    }
                }
                return null;
            }
        }
    }
}
