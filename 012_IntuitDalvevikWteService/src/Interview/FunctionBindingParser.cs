using System;

namespace Intuit.Dalvevik.Wte.Service
{
    /// <summary>
    /// Splits a managed binding of an interview script, "[Bind Namespace.Class.Member]" or plain
    /// "Namespace.Class.Member", into the type name and the member name.
    /// </summary>
    public static class FunctionBindingParser
    {
        private const string BindPrefix = "[Bind";

        public static void ParseFunctionBinding(string binding, ref string typeName, ref string memberName)
        {
            if (binding == null)
            {
                throw new ArgumentNullException("binding");
            }

            string text = binding.Trim();
            if (text.StartsWith(BindPrefix, StringComparison.Ordinal))
            {
                text = text.Substring(BindPrefix.Length).TrimEnd(']').Trim();
            }

            int lastDot = text.LastIndexOf('.');
            if (lastDot <= 0 || lastDot == text.Length - 1)
            {
                throw new FormatException("A managed binding names a type and a member: " + binding);
            }

            typeName = text.Substring(0, lastDot);
            memberName = text.Substring(lastDot + 1);
        }
    }
}
