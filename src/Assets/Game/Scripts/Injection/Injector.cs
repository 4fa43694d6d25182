/*
 * Keeps a global registry of objects keyed by type or by string identifier and copies them into
 * fields marked with Inject. Bind and Unbind edit the two static dictionaries, and Inject asks
 * ReflectedType for the cached marked fields and sets each one from the registry. Objects must be
 * bound before Inject runs, because Inject copies the current value once and later binds do not
 * update fields already injected.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

namespace LorvaTor.Injection {
    public static class Injector {
        private static Dictionary<Type, object> bindingsByType = new Dictionary<Type, object>();
        private static Dictionary<string, object> bindingsByName = new Dictionary<string, object>();

        public static void Inject(this object o) {
            var reflection = ReflectedType.Get(o.GetType());
            int i = 0;
            for(; i < reflection.fields.Length; i++) {
                var rfld = reflection.fields[i];
                object value = null;
                // A field with an identifier is looked up only by name. Otherwise the exact
                // declared field type is the key, so an object bound under its subclass type does
                // not fill a base-class or interface field unless it was bound with Bind<T>.
                if(rfld.attribute.identifier.IsNullOrEmpty()) {
                    bindingsByType.TryGetValue(rfld.type, out value);
                } else {
                    bindingsByName.TryGetValue(rfld.attribute.identifier, out value);
                }
                // A missing binding only logs here. The field is still assigned null below, which
                // overwrites any value it held before, such as one set in the inspector.
                if(value == null && !rfld.attribute.allowNull) {
                    Debug.LogError(string.Format("Injector : Trying to inject a null value in a {0} field type. Check your binding order or set allowNull to true in the Inject attribute.", o.GetType()));
                }
                // Set value to field.
                rfld.fieldInfo.SetValue(o, value);
            }
        }

        public static void Bind(object o) {
            BindInternal(o.GetType(), o);
        }

        /// <summary>
        /// Registers o under T rather than under its runtime type, so a field declared as T
        /// receives it.
        /// </summary>
        public static void Bind<T>(object o) {
            BindInternal(typeof(T), o);
        }

        /// <summary>
        /// Removes whatever is bound to o's runtime type, even if that binding is another object. A
        /// string argument resolves to the Unbind(string identifier) overload, so use
        /// Unbind&lt;string&gt;() for a string bound by type.
        /// </summary>
        public static void Unbind(object o) {
            UnbindInternal(o.GetType());
        }

        public static void Unbind<T>() {
            UnbindInternal(typeof(T));
        }

        private static void BindInternal(Type type, object value) {
            // Rebinding is allowed: the old entry is dropped with a warning and the new value
            // replaces it.
            if(bindingsByType.ContainsKey(type)) {
                Debug.LogWarning(string.Format("Injector : Trying to rebind object of type {0} Please fix it!", type));
                bindingsByType.Remove(type);
            }
            bindingsByType.Add(type, value);
        }

        private static void UnbindInternal(Type type) {
            if(!bindingsByType.ContainsKey(type)) {
                Debug.LogWarning(string.Format("Injector : Trying to unbind missing object of type {0}. Please fix it!", type));
                return;
            }
            bindingsByType.Remove(type);
        }

        public static void Bind(object o, string identifier) {
            if(bindingsByName.ContainsKey(identifier)) {
                Debug.LogWarning(string.Format("Injector : Trying to rebind object with identifier {0}. Please fix it!", identifier));
                bindingsByName.Remove(identifier);
            }
            bindingsByName.Add(identifier, o);
        }

        public static void Unbind(string identifier) {
            if(!bindingsByName.ContainsKey(identifier)) {
                Debug.LogWarning(string.Format("Injector : Trying to unbind missing object with identifier {0}. Please fix it!", identifier));
                return;
            }
            bindingsByName.Remove(identifier);
        }
    }
}
