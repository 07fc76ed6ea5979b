/*
 * Builds object graphs from XML by reflection, driven by type definitions. Definitions come from
 * the builder's child elements in SetBuilderProperties or, on a miss, from a named configuration
 * whose value for an element name is an XML fragment; both are kept in fTypeDictionary.
 * CreateResultingObject asks the DeclaredBuilder for an instance of the matched type,
 * SetNodeProperties copies plain attributes onto it, and AppendChildNode adds a built child to the
 * parent or to a list property of it. Text nodes are typed through their parent element's
 * text-definition, and failed property assignments are offered to the builder before being thrown.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using System.Text;
using System.Xml;
using System.Xml.XPath;

using Intuit.Dalvevik.Map.Base.Config;

namespace Intuit.Dalvevik.Map.Factory
{
  #region ReflectingNodeBuilder

  [Localizable(false)]
  public class ReflectingNodeBuilder : INodeBuilder
  {
    /// <summary>
    /// Cache of definitions, keyed by TagName (the short class name) for declared ones and by
    /// element local name for those read from configuration; configuration entries are added on
    /// first use and never removed.
    /// </summary>
    private Dictionary<String, TypeDefinition> fTypeDictionary = new Dictionary<String,TypeDefinition>();
    /// <summary>
    /// Name of the configuration consulted when an element or text node has no declared definition;
    /// an empty value turns the element lookup off.
    /// </summary>
    private String typeConfiguration;

    /// <summary>
    /// Attribute names read from the builder definition node and from each type definition; any
    /// other attribute is ignored.
    /// </summary>
    const String typeConfig = "type-config";

    const String typeAttr = "type";
    const String childPropertyAttr = "child-property";
    const String textPropertyAttr = "text-property";

    const String textDefinitionAttr = "text-definition";
    const String textDefinitionConfigAttr = "text-definition-config";

    #region Public Properties

    public string TypeDefinitionConfiguration
    {
      get 
      {
        return this.typeConfiguration;
      }

      set
      {
        this.typeConfiguration = value;
      }
    }

    #endregion // Public Properties

    #region IBuildStrategyNode Members

    public void SetBuilderProperties(DeclaredBuilder theBuilder, IXPathNavigable xmlBuilderDefinitionNode)
    {
      XPathNavigator builderNodeNavigator = xmlBuilderDefinitionNode.CreateNavigator();
      // GetAttribute returns an empty string when type-config is absent, so the configuration name
      // becomes empty and configuration lookups for elements are skipped.
      string t = builderNodeNavigator.GetAttribute(ReflectingNodeBuilder.typeConfig, "");

      if (t != null)
      {
        this.TypeDefinitionConfiguration = t;
      }

      // This is the same navigator, not a copy; moving it through the children works only because
      // the attribute has already been read.
      XPathNavigator typeDefinitionNode = builderNodeNavigator;

      // Every element child is read as a definition. A child without a type attribute leaves TagName
      // null, and the dictionary indexer throws on a null key.
      bool fMoreNodes = typeDefinitionNode.MoveToFirstChild();
      while (fMoreNodes)
      {
        if (typeDefinitionNode.NodeType == XPathNodeType.Element)
        {
          TypeDefinition d = new TypeDefinition(typeDefinitionNode.CreateNavigator());
          // Declared definitions are keyed by class name, not by the defining element's name: a
          // type attribute of "A.B.Widget, Asm" gives the key "Widget", which must equal the local
          // name of source elements. A later child for the same class overwrites an earlier one.
          this.fTypeDictionary[d.TagName] = d;
        }
        fMoreNodes = typeDefinitionNode.MoveToNext();
      }
    }

    public object CreateResultingObject(DeclaredBuilder theBuilder, IXPathNavigable sourceXmlNode)
    {
      if (theBuilder == null)
        throw new ArgumentNullException("theBuilder");

      // A missing definition is not an error here; the caller receives null and no instance is
      // created.
      TypeDefinition node = this.GetTypeDefinitionForNode(sourceXmlNode);
      if (node == null)
        return null;

      // For a text node the definition is the text type, so the instance is of that type, not of
      // the parent element's type.
      object result = theBuilder.CreateInstanceFromTypeReference(node.TypeReference, sourceXmlNode);

      // if the result isn't complex (hint: it's simple)
      XPathNavigator sourceNavigator = sourceXmlNode.CreateNavigator();
      XPathNodeType nodeType = sourceNavigator.NodeType;
      switch (nodeType)
      {
        // The text's string Value selects the string overload of AssignNamedProperty, so
        // conversion uses DeclaredBuilder.PropertyTypeConverter; the target property is the
        // definition's text-property.
        case XPathNodeType.Text:
          AssignNamedProperty(theBuilder, result, node.TextProperty, sourceNavigator.Value);
          break;
        default:
          break;
      }

      return result;
    }

    public Type GetNodeType(DeclaredBuilder theBuilder, System.Xml.XPath.IXPathNavigable sourceXmlNode)
    {
      TypeDefinition definition = GetTypeDefinitionForNode(sourceXmlNode);
      if (definition != null)
      {
        // Type.GetType returns null when the reference cannot be resolved, so callers get null
        // both for an unknown node and for an unloadable type.
        return Type.GetType(definition.TypeReference);
      }
      return null;
    }

   
    private TypeDefinition GetTypeDefinitionForNode(IXPathNavigable xmlNodeToBuild)
    {
      TypeDefinition typeDefinition = null;
      XPathNavigator sourceNavigator = xmlNodeToBuild.CreateNavigator();
      XPathNodeType nodeType = sourceNavigator.NodeType;
      // Only elements and text nodes have definitions; attributes, comments and other node kinds
      // yield null.
      switch (nodeType)
      {
        case XPathNodeType.Element:
          typeDefinition = this.GetTypeDefinitionForElement(xmlNodeToBuild);
          break;
        case XPathNodeType.Text:
          typeDefinition = this.GetTypeDefinitionForText(xmlNodeToBuild);
          break;
      }
      return typeDefinition;
    }

    private TypeDefinition GetTypeDefinitionForElement(IXPathNavigable xmlNodeToBuild)
    {
      XPathNavigator me = xmlNodeToBuild.CreateNavigator();
      // Declared and cached definitions take precedence, so a configuration entry never replaces
      // one already in the dictionary.
      if (this.fTypeDictionary.ContainsKey(me.LocalName))
        return this.fTypeDictionary[me.LocalName];

      // Not declared yet: look the definition up in the type configuration
      if (this.TypeDefinitionConfiguration.Length != 0)
      {
        // The configuration value stored under the element's local name must be an XML fragment
        // whose first node carries the type and the other definition attributes; an empty or
        // absent value means no definition.
        String typeSpec = ConfigManager.GetConfiguration(this.TypeDefinitionConfiguration).GetString(me.LocalName, "");
        if (typeSpec.Length != 0)
        {
          // Cached under the element name, so the configuration is read and parsed once per
          // element name.
          this.fTypeDictionary[me.LocalName] = new TypeDefinition(typeSpec);
          return this.fTypeDictionary[me.LocalName];
        }
      }
      return null;
    }


    private TypeDefinition GetTypeDefinitionForText(IXPathNavigable xmlNodeToBuild)
    {
      XPathNavigator xmlNavigator = xmlNodeToBuild.CreateNavigator();
      // A text node's definition is reached through its parent element, which is resolved the
      // usual way: dictionary first, then configuration.
      xmlNavigator.MoveToParent();
      TypeDefinition typeDef = GetTypeDefinitionForNode(xmlNavigator);

      // Get the config node that explains the properties needed for text
      string typeDefinitionConfig = typeDef.TextDefinitionConfig ?? this.TypeDefinitionConfiguration;
      // The parent's text-definition-config chooses the configuration that holds text definitions;
      // without it the builder's type-config is used, and an empty result is an error.
      if (typeDefinitionConfig.Length == 0)
      {
        StringBuilder message = new StringBuilder();
        message.AppendFormat("Parent type definition '{0}' missing text type defintion", xmlNavigator.OuterXml);
        throw new InvalidTypeDefinitionException(message.ToString()) {  TypeDefinition = xmlNavigator };
      }
      IBaseConfiguration textDefinitionConfig = ConfigManager.GetConfiguration(typeDefinitionConfig);
      if (typeDef.TextDefinition == null)
      {
        StringBuilder s = new StringBuilder();
        s.AppendFormat("Failed assigned Text property to parent node that doesn't suppor a text property. {0}", typeDef.TagName);
        throw new InvalidTypeDefinitionException(s.ToString()) { TypeDefinition = xmlNodeToBuild };
      }
      string textDefinitionKey = typeDef.TextDefinition;

      // The key named by the parent's text-definition is looked up and its value parsed as a new
      // TypeDefinition; this result is not cached, so it is parsed again on every call.
      string textDef = textDefinitionConfig.GetString(textDefinitionKey, "");
      if (String.IsNullOrEmpty(textDef))
      {
        StringBuilder message = new StringBuilder();
        message.AppendFormat("Parent Node {0} has a Text Defintion property {1}; However, that defintion doesn't exist", typeDef.TagName, typeDef.TextDefinition);
        throw new NodeNotHandledException(message.ToString()) { SourceXmlNode = xmlNodeToBuild };
      }

      return new TypeDefinition(textDef);
    }
    
    public void SetNamedProperty(DeclaredBuilder theBuilder, object resulting, String propertyName, object value)
    {
      // Object overload, so the value is converted to the property's type with Convert.ChangeType.
      AssignNamedProperty(theBuilder, resulting, propertyName, value);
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
                // Each attribute is assigned to the public property with the same case-sensitive
                // name; a missing or read-only property goes through the builder's exception
                // handling.
                AssignNamedProperty(theBuilder, resulting, xPathNavigator.Name, xPathNavigator.Value);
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

    private static MethodInfo GetSetMethodForNamedProperty(DeclaredBuilder theBuilder, object targetObject, String propertyName, object valueToAssign, out PropertyInfo propertyInfo)
    {
      StringBuilder messageBuilder = null;

      // Type.GetProperty with only a name searches public properties and matches the name
      // case-sensitively.
      propertyInfo = targetObject.GetType().GetProperty(propertyName);
      if (propertyInfo != null)
      {
        MethodInfo setMethod = propertyInfo.GetSetMethod();
        if (setMethod == null)
        {
          messageBuilder = new StringBuilder();
          messageBuilder.AppendFormat("No Set method exists for Property '{0}' on type {1}", propertyName, targetObject.ToString());
        }
        else
        {
          return setMethod;
        }
      }
      else
      {
        messageBuilder = new StringBuilder();
        messageBuilder.AppendFormat("Property '{0}' doesn't exist on type {1}", propertyName, targetObject.ToString());
      }

      PropertyAssignmentException ex = new PropertyAssignmentException(messageBuilder.ToString());
      ex.TargetObject = targetObject;
      ex.PropertyName = propertyName;
      ex.PropertyValue = valueToAssign;

      // When the builder reports the exception as handled, null is returned and the caller skips
      // the assignment without error.
      if (!theBuilder.IsExceptionHandled(ex))
          throw ex;

      return null;
    }

    internal static void AssignNamedProperty(DeclaredBuilder theBuilder, object targetObject, String propertyName, object valueToAssign)
    {
      PropertyInfo propertyInfo = null;
      MethodInfo setMethod = ReflectingNodeBuilder.GetSetMethodForNamedProperty(theBuilder, targetObject, propertyName, valueToAssign, out propertyInfo);
      if (setMethod != null)
      {

        // Convert.ChangeType needs a value convertible to the property type; for example the
        // string "42" assigned to an int property becomes 42, while an incompatible value throws.
        object valueToConvert = Convert.ChangeType(valueToAssign, propertyInfo.PropertyType);

        setMethod.Invoke(targetObject, new object[] { valueToConvert });
      }
    }

    internal static void AssignNamedProperty(DeclaredBuilder theBuilder, object targetObject, String propertyName, String valueToAssign)
    {
      PropertyInfo propertyInfo = null;
      MethodInfo setMethod = ReflectingNodeBuilder.GetSetMethodForNamedProperty(theBuilder, targetObject, propertyName, valueToAssign, out propertyInfo);

      if (setMethod != null)
      {
        // String values go through the builder's converter instead of Convert.ChangeType.
        object valueToConvert = DeclaredBuilder.PropertyTypeConverter(valueToAssign, propertyInfo.PropertyType);
        setMethod.Invoke(targetObject, new object[] { valueToConvert });
      }
    }

    public void AppendChildNode(DeclaredBuilder theBuilder, IXPathNavigable sourceXmlNode, object parent, object child)
    {
      if (parent == null)
        throw new ArgumentNullException("parent");

      // The definition comes from sourceXmlNode; its child-property names a property looked up on
      // the parent's own type, and that getter's result becomes the list that receives the child.
      ReflectingNodeBuilder.TypeDefinition declaredTypeDefintion = this.GetTypeDefinitionForElement(sourceXmlNode);

      object target = parent;

      if (declaredTypeDefintion.ChildProperty != null)
      {
        PropertyInfo childPropertyInfo = parent.GetType().GetProperty(declaredTypeDefintion.ChildProperty);

        if (childPropertyInfo == null)
        {
          StringBuilder errorMessage = new StringBuilder();
          errorMessage.AppendFormat("Type {0} doesn't have property {1}", declaredTypeDefintion.TypeReference, declaredTypeDefintion.ChildProperty);

          throw new InvalidTypeDefinitionException(errorMessage.ToString()) { TypeDefinition = sourceXmlNode };
        }

        MethodInfo childPropertyGetMethod = childPropertyInfo.GetGetMethod();

        if (childPropertyGetMethod == null)
        {
          StringBuilder errorMessage = new StringBuilder();
          errorMessage.AppendFormat("Type {0} has property {1}, but that property doesn't have a get method", declaredTypeDefintion.TypeReference, declaredTypeDefintion.ChildProperty);

          throw new InvalidTypeDefinitionException(errorMessage.ToString()) { TypeDefinition = sourceXmlNode };
        }

        // Without child-property the parent itself must be the list.
        target = childPropertyGetMethod.Invoke(parent, null);
      }

      // The target must implement the non-generic IList; otherwise NotImplementedException is
      // thrown and the child is not added.
      System.Collections.IList asList = target as System.Collections.IList;
      if (asList == null)
        throw new System.NotImplementedException("ReflectingNodeBuilder::AppendChildNode");

      asList.Add(child);
    }

    /// <summary>
    /// Parsed form of one definition element's attributes: the type to build plus the optional
    /// property and text-definition names the builder reads.
    /// </summary>
    private class TypeDefinition
    {
      string tagName;
      string textDefinitionConfig;
      string textDefinition;
      string textProperty;
      string childProperty;
      string typeName;

      public TypeDefinition(String strTypeDefinition)
      {
        XmlDocument myDoc = new XmlDocument();
        myDoc.LoadXml(strTypeDefinition);
        // Attributes are read from the first node of the parsed fragment, so the definition
        // element must come first in the string.
        XmlNode typeDefinitionNode = myDoc.FirstChild;
        this.InitializeFromXmlNode(typeDefinitionNode);
      }

      public TypeDefinition(IXPathNavigable xmlNode)
      {
        this.InitializeFromXmlNode(xmlNode);
      }

      private void InitializeFromXmlNode(IXPathNavigable xmlNode)
      {
        XPathNavigator assignmentNodeNavigator = xmlNode.CreateNavigator();

        // assignmentNodeNavigator is at the assignment node, ready to iterate attributes
        bool fNextAttribute = assignmentNodeNavigator.MoveToFirstAttribute();
        while (fNextAttribute)
        {
          // Matching uses the local name, so a prefix on an attribute does not stop it from being
          // recognised.
          String localName = assignmentNodeNavigator.LocalName;

          switch (localName)
          {
            case ReflectingNodeBuilder.typeAttr:
              {
                this.TypeReference = assignmentNodeNavigator.Value;
                // The type must resolve at parse time or the whole definition is rejected; TagName
                // then becomes the short class name, without namespace or assembly.
                Type classType = Type.GetType(this.TypeReference);
                if (classType == null)
                {
                  StringBuilder message = new StringBuilder();
                  message.AppendFormat("Invalid fully qualified type reference '{0}' attribute for type defintion {1}", this.TypeReference, assignmentNodeNavigator.OuterXml);
                  throw new InvalidTypeDefinitionException(message.ToString()) { TypeDefinition = xmlNode };
                }
                this.TagName = classType.Name;
              }
              break;
            case ReflectingNodeBuilder.childPropertyAttr:
              this.ChildProperty = assignmentNodeNavigator.Value;
              break;
            case ReflectingNodeBuilder.textPropertyAttr:
              this.TextProperty = assignmentNodeNavigator.Value;
              break;
            case ReflectingNodeBuilder.textDefinitionAttr:
              this.TextDefinition = assignmentNodeNavigator.Value;
              break;
            case ReflectingNodeBuilder.textDefinitionConfigAttr:
              this.TextDefinitionConfig = assignmentNodeNavigator.Value;
              break;
          }

          fNextAttribute = assignmentNodeNavigator.MoveToNextAttribute();
        }

      }

      public String TagName
      {
        get 
        {
          return this.tagName;
        }
        set
        {
          this.tagName = value;
        }
      }

      public String TextDefinitionConfig
      {
        get { return this.textDefinitionConfig; }
        set { this.textDefinitionConfig = value; }
      }

      public string TextDefinition
      {
        get { return this.textDefinition; }
        set { this.textDefinition = value; }
      }

      public string TextProperty
      {
        get 
        {
          return this.textProperty;
        }
        set
        {
          this.textProperty = value;
        }
      }

      public string ChildProperty
      {
        get
        {
          return this.childProperty;
        }
        set
        {
          this.childProperty = value;
        }
      }

      public string TypeReference
      {
        get
        {
          return this.typeName;
        }
        set
        {
          this.typeName = value;
        }
      }

    }
    
    

    #endregion // IBuildStrategyNode Members
  }

  #endregion // ReflectingNodeBuilder
}
