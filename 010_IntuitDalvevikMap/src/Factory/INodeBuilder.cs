using System;
using System.Xml.XPath;

namespace Intuit.Dalvevik.Map.Factory
{
	/// <summary>
	/// Custom node builders will conform to this interface contract
	/// </summary>
	public interface INodeBuilder
	{
		/// <summary>
		/// Will be called by the ContolFactory to set any specific properties declared
		/// in the xml-based builder definition.
		/// </summary>
		/// <param name="theBuilder">The parent built</param>
		/// <param name="xmlBuilderDefinitionNode">The xml inside the builder definition</param>
		void SetBuilderProperties(DeclaredBuilder theBuilder
			,IXPathNavigable xmlBuilderDefinitionNode);

		/// <summary>
		/// Called when creating an instance of the type defined in the builder
		/// </summary>
		/// <returns>The instance created</returns>
		object CreateResultingObject(DeclaredBuilder theBuilder, IXPathNavigable sourceXmlNode);

		/// <summary>
		/// AppConfig will need to call with dynamic type, so this GetNodeType method
		/// splits out required functionality in CreateResultingObject
		/// so it can be called in advance to get the type. Signature follows CreateResultObject.
		/// You will also need to update any classes that implement INodeBuilder but dont extend
		/// AbstractNodeBuilder
		/// </summary>
		/// <param name="theBuilder"></param>
		/// <param name="sourceXmlNode"></param>
		/// <returns></returns>
		Type GetNodeType(DeclaredBuilder theBuilder, IXPathNavigable sourceXmlNode);

		/// <summary>
		/// For control factory spring style injection. If a class needs to wait
		/// to get reference the constructed object it can implement this method to have the factory
		/// set named properties indicated in the xml-definition
		/// </summary>
		/// <param name="theBuilder">The declared builder</param>
		/// <param name="resulting">The instance created</param>
		/// <param name="propertyName">The node name to set the the value to</param>
		/// <param name="value">The value to set</param>
		void SetNamedProperty(DeclaredBuilder theBuilder
			,object resulting
			,string propertyName
			,object value);

		/// <summary>
		/// Called after the node has been created to set the node properties
		/// </summary>
		/// <param name="theBuilder">The builder that created the instance</param>
		/// <param name="sourceXmlNode">The xml defined in the builder</param>
		/// <param name="resulting">The instance created</param>
		void SetNodeProperties(DeclaredBuilder theBuilder
			,IXPathNavigable sourceXmlNode
			,object resulting);

		/// <summary>
		/// Called after the node and all of its chilren have been created. This gives
		/// you a chance to construct a tree strucure in memory aphraforicly
		/// </summary>
		/// <param name="theBuilder">The builder that created the node</param>
		/// <param name="sourceXmlNode">The xml defined in the builder file for this node</param>
		/// <param name="parent">The node that was created to be the parent for the child</param>
		/// <param name="child">The node that was created to be the child for the parent</param>
		void AppendChildNode(DeclaredBuilder theBuilder
			,IXPathNavigable sourceXmlNode
			,object parent
			,object child);			
	}	//eof interface INodeBuilder
}
