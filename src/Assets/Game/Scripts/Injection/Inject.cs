/*
 * Marks a field for Injector to fill, either by the field's type or by a named identifier, and
 * records whether a missing binding may leave the field null.
 */
using System;

namespace LorvaTor.Injection {
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = false, Inherited = true)]
    public class Inject : Attribute {
        public string identifier;
        public bool allowNull;
        public bool debug;
        public bool optional { get { return allowNull; } set { allowNull = value; } }
        public bool required { get { return !allowNull; } set { allowNull = !value; } }

        public Inject(bool allowNull = false, bool required = true) {
            // Passing required false forces optional, so Inject(true) and Inject(false, false)
            // both allow null.
            this.allowNull = allowNull || !required;
        }

        public Inject(string identifier, bool allowNull = false) {
            this.identifier = identifier;
            this.allowNull = allowNull;
        }
    }
}
