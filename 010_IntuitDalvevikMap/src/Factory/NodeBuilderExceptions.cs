using System;
using System.Xml.XPath;

namespace Intuit.Dalvevik.Map.Factory
{
    /// <summary>No node builder strategy builds the node.</summary>
    [Serializable]
    public class NodeNotHandledException : DeclaredObjectModelException
    {
        public NodeNotHandledException(string message)
            : base(message)
        {
        }

        public IXPathNavigable SourceXmlNode { get; set; }
    }

    /// <summary>A node's type definition is missing or names no usable type.</summary>
    [Serializable]
    public class InvalidTypeDefinitionException : DeclaredObjectModelException
    {
        public InvalidTypeDefinitionException(string message)
            : base(message)
        {
        }

        public IXPathNavigable TypeDefinition { get; set; }
    }

    /// <summary>A declared property cannot be set on the object built.</summary>
    [Serializable]
    public class PropertyAssignmentException : DeclaredObjectModelException
    {
        public PropertyAssignmentException(string message)
            : base(message)
        {
        }

        public object TargetObject { get; set; }

        public string PropertyName { get; set; }

        public object PropertyValue { get; set; }
    }
}
