/*
 * Makes GUID strings and shallow copies; the copies come from calling object.MemberwiseClone
 * through reflection.
 */
using System;
using System.Reflection;

namespace LorvaTor {
    public static class DataUtils {
        private static MethodInfo memberwiseClone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);

        public static string GetGuid(bool compact) {
            // "N" gives 32 digits with no hyphens; "D" gives the hyphenated form.
            return Guid.NewGuid().ToString(compact ? "N" : "D");
        }

        public static T ShallowCopy<T>(T source) {
            // A null source is returned as it is.
            if(source == null) {
                return source;
            }
            return (T)memberwiseClone.Invoke(source, null);
        }
    }
}
