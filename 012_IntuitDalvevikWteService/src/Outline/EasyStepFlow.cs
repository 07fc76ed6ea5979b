using System;
using System.Reflection;

namespace Intuit.Dalvevik.Wte.Service.Outline
{
    /// <summary>
    /// The managed side of the EasyStep flow that the interview engine holds while it builds
    /// topics: it runs the enter function an entry point map names.
    /// </summary>
    public class EasyStepFlow
    {
        /// <summary>
        /// Calls the static, parameterless member a "[Bind Namespace.Class.Member]" binding names.
        /// </summary>
        public void EnterMapClass(string binding)
        {
            if (string.IsNullOrEmpty(binding))
            {
                return;
            }

            string typeName = "";
            string memberName = "";
            FunctionBindingParser.ParseFunctionBinding(binding, ref typeName, ref memberName);
            Type type = Type.GetType(typeName, true);
            type.InvokeMember(memberName, BindingFlags.Public | BindingFlags.Static | BindingFlags.InvokeMethod, null, null, null);
        }
    }
}
