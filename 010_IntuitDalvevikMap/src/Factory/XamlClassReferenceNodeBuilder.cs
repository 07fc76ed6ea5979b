/*
 * Builds objects for a single XML tag by creating a fixed type specification through the
 * DeclaredBuilder and copying the element's plain attributes onto it as properties. It reuses the
 * reflection helpers of ReflectingNodeBuilder for assignment. Builder configuration, type lookup
 * and child appending are not supported and throw NotSupportedException. The tag name and type
 * specification are set once in the constructor and never change.
 */
using System;
using System.Xml.XPath;

namespace Intuit.Dalvevik.Map.Factory
{
  using System.ComponentModel;

  #region XamlClassReferenceNodeBuilder

  [Localizable(false)]
  public class XamlClassReferenceNodeBuilder : INodeBuilder
  {
    private string myTagName;
    private string myTypeSpecification;

    public XamlClassReferenceNodeBuilder(string tagName, string typeSpecification)
    {
      myTagName = tagName;
      myTypeSpecification = typeSpecification;
    }

    #region IBuildStrategyNode Members

    public void SetBuilderProperties(DeclaredBuilder theBuilder, IXPathNavigable xmlBuilderDefinitionNode)
    {
      throw new NotSupportedException("SetBuilderProperties not supported by XamlClassReferenceNodeBuilder; Use full builder defintion");
    }

    public object CreateResultingObject(DeclaredBuilder theBuilder, IXPathNavigable sourceXmlNode)
    {
      if (theBuilder == null)
        throw new ArgumentNullException("theBuilder");

      if (sourceXmlNode == null)
        throw new ArgumentNullException("sourceXmlNode");

      XPathNavigator navigator = sourceXmlNode.CreateNavigator();

      // The node's local name must equal the configured tag exactly; any other node is refused
      // with NodeNotHandledException rather than returning null.
      if (navigator.LocalName != this.myTagName)
        throw new NodeNotHandledException("XamlClassReferenceNodeBuilder for type " + this.myTagName + " asked to build node " + navigator.LocalName);

      return theBuilder.CreateInstanceFromTypeReference(this.myTypeSpecification, sourceXmlNode);
    }


    public Type GetNodeType(DeclaredBuilder theBuilder, System.Xml.XPath.IXPathNavigable sourceXmlNode)
    {
      throw new NotSupportedException("SetNamedProperty not supported by XamlClassReferenceNodeBuilder; Use full builder defintion");
    }

    public void SetNamedProperty(DeclaredBuilder theBuilder, object resulting, String propertyName, object value)
    {
      // Uses the object overload, so the value is converted with Convert.ChangeType, unlike the
      // attribute path in SetNodeProperties.
      ReflectingNodeBuilder.AssignNamedProperty(theBuilder, resulting, propertyName, value);
      return;
    }


    public void SetNodeProperties(DeclaredBuilder theBuilder, IXPathNavigable sourceXmlNode, object resulting)
    {
      if (sourceXmlNode == null)
        throw new ArgumentNullException("sourceXmlNode");

      XPathNavigator xPathNavigator = sourceXmlNode.CreateNavigator();
      XPathNodeType xPathNodeType = xPathNavigator.NodeType;
      switch (xPathNodeType)
      {
        case XPathNodeType.Element:
          {
            bool fMoreAttributes = xPathNavigator.MoveToFirstAttribute();
            while (fMoreAttributes)
            {
              // Explicitly avoid namespaced attributes because
              // the schema (validation) portion puts these here
              // as well as the server side declaration of salience
              if (String.IsNullOrEmpty(xPathNavigator.NamespaceURI))
              {
                // Attribute values are strings, so the string overload runs and conversion goes
                // through DeclaredBuilder.PropertyTypeConverter; each property must match its
                // attribute name exactly, and a failure is offered to the builder's exception
                // handling.
                ReflectingNodeBuilder.AssignNamedProperty(theBuilder, resulting, xPathNavigator.Name, xPathNavigator.Value);
              }
              fMoreAttributes = xPathNavigator.MoveToNextAttribute();
            }
          }
          break;
        default:
          // This is perfectly OK for attributes and text nodes
          break;
      }
    }

    public void AppendChildNode(DeclaredBuilder theBuilder, IXPathNavigable sourceXmlNode, object parent, object child)
    {
      throw new NotSupportedException("AppendChildNode not supported by XamlClassReferenceNodeBuilder; Use full builder defintion");
    }
    #endregion // IBuildStrategyNode Members
  }

  #endregion // XamlClassReferenceNodeBuilder

}
