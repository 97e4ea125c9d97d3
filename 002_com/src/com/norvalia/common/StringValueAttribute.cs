using System;

namespace com.norvalia.common
{
    /// <summary>
    /// The user-facing text of an enum member, as TbResultCode gives it.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class StringValueAttribute : Attribute
    {
        public string StringValue { get; private set; }

        public StringValueAttribute(string value)
        {
            StringValue = value;
        }
    }
}
