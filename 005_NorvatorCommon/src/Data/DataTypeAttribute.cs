namespace Norvator.Common.Data {
    using System;

    /// <summary>
    /// Names the CLR type a data type is carried as on the wire; the type decides the field's size
    /// in a dynamic data packet.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class DataTypeAttribute : Attribute {
        public Type Type { get; private set; }

        public DataTypeAttribute(Type type) {
            this.Type = type;
        }
    }
}
