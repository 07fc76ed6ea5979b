using System;
using System.ComponentModel;
using System.Security.Permissions;
using System.Xml;
using System.Xml.XPath;
using System.Xml.Xsl;
using System.Xml.Schema;
using Microsoft.Win32;
using System.Text;
using System.Windows.Markup;
using System.Reflection;
using Intuit.Dalvevik.Map.Base.Config;
using System.Collections;
using System.Collections.Generic;

namespace Intuit.Dalvevik.Map.Factory
{
    /// <summary>
    /// Builds object models from declared xml definitions using node builder strategies
    /// </summary>
    [Localizable(false)]
    public class DeclaredBuilder
    {
        #region Builder Delegates

        /// <summary>
        /// Exception Query Event for the DeclaredBuilder
        /// </summary>
        /// <param name="sender">Entity reporting the problem</param>
        /// <param name="exceptionToBeThrown">declared object model exception condition</param>
        /// <returns>true if information supplied to the builder can be fixed</returns>
        /// <remarks>The builder uses this event to allow an external entity to fix problems with the declared object model</remarks>
        public delegate bool ExceptionQueryEventHandler(DeclaredBuilder sender, DeclaredObjectModelException exceptionToBeThrown);

        #endregion

        #region Node Builder with Resulting Object

        /// <summary>
        /// A data structure to track the original node that started to parse its children and the resulting object
        /// from that node that what uses for its children to work with
        /// </summary>
        private class NodeBuilderWithResultingObject
        {
            #region Constructors

            public NodeBuilderWithResultingObject()
            {
            }

            public NodeBuilderWithResultingObject(object resultingObject, INodeBuilder nodeBuilder)
            {
                ResultingObject = resultingObject;

                CreatingNodeBuilder = nodeBuilder;
            }
            #endregion

            #region Public Properties

            /// <summary>
            /// The node obtained that defines the xml node
            /// </summary>
            /// <remarks> the node is used to parse it's children</remarks>
            public INodeBuilder CreatingNodeBuilder
            {
                get { return nodeBuilder; }
                set { nodeBuilder = value; }
            }

            /// <summary>
            /// The object Associated with the parent node so that a child object can be created
            /// </summary>
            public object ResultingObject
            {
                get { return fesultingObject; }
                set { fesultingObject = value; }
            }

            #endregion

            #region Private Member declarations

            private INodeBuilder nodeBuilder;
            private object fesultingObject;

            #endregion
        }
        #endregion

        #region ExceptionQuery Event

        /// <summary>
        /// The Exception Query Event to ask an entity outside the Builder to fix a condition in the Declared Object Model
        /// </summary>
        public event ExceptionQueryEventHandler ExceptionQuery;
        #endregion

        #region Constructors

        /// <summary>
        /// Instantiate a Declared Builder
        /// </summary>
        public DeclaredBuilder()
        {
        }

        /// <summary>
        /// Instantiate a Declared Builder
        /// </summary>
        /// <param name="exceptionQuery">the Exception Query Event Handler to hook up when the Builder is created</param>
        public DeclaredBuilder(ExceptionQueryEventHandler exceptionQuery)
        {
            // This builder has no strategies until a definition is loaded; building before that
            // goes through VerifyINodeBuilderStrategies.
            ExceptionQuery += exceptionQuery;
        }
        /// <summary>
        /// Instantiate a Declared Builder from the builder definition specified
        /// </summary>
        /// <param name="xmlBuilderDefinition">Xml Blob of type IXPathNavigable that has define node strategies for building objects</param>
        public DeclaredBuilder(IXPathNavigable xmlBuilderDefinition)
            : this(xmlBuilderDefinition, new ExceptionQueryEventHandler(DeclaredObjectModelException.HandleNoExceptions))
        {
        }
        /// <summary>
        /// Instantiate a Declared Builder from the builder definition specified
        /// </summary>
        /// <param name="xmlBuilderDefinition">Xml Blob of type IXPathNavigable that has define node strategies for building objects</param>
        /// <param name="exceptionQuery">the Exception Query Event Handler to hook up when the Builder is created</param>
        public DeclaredBuilder(IXPathNavigable xmlBuilderDefinition, ExceptionQueryEventHandler exceptionQuery)
        {
            ExceptionQuery += exceptionQuery;

            // Loading the definition may query the handler, so the handler is attached before the
            // strategies are built.
            NodeBuilderStrategies = xmlBuilderDefinition;
        }


        #endregion

        #region Static methods to build objects so that a Builder is not needed

