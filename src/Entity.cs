/*
 * Stores each property value in a dictionary keyed by the property name that CallerMemberName
 * supplies, so a subclass accessor is one line and a property never set reads as default(T).
 * EntityService builds its column lists from AssignedValues.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace VALRELIO.Services.TrustManagement
{
    /// <summary>
    /// 实体基类：记录被赋值的属性，插入与保存只写这些列
    /// </summary>
    public abstract class Entity
    {
        private readonly Dictionary<string, object> _values = new Dictionary<string, object>();

        /// <summary>
        /// 已赋值的属性（属性名 = 列名）
        /// </summary>
        public IReadOnlyDictionary<string, object> AssignedValues
        {
            get { return _values; }
        }

        protected T Get<T>([CallerMemberName] string name = null)
        {
            object value;
            return _values.TryGetValue(name, out value) ? (T)value : default(T);
        }

        protected void Set(object value, [CallerMemberName] string name = null)
        {
            // Assigning a default such as false still records the key, so that column is written;
            // only properties never assigned are left out.
            _values[name] = value;
        }
    }
}
