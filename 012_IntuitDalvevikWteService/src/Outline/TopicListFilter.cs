using System;
using System.Reflection;
using Intuit.Dalvevik.Map;
using Intuit.Dalvevik.Wte.Service.Outline.Outline;

namespace Intuit.Dalvevik.Wte.Service.Outline
{
    /// <summary>
    /// Summary description for TopicListFilter.
    /// </summary>
    public class TopicListFilter : ITopicListFilter
    {
        /// <summary>
        /// Here we gather the EasyStep-defined function for us to call upon, we then execute
        /// the dynamic function and filter the Outline Items accordingly.
        /// </summary>
        /// <param name="function"></param>
        /// <param name="fsID"></param>
        /// <param name="item"></param>
        public TopicListFilterResults ExecuteTopicListFunction(string function, string fsID, OutlineItemConfiguration item)
        {
            string wteFilter = "";
            string wteMethod = "";

            // The binding string is split into a type name and a method name. The type must be
            // resolvable by Type.GetType, meaning an assembly-qualified name unless the type is in
            // this or a core assembly.
            FunctionBindingParser.ParseFunctionBinding(function, ref wteFilter, ref wteMethod);

            // Type.GetType returns null for a name it cannot resolve, which makes the InvokeMember
            // call below throw NullReferenceException.
            Type dalvevikType = Type.GetType(wteFilter);
            
            BindingFlags flags = BindingFlags.InvokeMethod | BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public;
            // The method is invoked statically with a null target and receives exactly (fsID, "",
            // "", item), so its signature must accept those four arguments and return
            // TopicListFilterResults.
            object[] args = new object[] { fsID, "", "", item };

            return (TopicListFilterResults)dalvevikType.InvokeMember(wteMethod, flags, null, null, args);
        }

    }
}