        /// <summary>
        /// Collects problems with dotted complex property elements under one root and returns them
        /// as text; an empty string means none were found.
        /// </summary>
        private static string GetErrorsInSingleObjectXml(XPathNavigator xPath)
        {
            StringBuilder sb = new StringBuilder();
            // The root element itself cannot be a property element because it has no parent object
            // to assign to.
            if (xPath.LocalName.Contains("."))
            {
                sb.AppendFormat("Root node {0} cannot be a complex property.", xPath.LocalName);
            }
            // Checks every descendant element in the same namespace as the root, at any depth.
            XPathNodeIterator iter = xPath.SelectDescendants("", xPath.NamespaceURI, false);
            while (iter.MoveNext())
            {
                XPathNavigator n = iter.Current;
                if (n.LocalName.Contains("."))
                {
                    string parentName = n.LocalName.Substring(0, n.Name.IndexOf("."));
                    XPathNavigator n2 = n.Clone();
                    n2.MoveToParent();
                    // A property element must sit directly inside the element of the type it
                    // names, for example Window.Content inside Window.
                    if (!n2.LocalName.Equals(parentName))
                    {
                        sb.AppendFormat("\nThe parent (\"{0}\") from the node is not same as the parent from the XML (\"{1}\").  node={2}", parentName, n2.LocalName, n2.OuterXml);
                    }
                    n2 = null;
                    // A property element must contain exactly one child element giving the value
                    // type; zero and more than one are both reported.
                    if (!n.HasChildren)
                    {
                        sb.AppendFormat("\nThe complex property needs its type specified.  node={0}", n.OuterXml);
                    }
                    if (n.SelectChildren("", n.NamespaceURI).Count > 1)
                    {
                        sb.AppendFormat("\nOnly one type can be specified for the complex property.  node={0}", n.OuterXml);
                    }

                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// Checks each top level element separately and throws one ArgumentException holding all
        /// problems found.
        /// </summary>
        private static void VerifyObjectsXml(IXPathNavigable xmlBlob)
        {
            xmlBlob = NormalizeXPathToRootNode(xmlBlob);
            XPathNavigator xPath = xmlBlob.CreateNavigator();
            StringBuilder exceptionMsg = new StringBuilder();
            XPathNodeIterator iter = xPath.SelectChildren("", xPath.NamespaceURI);
            while (iter.MoveNext())
            {
                exceptionMsg.Append(GetErrorsInSingleObjectXml(iter.Current));
            }
            if (exceptionMsg.ToString().Length > 0)
            {
                throw new ArgumentException(exceptionMsg.ToString());
            }
        }
        private static void VerifyObjectXml(IXPathNavigable xmlBlob)
        {
            xmlBlob = NormalizeXPathToRootNode(xmlBlob);
            string exceptionMsg = GetErrorsInSingleObjectXml(xmlBlob.CreateNavigator());
            if (exceptionMsg.Length > 0)
            {
                throw new ArgumentException(exceptionMsg);
            }
        }

        /// <summary>
        /// Build Objects from the Xml Node Blob with the default Node Builders provided
        /// </summary>
        /// <param name="xmlBlob">Xml definition of the objects</param>
        /// <returns>the root objects defined</returns>
        public static IList<object> ObjectsFromXmlNode(IXPathNavigable xmlBlob)
        {
            xmlBlob = NormalizeXPathToRootNode(xmlBlob);
            return ObjectsFromXmlNode(xmlBlob, new ExceptionQueryEventHandler(DeclaredObjectModelException.HandleNoExceptions));
        }

        /// <summary>
        /// Build Objects from the Xml Node Blob with the default Node Builders provided
        /// </summary>
        /// <param name="xmlBlob">Xml definition of the objects</param>
        /// <returns>the root object defined</returns>
        public static IList<object> ObjectsFromXmlNode(IXPathNavigable xmlBlob, ExceptionQueryEventHandler exceptionQuery)
        {
            // Verification runs before the builder is created, so a bad object description fails
            // before any strategies are loaded.
            VerifyObjectsXml(xmlBlob);
            xmlBlob = NormalizeXPathToRootNode(xmlBlob);
                
            // The same document serves as builder definition and as object description; its
            // strategy elements are skipped when objects are built because they are in a
            // namespace.
            DeclaredBuilder builder = new DeclaredBuilder(xmlBlob, exceptionQuery);
            return builder.BuildObjectModels(xmlBlob);
        }

        /// <summary>
        /// Build an Object from the Xml Node Blob with the default Node Builders provided
        /// </summary>
        /// <param name="xmlBlob">Xml definition of the objects</param>
        /// <returns>the root object defined</returns>
        public static object ObjectFromXmlNode(IXPathNavigable xmlBlob)
        {
            xmlBlob = NormalizeXPathToRootNode(xmlBlob);
            return ObjectFromXmlNode(xmlBlob, new ExceptionQueryEventHandler(DeclaredObjectModelException.HandleNoExceptions));
        }
        /// <summary>
        /// Build an Object from the Xml Node Blob with the default Node Builders provided
        /// </summary>
        /// <param name="xmlBlob">Xml definition of the objects</param>
        /// <param name="exceptionQuery">the Exception Query Event Handler to hook up when the Builder is created</param>
        /// <returns>the root object defined</returns>
        public static object ObjectFromXmlNode(IXPathNavigable xmlBlob, ExceptionQueryEventHandler exceptionQuery)
        {
            xmlBlob = NormalizeXPathToRootNode(xmlBlob);
            // Here the document is both the builder definition and the object description, as in
            // ObjectsFromXmlNode.
            DeclaredBuilder builder = new DeclaredBuilder(xmlBlob, exceptionQuery);
            return builder.BuildObjectModel(xmlBlob);
        }

        /// <summary>
        /// Build Builder Definition from a Xml Node
        /// </summary>
        /// <param name="xmlBuilderDefinition">the xml definition that defines the strategies to use to build the object models</param>
        public void BuilderDefinitionFromXmlNode(IXPathNavigable xmlBuilderDefinition)
        {
            NodeBuilderStrategies = xmlBuilderDefinition;
        }



        /// <summary>
        /// Build an instance of the declared builder from an xml string defining the builder definitions
        /// </summary>
        /// <param name="xmlBuilderDefinition">the xml string defining the builder definitions</param>
        public DeclaredBuilder(string xmlBuilderDefinition)
            : this(xmlBuilderDefinition, new ExceptionQueryEventHandler(DeclaredObjectModelException.HandleNoExceptions))
        {
        }
        /// <summary>
        /// Build an instance of the declared builder from an xml defininition to define the builder definitions
        /// </summary>
        /// <param name="xmlBuilderDefinition">the xml definitionfinition to use to define the builder definitions</param>
        /// <param name="exceptionQuery">the Exception Query Event Handler to hook up when the Builder is defined</param>
        public DeclaredBuilder(string xmlBuilderDefinition, ExceptionQueryEventHandler exceptionQuery)
        {
            ExceptionQuery += exceptionQuery;
            // The handler is subscribed first so problems while loading the definition can already
            // be reported to it.
            BuilderDefinitionFromString(xmlBuilderDefinition);
        }

        /// <summary>
        /// Build Objects from the xml definition with the default Node Builders provided
        /// </summary>
        /// <param name="xmlBlob">Xml definitionfinition of the objects</param>
        /// <returns>the root objects defined</returns>
        public static IList<object> ObjectsFromString(string xmlBlob)
        {
            // A null handler means no subscriber is added and IsExceptionHandled returns false,
            // giving the same throwing behaviour as HandleNoExceptions.
            return ObjectsFromString(xmlBlob, null);
        }

        /// <summary>
        /// Build Objects from the xml definitionfinition with the default Node Builders provided
        /// </summary>
        /// <param name="xmlBlob">Xml definitionfinition of the objects</param>
        /// <param name="exceptionQuery">the Exception Query Event Handler to hook up when the Builder is defined</param>
        /// <returns>the root objects defined</returns>
        public static IList<object> ObjectsFromString(string xmlBlob, ExceptionQueryEventHandler exceptionQuery)
        {
            XmlDocument xd = new XmlDocument();
            xd.LoadXml(xmlBlob);
            return ObjectsFromXmlNode(xd, exceptionQuery);
        }

        /// <summary>
        /// Build an Object from the xml definition with the default Node Builders provided
        /// </summary>
        /// <param name="xmlBlob">Xml definition of the objects</param>
        /// <returns>the root object defined</returns>
        public static object ObjectFromString(string xmlBlob)
        {
            return ObjectFromString(xmlBlob, new ExceptionQueryEventHandler(DeclaredObjectModelException.HandleNoExceptions));
        }
        /// <summary>
        /// Build an Object from the xml definition with the default Node Builders provided
        /// </summary>
        /// <param name="xmlBlob">xml definition of the objects</param>
        /// <param name="exceptionQuery">the Exception Query Event Handler to hook up when the Builder is defined</param>
        /// <returns>the root object defined</returns>
        public static object ObjectFromString(string xmlBlob, ExceptionQueryEventHandler exceptionQuery)
        {
            XmlDocument xd = new XmlDocument();
            xd.LoadXml(xmlBlob);
            return ObjectFromXmlNode(xd, exceptionQuery);
        }

        /// <summary>
        /// Build Builder Definition from a xml definition to define the builder definitions
        /// </summary>
        /// <param name="xmlBuilderDefinition">the xml defining the builder definitions</param>
        public void BuilderDefinitionFromString(string xmlBuilderDefinition)
        {
            XmlDocument xd = new XmlDocument();
            xd.LoadXml(xmlBuilderDefinition);
            NodeBuilderStrategies = xd;
        }

        /// <summary>
        /// Build an instance of type DeclaredBuilder from a configuration
        /// </summary>
        /// <param name="configName">the name of the configuration file to get the blob from</param>
        /// <param name="configEntry">the name of the entry in the configuration file</param>
        public DeclaredBuilder(string configName, string configEntry)
            : this(configName, configEntry, new ExceptionQueryEventHandler(DeclaredObjectModelException.HandleNoExceptions))
        {
        }
        /// <summary>
        /// Build an instance of type DeclaredBuilder from a configuration
        /// </summary>
        /// <param name="configName">the name of the configuration file to get the strategies from</param>
        /// <param name="configEntry">the name of the entry in the configuration file</param>
        /// <param name="exceptionQuery">the Exception Query Event Handler to hook up when the Builder is defined</param>
        public DeclaredBuilder(string configName, string configEntry, ExceptionQueryEventHandler exceptionQuery)
        {
            ExceptionQuery += exceptionQuery;
            // The handler is subscribed before the configuration entry is read and parsed.
            BuilderDefinitionFromConfig(configName, configEntry);
        }

        /// <summary>
        /// Build Objects from the Config with the default Node Builders provided
        /// </summary>
        /// <param name="configName">the name of the configuration file to get the blob from</param>
        /// <param name="configEntry">the name of the entry in the configuration file</param>
        /// <returns>the root objects defined</returns>
        public static IList<object> ObjectsFromConfig(string configName, string configEntry)
        {
            return ObjectsFromConfig(configName, configEntry, new ExceptionQueryEventHandler(DeclaredObjectModelException.HandleNoExceptions));
        }
        /// <summary>
        /// Build Objects from the Config with the default Node Builders provided
        /// </summary>
        /// <param name="configName">the name of the configuration file to get the xml blob from</param>
        /// <param name="configEntry">the name of the entry in the configuration file</param>
        /// <param name="exceptionQuery">the Exception Query Event Handler to hook up when the Builder is defined</param>
        /// <returns>the root objects defined</returns>
        public static IList<object> ObjectsFromConfig(string configName, string configEntry, ExceptionQueryEventHandler exceptionQuery)
        {
            IBaseConfiguration config = ConfigManager.GetConfiguration(configName);
            XmlDocument xd = new XmlDocument();
            // A missing configuration entry makes LoadXml fail; nothing here provides a default
            // entry.
            xd.LoadXml(config.GetString(configEntry));
            return ObjectsFromXmlNode(xd, exceptionQuery);
        }

        /// <summary>
        /// Build an Object from the Config with the default Node Builders provided
        /// </summary>
        /// <param name="configName">the name of the configuration file to get the strategies from</param>
        /// <param name="configEntry">the name of the entry in the configuration file</param>
        /// <returns>the root object defined</returns>
        public static object ObjectFromConfig(string configName, string configEntry)
        {
            return ObjectFromConfig(configName, configEntry, new ExceptionQueryEventHandler(DeclaredObjectModelException.HandleNoExceptions));
        }
        /// <summary>
        /// Build an Object from the Config with the default Node Builders provided
        /// </summary>
        /// <param name="configName">the name of the configuration file to get the strategies</param>
        /// <param name="configEntry">the name of the entry in the configuration file</param>
        /// <param name="exceptionQuery">the Exception Query Event Handler to hook up when the Builder is defined</param>
        /// <returns>the root object defined</returns>
        public static object ObjectFromConfig(string configName, string configEntry, ExceptionQueryEventHandler exceptionQuery)
        {
            IBaseConfiguration config = ConfigManager.GetConfiguration(configName);
            XmlDocument xd = new XmlDocument();
            xd.LoadXml(config.GetString(configEntry));
            return ObjectFromXmlNode(xd, exceptionQuery);
        }

        /// <summary>
        /// Build Builder Definition from a Configuration
        /// </summary>
        /// <param name="configName">the name of the configuration file to get the strategies from</param>
        /// <param name="configEntry">the name of the entry in the configuration file</param>
        public void BuilderDefinitionFromConfig(string configName, string configEntry)
        {
            IBaseConfiguration config = ConfigManager.GetConfiguration(configName);
            XmlDocument xd = new XmlDocument();
            xd.LoadXml(config.GetString(configEntry));
            NodeBuilderStrategies = xd;
        }

        #endregion













        #region Public Builder Methods

        /// <summary>
        /// Build IList of Objects from the Xml Node Blob with the specified Node Builder
        /// </summary>
        /// <param name="xmlBlob">Xml definition of the objects of type IXPathNavigable</param>
        /// <returns>the root objects defined as IList<object></object>></returns>
        public IList<object> BuildObjectModels(IXPathNavigable xmlBlob)
        {
            VerifyINodeBuilderStrategies();
            // A document root is moved to its document element, so the children counted and built
            // below are the elements under the top element.
            xmlBlob = NormalizeXPathToRootNode(xmlBlob);//make sure we start at the root

            XPathNavigator xNav = xmlBlob.CreateNavigator();
            int count = 0;
            //need to do this so we don't create Arraylist with a inital capactity that is too large
            //if some of the nodes are complex properities, which do not become root objects
            if (xNav.MoveToFirstChild())
            {
                do
                {
                    if (string.IsNullOrEmpty(xNav.NamespaceURI))
                    {
                        count++;
                    }
                } while (xNav.MoveToNext());
            }

            IList<object> rootObjects = new List<object>(count);

            xNav = xmlBlob.CreateNavigator();
            if (xNav.MoveToFirstChild())
            {
                do
                {
                    if (string.IsNullOrEmpty(xNav.NamespaceURI))
                    {
                        // Each top level element without a namespace becomes one root object, in
                        // document order; an element with none gives an empty list.
                        object built = FromXmlNode(xNav);
                        rootObjects.Add(built);
                    }
                } while (xNav.MoveToNext());
            }
            return rootObjects;
        }

        /// <summary>
        /// When given a document, returns a navigator on its document element; any other node is
        /// returned where it is, so every caller can pass either a document or an element.
        /// </summary>
        private static IXPathNavigable NormalizeXPathToRootNode(IXPathNavigable xmlBlob)
        {
            XPathNavigator node = xmlBlob.CreateNavigator();
            XPathNodeType type = node.NodeType;
            if (type == XPathNodeType.Root)
            {
                // An empty document has no child, so the navigator stays on the root.
                node.MoveToFirstChild();
            }
            return node;
        }

        /// <summary>
        /// Build IList of Objects from the Xml Node Blob with the specified Node Builder
        /// </summary>
        /// <param name="xmlBlob">Xml definition of the objects in a string</param>
        /// <returns>the root objects defined as IList<object></returns>
        public IList<object> BuildObjectModelsFromString(string xmlBlob)
        {
            XmlDocument xd = new XmlDocument();
            xd.LoadXml(xmlBlob);
            return BuildObjectModels(xd);
        }

        /// <summary>
        /// Build IList<Objects> using the xml definition that resides in a configuration.
        /// </summary>
        /// <param name="configName">the name of the configuration file to get the xml definition from</param>
        /// <param name="configEntry">the name of the entry in the configuration file</param>
        /// <returns></returns>
        public IList<object> BuildObjectModelsFromConfig(string configName, string configEntry)
        {
            IBaseConfiguration config = ConfigManager.GetConfiguration(configName);
            XmlDocument xd = new XmlDocument();
            xd.LoadXml(config.GetString(configEntry));
            return BuildObjectModels(xd);
        }

        /// <summary>
        /// Build an Object from the Xml Node Blob with the default Node Builders provided
        /// </summary>
        /// <param name="xmlBlob">Xml definition of the objects that of type IXPathNavigable</param>
        /// <returns>the root objects defined as System.Object</returns>
        public object BuildObjectModel(IXPathNavigable xmlBlob)
        {
            VerifyINodeBuilderStrategies();
            // Structural checks run on the single root before any object is created, so an invalid
            // definition fails with ArgumentException and builds nothing.
            VerifyObjectXml(xmlBlob);
            xmlBlob = NormalizeXPathToRootNode(xmlBlob);
            return FromXmlNode(xmlBlob);
        }


        /// <summary>
        /// Build an Object from the Xml Node Blob with the default Node Builders provided
        /// </summary>
        /// <param name="xmlBlob">Xml definition of the objects</param>
        /// <returns>the root object defined</returns>
        public object BuildObjectModelFromString(string xmlBlob)
        {
            XmlDocument xd = new XmlDocument();
            xd.LoadXml(xmlBlob);
            return BuildObjectModel(xd);
        }
        /// <summary>
        /// Build an Object from the Config with the default Node Builders provided
        /// </summary>
        /// <param name="configName">the name of the configuration file to get the strategies from</param>
        /// <param name="configEntry">the name of the entry in the configuration file</param>
        /// <returns>the root object defined</returns>
        public object BuildObjectModelFromConfig(string configName, string configEntry)
        {
            IBaseConfiguration config = ConfigManager.GetConfiguration(configName);
            XmlDocument xd = new XmlDocument();
            xd.LoadXml(config.GetString(configEntry));
            return BuildObjectModel(xd);
        }

        #endregion

        #region Private Builder Methods
        /// <summary>
        /// return an object created from the xml node specified 
        /// </summary>
        /// <param name="xmlNode">the node specifying the xml to create an object from</param>
        /// <returns>the object created</returns>
        private object FromXmlNode(IXPathNavigable xmlNode)
        {
            // Get Builder for Node being parsed
            NodeBuilderWithResultingObject resultingObject = BuildResultingObject(xmlNode);

            // recurse via Nodebuilder strategies
            return FromXmlNode(xmlNode, resultingObject);
        }

        /// <summary>
        /// return an object created from the xml node specified
        /// </summary>
        /// <param name="xmlNode">the node to in which to create an object</param>
        /// <param name="resultingObject">the parent object from which to create the child object </param>
        /// <returns>the child object created from the parent</returns>
        private object FromXmlNode(IXPathNavigable xmlNode, NodeBuilderWithResultingObject resultingObject)
        {

            //Before Parsing for Child Nodes, give parent Node a chance to apply its attributes
            resultingObject.CreatingNodeBuilder.SetNodeProperties(this, xmlNode, resultingObject.ResultingObject);

            // For each child node call FromXmlNode on that child node
            XPathNavigator iNodeNavigator = xmlNode.CreateNavigator();
            if (iNodeNavigator.MoveToFirstChild())
            {
                do
                {
                    // Exclude specially reserved namespaces
                    if (string.IsNullOrEmpty(iNodeNavigator.NamespaceURI))
                    {
                        // Build Child Objects, and apply them to node
                        object childObject = null;

                        //If the Node Is Named with a "." an parent.child property must be set
                        if (iNodeNavigator.Name.Contains("."))
                        {
                            // Everything after the first dot is the property name, for example
                            // "Window.Content" gives "Content".
                            string propName = iNodeNavigator.Name.Substring(iNodeNavigator.Name.IndexOf(".")+1);
                            XPathNavigator xpCC = iNodeNavigator.Clone();
                            // The type of the property value comes from the single child element
                            // inside the property element.
                            xpCC.MoveToFirstChild();
                            // Have INodebuilder call INodeBuilder for child node and assign value to parent node
                            INodeBuilder childNodeBuilder = null;
                            Type childObjectType = null;
                            // Only GetNodeType is asked here, so the strategy that names the type
                            // also becomes the one used for that child.
                            foreach (INodeBuilder builder in nodeBuilderStrategies)
                            {
                                childObjectType = builder.GetNodeType(this, xpCC);
                                if (childObjectType != null)
                                {
                                    childNodeBuilder = builder;
                                    break;
                                }
                            }

                            if (childNodeBuilder == null || childObjectType == null)
                            {
                                StringBuilder exceptionMsg = new StringBuilder();
                                exceptionMsg.AppendFormat("Complex Property {0}: There is no INodeBuilder that handles the complex property type {1}",
                                    propName, xpCC.Name);
                                throw new InvalidTypeDefinitionException(exceptionMsg.ToString()) { TypeDefinition = xpCC };
                            }


                            // Get Property through reflection via parent node and then call INodeBuilder to attach child to node

                            PropertyInfo childProperty = resultingObject.ResultingObject.GetType().GetProperty(propName, childObjectType);

                            // if child Property == null, throw exception
                            if (childProperty == null)
                            {
                                StringBuilder exceptionMsg = new StringBuilder();
                                if (childObjectType != null)
                                {
                                    exceptionMsg.AppendFormat("There is no complex property {0} of the type {1}", propName, childObjectType.ToString());
                                }
                                throw new InvalidCastException(exceptionMsg.ToString());
                            }

                            // query if we should set or get
                            if (childProperty.GetSetMethod() == null)
                            {
                                // The getter must return a non-null object for the read-only case,
                                // because the child strategy sets properties on it.
                                childObject = childProperty.GetGetMethod().Invoke(resultingObject.ResultingObject, null);
                                //This point of execution handles complex property creation via interfaces.  Interfaces within a partular property must be type correct per the property info.
                                FromXmlNode(xpCC, new NodeBuilderWithResultingObject(childObject, childNodeBuilder));
                            }
                            else
                            {
                                // A writable property gets a newly built object, which the
                                // strategy that recognised the type assigns by name.
                                childObject = FromXmlNode(xpCC);
                                if (childNodeBuilder != null)
                                {
                                    childNodeBuilder.SetNamedProperty(this, resultingObject.ResultingObject, propName, childObject);
                                }
                                
                            }
                        }
                        else
                        {
                            // Plain child elements are built first and then handed to the parent's
                            // strategy, so a child is complete before it is appended.
                            childObject = FromXmlNode(iNodeNavigator.CreateNavigator());
                            resultingObject.CreatingNodeBuilder.AppendChildNode(this, xmlNode, resultingObject.ResultingObject, childObject);
                        }
                    }


                } while (iNodeNavigator.MoveToNext());
            }
            return resultingObject.ResultingObject;
        }
        /// <summary>
        /// create an object from the xml node that is the resulitng node
        /// </summary>
        /// <param name="xmlNode">the xml node from which to create an object</param>
        /// <returns>the object from the xml node</returns>
        private NodeBuilderWithResultingObject BuildResultingObject(IXPathNavigable xmlNode)
        {
            NodeBuilderWithResultingObject ret = new NodeBuilderWithResultingObject();
            // The first strategy that returns a non-null object owns the node, both for creating
            // it and later for its properties and children.
            foreach (INodeBuilder nodeBuilder in nodeBuilderStrategies)
            {
                object buildObject = nodeBuilder.CreateResultingObject(this, xmlNode);
                if (buildObject != null)
                {
                    ret.CreatingNodeBuilder = nodeBuilder;
                    ret.ResultingObject = buildObject;
                    return ret;
                }
            }
            StringBuilder exceptionMsg = new StringBuilder();
            exceptionMsg.AppendFormat("No Strategy can build for {0}", xmlNode.CreateNavigator().LocalName);
            // The exception carries the node so a caller can see which element no strategy
            // accepted.
            throw new NodeNotHandledException(exceptionMsg.ToString()) { SourceXmlNode = xmlNode };
        }

        /// <summary>
        /// Asggns a Node Builder with namespace "http://schemas.microsoft.com/winfx/2006/xaml"
        /// to assign a class name reference
        /// </summary>
        /// <param name="iNode">a node builder stragegy to build the class name</param>
        private void AddXamlNodeBuilder(IXPathNavigable iNode)
        {
            XPathNavigator nav = iNode.CreateNavigator();
            XmlNode node = nav.UnderlyingObject as XmlNode;
            if (node != null)
            {
                // The prefix is looked up from the XAML namespace URI rather than assumed, so an
                // x:Class style attribute is found under whatever prefix the document declares.
                string prefix = node.GetPrefixOfNamespace(XamlNamespace);
                if (!String.IsNullOrEmpty(prefix))
                {
                    XmlNamespaceManager nsMgr = new XmlNamespaceManager(nav.NameTable);
                    nsMgr.AddNamespace(prefix, XamlNamespace);
                    XPathNavigator n = nav.SelectSingleNode("@" + prefix + ":Class", nsMgr);

                    if (n != null)
                    {
                        // The registered builder pairs the definition root element name with the
                        // class name given in the attribute.
                        nodeBuilderStrategies.Add(new XamlClassReferenceNodeBuilder(nav.LocalName, n.Value));
                    }

                }

            }
        }
        /// <summary>
        /// create the node builder strategies from a builder definition
        /// </summary>
        /// <param name="xmlBuilderDefinition">an xml blob that defines the node builder strategies</param>
        private void BuildNodeBuilderStrategies(IXPathNavigable xmlBuilderDefinition)
        {
            Logger.Instance().Trace("DeclaredBuilder.BuildNodeBuilderStrategies()");
            TraceXmlNode(xmlBuilderDefinition);
            xmlBuilderDefinition = NormalizeXPathToRootNode(xmlBuilderDefinition);//make sure we start at the root


            // Apply XAML Node builder rule if present
            AddXamlNodeBuilder(xmlBuilderDefinition);

            XPathNavigator node = xmlBuilderDefinition.CreateNavigator();
            for (bool ok = node.MoveToFirstChild(); ok; ok = node.MoveToNext())
            {
                TraceXmlNode(node);

                // Strategy nodes are read only while they sit in the builder definition namespace;
                // the first sibling in any other namespace ends the scan, so every definition and
                // node-builder element must come before any other element.
                if (node.NamespaceURI != namespaceURN)
                {
                    // Only process builder strategy nodes
                    Logger.Instance().Trace("Terminating Search; Node not in Builder Defintion namespece");
                    break;
                }

                // Elements in the builder namespace with any other local name fall through the
                // switch and are skipped without error.
                switch (node.LocalName)
                {
                    case definitionTag:
                        // Load Builder Definition from configuration
                        string configName = node.GetAttribute(configAttr, "");
                        string configEntry = node.GetAttribute(entryAttr, "");

                        if (configName.Length <= 0)
                        {
                            // An empty or missing config attribute falls back to the default
                            // configuration name; the entry attribute has no default.
                            configName = defaultBuilderDefinitionConfig;
                        }
                        // Add builders loaded by this builder definition
                        IBaseConfiguration config = ConfigManager.GetConfiguration(configName);
                        XmlDocument xd = new XmlDocument();
                        xd.LoadXml(config.GetString(configEntry));
                        // A definition element pulls in another builder definition from
                        // configuration and recurses, so its strategies go into the same list at
                        // this point and keep their order relative to the surrounding node-builder
                        // elements.
                        BuildNodeBuilderStrategies(xd);
                        break;

                    case nodeBuilderTag:
                        // GetNodeBuilder-from Node Builder Strategy
                        // Set DeclaredBuilder to builder
                        // Determine Builder Name or TypeOf builder
                        string nodeBuilderType = node.GetAttribute(typeAttr, "");

                        if (nodeBuilderType.Length <= 0)
                        {
                            // A node-builder element without a type attribute gets the default
                            // reflecting node builder.
                            nodeBuilderType = defaultNodeBuilderType;
                        }

                        INodeBuilder nodeBuilder = (INodeBuilder)CreateInstanceFromTypeReference(nodeBuilderType, node);
                        // The strategy receives its own element so it can read its settings before
                        // it is added; a failure here leaves it out of the list.
                        nodeBuilder.SetBuilderProperties(this, node.CreateNavigator());
                        // List order is lookup order: the first strategy that answers for a node
                        // wins in BuildResultingObject and in complex property lookup.
                        nodeBuilderStrategies.Add(nodeBuilder);
                        break;
                }
            }
        }

        /// <summary>
        /// Write a Node to the trace log
        /// </summary>
        /// <param name="node">Node to Write to the trace log</param>
        private static void TraceXmlNode(IXPathNavigable node)
        {
            // The node text is only assembled when tracing is on, so disabled tracing costs one
            // check.
            if (Logger.Instance().IsTraceEnabled())
            {
                XPathNavigator nav = node.CreateNavigator();
                StringBuilder sb = new StringBuilder();
                sb.AppendFormat("<{0} ", nav.Name);
                // Only the start tag with its attributes is written, not the children.
                bool ok = nav.MoveToFirstAttribute();
                while (ok)
                {
                    sb.AppendFormat("{0}='{1}' ", nav.Name, nav.Value);
                    ok = nav.MoveToNextAttribute();
                }
                sb.Append(">");
                Logger.Instance().Trace(sb);
            }

        }
        /// <summary>
        /// setter for builder definition that builds nodebuilder strategies
        /// </summary>
        private IXPathNavigable NodeBuilderStrategies
        {
            // Setting a definition replaces all strategies; the list is cleared first, so loading
            // a second definition does not merge with the first.
            set
            {
                nodeBuilderStrategies.Clear();
                BuildNodeBuilderStrategies(value);
            }
        }

        /// <summary>
        /// Verify that there are NodeBuilder Strategies
        /// </summary>
        /// <remarks>raises DeclaredObjectMOdelException Exception</remarks>
        public void VerifyINodeBuilderStrategies()
        {
            // An empty list is the only condition checked; strategies that handle no nodes pass
            // this check.
            if (nodeBuilderStrategies.Count == 0)
            {
                StringBuilder msg = new StringBuilder();
                msg.AppendFormat("No builder defintion with INodeBuilder strategies have been assicated with the DeclaredBuilder");
                NoBuilderDefinitionException exceptionToBeThrown = new NoBuilderDefinitionException(msg.ToString());
                // A handler may supply a builder definition on the exception; when it returns
                // true, that definition replaces the empty strategy list and building carries on
                // without throwing.
                if (IsExceptionHandled(exceptionToBeThrown))
                {
                    // The supplied definition is not checked again here, so an empty one leaves
                    // the list empty without a second query.
                    NodeBuilderStrategies = exceptionToBeThrown.BuilderDefinition;
                }
                else
                {
                    throw exceptionToBeThrown;
                }

            }
        }




        /// <summary>
        /// convert a class reference to an object reference
        /// </summary>
        /// <param name="node">the xml node representig the class reference</param>
        /// <returns>the object that results</returns>
        private object ConvertClassParamterToObject(XPathNavigator node)
        {
            XPathNavigator clsNode = node.CreateNavigator();
            // The class element wraps exactly one child, which is the object to build.
            clsNode.MoveToFirstChild();
            return FromXmlNode(clsNode);
        }

        /// <summary>
        /// convert an Enum paramter to an Object
        /// </summary>
        /// <param name="node">the xml node representing the enum reference</param>
        /// <returns>the object that Results</returns>
        private object ConvertEnumParamterToObject(XPathNavigator node)
        {
            // For evaluation purposes, must build a iNode Representing
            // the enumeration's name so the enumerations type can be determined
            StringBuilder enumNode = new StringBuilder();
            // A bare element with only the parameter name is built so strategies can look the name
            // up as a type; the parameter value itself is not part of that probe.
            enumNode.AppendFormat("<{0}/>", node.LocalName);
            
            XmlDocument xnode = new XmlDocument();
            xnode.LoadXml(enumNode.ToString());

            XPathNavigator nav = xnode.CreateNavigator();
            nav.MoveToFirstChild();

            // Every strategy is asked in order; a failure to parse the value is logged and the
            // next strategy is tried, and null is returned only when none succeeds.
            for (int i = 0; i < nodeBuilderStrategies.Count; i++)
            {
                INodeBuilder builder = nodeBuilderStrategies[i];
                Type enumType = builder.GetNodeType(this, nav);
                try
                {
                    if (enumType != null)
                    {
                        // The parse ignores case, so "red" matches a member named Red.
                        return System.Enum.Parse(enumType, node.Value, true);
                    }
                }
                catch (Exception e)
                {
                    Logger.Instance().Error(string.Format("Unable to convert {0} to type: {1}", node.Value, enumType), e);
                }
            }
            return null;
        }

        /// <summary>
        /// convert typed paramter nodes to objects
        /// </summary>
        /// <param name="node">the xml node representing the typed paramter</param>
        /// <returns>the object that results</returns>
        private object ConvertTypedParamtersToObjects(XPathNavigator node)
        {
            // The local name of a typed parameter selects its type; names not listed here are
            // treated as enumeration names and resolved through the strategies.
            object value = null;
            switch (node.LocalName)
            {
                // Both spellings of string are accepted; int and Int32, and float and Single, map
                // to the same types.
                case "String" : case "string":
                    value = node.Value;
                    break;
                case "Boolean":
                    // Parse methods use the current culture, so numbers and dates such as "1,5" or
                    // "3/4/2020" read differently on machines with different regional settings; a
                    // value that fails to parse throws from here.
                    value = Boolean.Parse(node.Value);
                    break;
                case "Char":
                    value = Char.Parse(node.Value);
                    break;
                case "SByte":
                    value = SByte.Parse(node.Value);
                    break;
                case "Byte":
                    value = Byte.Parse(node.Value);
                    break;
                case "int":
                    value = Int32.Parse(node.Value);
                    break;
                case "Int16":
                    value = Int16.Parse(node.Value);
                    break;
                case "Int32":
                    value = Int32.Parse(node.Value);
                    break;
                case "Int64":
                    value = Int64.Parse(node.Value);
                    break;
                case "UInt16":
                    value = UInt16.Parse(node.Value);
                    break;
                case "UInt32":
                    value = UInt32.Parse(node.Value);
                    break;
                case "UInt64":
                    value = UInt64.Parse(node.Value);
                    break;
                case "float":
                    value = Single.Parse(node.Value);
                    break;
                case "Single":
                    value = Single.Parse(node.Value);
                    break;
                case "Double":
                    value = Double.Parse(node.Value);
                    break;
                case "Decimal":
                    value = Decimal.Parse(node.Value);
                    break;
                case "DateTime":
                    value = DateTime.Parse(node.Value);
                    break;
                // A class parameter builds a full object from its first child element using the
                // normal node strategies.
                case "class":
                    value = ConvertClassParamterToObject(node);
                    break;
                default:
                    value = ConvertEnumParamterToObject(node);
                    break;
            }

            // Null means neither a native type nor any strategy could produce a value, and a
            // parameter never receives null.
            if (value == null)
            {
                StringBuilder exceptionMsg = new StringBuilder();
                exceptionMsg.AppendFormat("Unknown type {0}; If this is not a native type, it must have a type definition in the builder defintion in order to use it as a typed paramter",
                    node.CreateNavigator().OuterXml);
                throw new NodeNotHandledException(exceptionMsg.ToString()) { SourceXmlNode = node };
            }

            return value;
        }



        #endregion

        #region Public Builder Utility Methods

        /// <summary>
        /// Create an Instance from a type reference and pass the construtor parameter specified in the defintion
        /// </summary>
        /// <param name="fullyQualifiedTypeReference">the fully qualified type reference that follows the Type.GetType(string) format.</param>
        /// <param name="xmlNodeToBuild">an xml node containing Constructor paramters for the constructor for the type</param>
        /// <returns>the object created</returns>
        public object CreateInstanceFromTypeReference(string fullyQualifiedTypeReference, IXPathNavigable xmlNodeToBuild)
        {
            if (xmlNodeToBuild == null)
            {
                throw new ArgumentNullException(@"xmlNodeToBuild");
            }
            // Type.GetType needs an assembly qualified name for types outside the calling assembly
            // and mscorlib, such as the default node builder constant.
            Type type = Type.GetType(fullyQualifiedTypeReference);
            if (type != null)
            {
                XPathNavigator nav = xmlNodeToBuild.CreateNavigator();
                // Only the first ctor child element is used: the method returns from inside the
                // loop, so further ctor elements are ignored.
                foreach (XPathNavigator ctor in nav.SelectChildren(ConstrutorParametersTag, namespaceURN))
                {
                    // Every child of the ctor element in the builder namespace becomes one
                    // argument, in document order; their local names select the conversion in
                    // ConvertTypedParamtersToObjects.
                    XPathNodeIterator paramIter = ctor.SelectChildren(String.Empty, namespaceURN);
                    nav.MoveToFirstChild();
                    object[] ctorParameters = new object[paramIter.Count];
                    int indx = 0;
                    foreach (XPathNavigator n in paramIter)
                    {
                        ctorParameters[indx++] = ConvertTypedParamtersToObjects(n);
                    }
                    // Activator picks the constructor from the runtime types of the converted
                    // arguments, so the element names must produce exactly the parameter types,
                    // for example Int32 rather than Int64.
                    return Activator.CreateInstance(type, ctorParameters);
                }
                // With no ctor element the type needs a public parameterless constructor.
                return Activator.CreateInstance(type);

            }

            StringBuilder msg = new StringBuilder();
            msg.AppendFormat(@"Unknown Type: System.Type.GetType({0})==null", fullyQualifiedTypeReference);
            TypeReferenceLoadException exceptionToBeThrown = new TypeReferenceLoadException(msg.ToString());
            exceptionToBeThrown.TypeReference = fullyQualifiedTypeReference;
            // A handler may repair an unknown type by placing an object in CreatedObject;
            // returning true without setting it still ends in the throw below.
            if (IsExceptionHandled(exceptionToBeThrown))
            {
                if (exceptionToBeThrown.CreatedObject != null)
                {
                    return exceptionToBeThrown.CreatedObject;
                }
            }


            throw exceptionToBeThrown;

        }

        /// <summary>
        /// Convert a string to the type that it represents
        /// </summary>
        /// <param name="valueToAssign">the string form of the paramter to convert</param>
        /// <param name="type">the type that the value represents</param>
        /// <returns></returns>
        public static object PropertyTypeConverter(string valueToAssign, Type type)
        {

            if (type == null)
            {
                // The argument name reported is the type attribute name.
                throw new ArgumentNullException(typeAttr);
            }
            if (type.IsEnum)
            {
                // Enumeration names are matched without case; other types go through
                // Convert.ChangeType, which needs an IConvertible target and uses the current
                // culture.
                return System.Enum.Parse(type, valueToAssign, true);
            }

            return Convert.ChangeType(valueToAssign, type);
        }









        #endregion

        #region Private Declarations and Constants
        private const string defaultBuilderDefinitionConfig = "DeclaredBuilderDictionary";
        private const string defaultNodeBuilderType = "Intuit.Dalvevik.Map.Factory.ReflectingNodeBuilder, Intuit.Dalvevik.Map";

        /// <summary>
        /// Elements in this namespace are builder definition instructions and are never built as
        /// objects.
        /// </summary>
        private const string namespaceURN = "urn:DeclaredBuilderDefinition";
        private const string definitionTag = "definition";
        private const string configAttr = "config";
        private const string entryAttr = "entry";
        private const string nodeBuilderTag = "node-builder";
        private const string typeAttr = "type";

        /// <summary>
        /// Constructor arguments are read from ctor elements in the builder definition namespace.
        /// </summary>
        private const string ConstrutorParametersTag = "ctor";

        /// <summary>
        /// Strategy list in lookup order; filled by BuildNodeBuilderStrategies and emptied by the
        /// NodeBuilderStrategies setter.
        /// </summary>
        private List<INodeBuilder> nodeBuilderStrategies = new List<INodeBuilder>();
        private const string XamlNamespace = "http://schemas.microsoft.com/winfx/2006/xaml";
        #endregion

        #region Exception Support Declarations

        /// <summary>
        /// Is the Exception to be thrown handled by an Exception Query Handler
        /// </summary>
        /// <param name="exceptionToByThrown">the DeclaredObjectModelException to examine</param>
        /// <returns>true if the Declared Declared Object Model Exception has been handled, otherwise false</returns>
        /// <remarks>An exception is considered handled if a subscriber to the ExceptionQuery Event wants te exception to be thrown or not</remarks>
        public bool IsExceptionHandled(DeclaredObjectModelException exceptionToByThrown)
        {
            if (ExceptionQuery != null)
            {
                // Handlers are called one at a time in subscription order, and the first one
                // returning true stops the loop, so later handlers never see that exception.
                Delegate[] invocationList = ExceptionQuery.GetInvocationList();

                for (int i = 0; i < invocationList.Length; i++)
                {
                    ExceptionQueryEventHandler eventHandler = (ExceptionQueryEventHandler)invocationList[i];
                    // DynamicInvoke returns the boxed bool of the handler; with the default
                    // HandleNoExceptions handler this is always false and the caller throws.
                    object rc = eventHandler.DynamicInvoke(this, exceptionToByThrown);
                    if ((bool)rc == true)
                    {
                        Logger.Instance().Trace("Exception Being Handled");
                        return true;
                    }
                }
            }
            return false;
        }
        #endregion

    }

    /// <summary>
    /// Declared Object Model Exception serves as the basic property exception for the Declared Builder
    /// </summary>
    [Serializable]
    [Localizable(false)]
    public class DeclaredObjectModelException : Exception
    {
        #region Constructors

        /// <summary>
        /// Instantiate a new instance of a DeclaredObjectModelException
        /// </summary>
        public DeclaredObjectModelException()
        {
        }

        /// <summary>
        /// Instantiate a new instance of a DeclaredObjectModelException
        /// </summary>
        /// <param name="message">message to be displayed</param>
        public DeclaredObjectModelException(string message)
            : base(message)
        {
        }
        /// <summary>
        /// Instantiate a new instance of a DeclaredObjectModelException
        /// </summary>
        /// <param name="message">message to be displayed</param>
        /// <param name="innerException">inner exception that is the base cause of this exception</param>
        public DeclaredObjectModelException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        /// <summary>
        /// Instantiate a new instance of a DeclaredObjectModelException during Serialization
        /// </summary>
        /// <param name="info">Serialization information</param>
        /// <param name="context">Streaming context</param>
        protected DeclaredObjectModelException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {
        }


        #endregion

        #region Static Default Exception Query
        /// <summary>
        /// A default exception query handler that always indicates to the builder that the
        /// exception was not handled so that an exception is thrown.
        /// </summary>
        /// <param name="sender">the Declared Builder object reporting the exceptional condition</param>
        /// <param name="exceptionToBeThrown">exceptional conidtion</param>
        /// <returns>false</returns>
        public static bool HandleNoExceptions(DeclaredBuilder sender, DeclaredObjectModelException exceptionToBeThrown)
        {
            // Always false, so every reported problem ends in an exception.
            return false;
        }
        #endregion
    }
    /// <summary>
    /// DeclaredObjectModelException Specific to the Case when the was no Builder Strategy assigned to the Declared Builder
    /// </summary>
    [Serializable]
    [Localizable(false)]
    public class NoBuilderDefinitionException : DeclaredObjectModelException
    {
        /// <summary>
        /// Instantiate an instance ofa NoBuilderDefinitionException
        /// </summary>
        public NoBuilderDefinitionException()
        {
        }
        /// <summary>
        /// Instantiate an instance ofa NoBuilderDefinitionException
        /// </summary>
        /// <param name="message">message to be displayed</param>
        public NoBuilderDefinitionException(string message)
            : base(message)
        {
        }
        /// <summary>
        /// Instantiate an instance ofa NoBuilderDefinitionException
        /// </summary>
        /// <param name="message">message to be display</param>
        /// <param name="innerException">the inner exception contributing to this exception</param>
        public NoBuilderDefinitionException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
        /// <summary>
        /// Deserialization Support
        /// </summary>
        /// <param name="info">serialization information</param>
        /// <param name="context">streaming contet</param>
        protected NoBuilderDefinitionException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {
            if (info != null)
            {

                // The definition is stored as outer XML text and parsed back into a new document
                // on deserialization.
                string xmlBuilderDefibition = info.GetString(BuilderDefintionKey);
                if (!string.IsNullOrEmpty(xmlBuilderDefibition))
                {
                    XmlDocument xd = new XmlDocument();
                    xd.LoadXml(xmlBuilderDefibition);
                    builderDefinition = xd;
                }
            }
        }

        /// <summary>
        /// Serialization Support
        /// </summary>
        /// <param name="info">serialization information</param>
        /// <param name="context">streaming context</param>
        [SecurityPermissionAttribute(SecurityAction.LinkDemand, SerializationFormatter = true)]
        public override void GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
        {
            base.GetObjectData(info, context);
            if (info != null)
            {
                if (builderDefinition != null)
                {
                    // Only the outer XML text is saved, so the definition round trips as a new
                    // document rather than the same object.
                    info.AddValue(BuilderDefintionKey, builderDefinition.CreateNavigator().OuterXml);
                }
            }
        }

        /// <summary>
        /// Get or Set the Builder Definition that was ve used in the Declared Builder Creation
        /// </summary>
        public IXPathNavigable BuilderDefinition
        {
            get { return builderDefinition; }
            set { builderDefinition = value; }
        }
        /// <summary>
        /// Variable that holds the Builder Defintion used to be handled by and exception query handler
        /// </summary>
        private IXPathNavigable builderDefinition;
        /// <summary>
        /// Serialization constant for the builder definition variable
        /// </summary>
        private readonly string BuilderDefintionKey = "BuilderDefinition";

    }
    /// <summary>
    /// DeclaredObjectModelException Specific to the Case when the was a fully qualified type reference load exception
    /// </summary>
    [Serializable]
    public class TypeReferenceLoadException : DeclaredObjectModelException
    {
        /// <summary>
        /// Instantiate an instance ofa TypeReferenceLoadException
        /// </summary>
        public TypeReferenceLoadException()
        {
        }
        /// <summary>
        /// Instantiate an instance ofa TypeReferenceLoadException
        /// </summary>
        /// <param name="message">message to be displayed</param>
        public TypeReferenceLoadException(string message)
            : base(message)
        {
        }
        /// <summary>
        /// Instantiate an instance ofa TypeReferenceLoadException
        /// </summary>
        /// <param name="message">message to be displayed</param>
        /// <param name="innerException">the inner exception contributing to this exception</param>
        public TypeReferenceLoadException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
        /// <summary>
        /// Deserialization Support
        /// </summary>
        /// <param name="info">serialization inormation</param>
        /// <param name="context">streaming context</param>
        protected TypeReferenceLoadException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {
            if (info != null)
            {
                typeReference = info.GetString(TypeReferenceKey);
            }
        }
        /// <summary>
        /// Serialization Support
        /// </summary>
        /// <param name="info">serialization inormation</param>
        /// <param name="context">streaming context</param>
        [SecurityPermissionAttribute(SecurityAction.LinkDemand, SerializationFormatter = true)]
        public override void GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
        {
            base.GetObjectData(info, context);
            if (info != null)
            {
                if (typeReference != null)
                {
                    info.AddValue(TypeReferenceKey, typeReference);
                }
            }
        }
        /// <summary>
        /// Get or Set the Type reference 
        /// </summary>
        public string TypeReference
        {
            get { return typeReference; }
            set { typeReference = value; }
        }
        /// <summary>
        /// a place to store an object that was created in response to an Exception raised
        /// </summary>
        public object CreatedObject
        {
            get { return createdObject; }
            set { createdObject = value; }
        }
        #region Private Declarations
        private string typeReference;
        /// <summary>
        /// The created object is not serialized, so it is null after a round trip; only the type
        /// reference survives.
        /// </summary>
        [NonSerialized]
        private object createdObject;

        private readonly string TypeReferenceKey = "TypeReference";
        #endregion
    }
}
