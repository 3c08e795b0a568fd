/*
 * Attribute, allowed once per target and inherited, that marks any element for exclusion from
 * serialization.
 */
using System;

namespace Polenter.Serialization
{
    [AttributeUsageAttribute(AttributeTargets.All, Inherited = true, AllowMultiple = false)]
    public sealed class ExcludeFromSerializationAttribute : Attribute
    {
        public ExcludeFromSerializationAttribute()
        {
        }
    }
}
