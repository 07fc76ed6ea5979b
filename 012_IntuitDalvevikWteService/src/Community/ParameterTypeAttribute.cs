using System;

namespace Intuit.Dalvevik.Wte.Service.Community
{
    /// <summary>
    /// Names the query parameter a property of UrlParameters is sent under.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class ParameterTypeAttribute : Attribute
    {
        public ParameterTypeAttribute(string key)
        {
            Key = key;
        }

        public string Key { get; private set; }
    }
}
