using System;

namespace LorvaTor.Injection {
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = false, Inherited = true)]
    public class Inject : Attribute {
        public string identifier;
        public bool allowNull;

        public Inject(bool allowNull = false) {
            this.allowNull = allowNull;
        }

        public Inject(string identifier, bool allowNull = false) {
            this.identifier = identifier;
            this.allowNull = allowNull;
        }
    }
}
