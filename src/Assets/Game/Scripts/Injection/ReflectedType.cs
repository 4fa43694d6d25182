/*
 * Builds and caches, per type, the list of fields carrying Inject, so Injector reflects over each
 * type only once. Get creates the entry on the first request and returns the same instance after
 * that.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

namespace LorvaTor.Injection {
    public class ReflectedType {
        private static Type InjectAttributeType = typeof(Inject);

        private static Dictionary<Type, ReflectedType> reflections = new Dictionary<Type, ReflectedType>();

        public ReflectedField[] fields;

        public static ReflectedType Get(Type type) {
            if(!reflections.ContainsKey(type)) {
                reflections.Add(type, Create(type));
            }
            return reflections[type];
        }

        private static ReflectedType Create(Type type) {
            var reflection = new ReflectedType();
            // Find reflected fields.
            var fieldsRefs = new List<ReflectedField>();
            // GetFields does not return private fields declared in a base class. Only the type's
            // own private fields and its inherited non-private ones are found.
            var fields = type.GetFields(BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
            foreach(var fld in fields) {
                var attributes = fld.GetCustomAttributes(InjectAttributeType, true);
                if(attributes.Length <= 0) {
                    continue;
                }
                var rfld = new ReflectedField();
                rfld.type = fld.FieldType;
                rfld.attribute = attributes[0] as Inject;
                rfld.fieldInfo = fld;
                fieldsRefs.Add(rfld);
            }
            reflection.fields = fieldsRefs.ToArray();
            return reflection;
        }
    }
}
