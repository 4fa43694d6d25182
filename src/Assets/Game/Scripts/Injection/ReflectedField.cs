/*
 * Cached reflection data for one Inject-marked field, built by ReflectedType.
 */
using System.Reflection;

namespace LorvaTor.Injection {
    public class ReflectedField {
        public System.Type type;
        public Inject attribute;
        public FieldInfo fieldInfo;
    }
}
