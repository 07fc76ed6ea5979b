using System;
using System.Text;
using System.Diagnostics;
using System.Collections;
using System.Xml;
using System.Xml.XPath;
using System.Globalization;
using System.Diagnostics.CodeAnalysis;

namespace Intuit.Dalvevik.Map.Cache
{
	/// <summary>
	/// HierarchicalCache is the Singleton that supports Hierarchical Caching
	/// </summary>
	public class HierarchicalCache
	{
		#region Attributes
		/// <summary>
		/// An object element carries its strategy key in this attribute. Elements without it are
		/// groups, and the queries below tell the two apart that way.
		/// </summary>
		private const string objectIdAttributeName = "objectId";
		private System.Xml.XmlDocument rootXml = new System.Xml.XmlDocument();
		/// <summary>
		/// Every prepared path starts with this, and it matches the root element created in the
		/// constructor.
		/// </summary>
		private const string rootElement = "/HierarchicalCache";
		private System.Xml.XmlElement objectXmlMap;
		private static ICacheStrategy cacheStrategy;
		/// <summary>
		/// Object element names begin with this prefix. PrepareXpath rejects path items that start
		/// with it, so group names cannot collide with object elements.
		/// </summary>
		private string objectElementNamePrefix = typeof(HierarchicalCache).FullName + ".Object";
		#endregion

		private const string configName = "Cache";
		private const string configEntry = "HierarchicalCacheStrategy";
		private HierarchicalCache()
		{
			// The XML holds only the hierarchy; the objects themselves live in the strategy, keyed
			// by node id. The strategy type comes from the "Cache" configuration entry.
			cacheStrategy = (ICacheStrategy)Map.Factory.DeclaredBuilder.ObjectFromConfig(configName, configEntry);
			objectXmlMap = rootXml.CreateElement("HierarchicalCache");
			rootXml.AppendChild(objectXmlMap);
		}
		static HierarchicalCache cache = null;

		/// <summary>
		/// Returns the single cache instance, creating it on first use.
		/// </summary>
		/// <returns></returns>
    [SuppressMessage("Microsoft.Design", "CA1024:UsePropertiesWhereAppropriate")]
		public static HierarchicalCache GetCacheService()
		{
			// Double-checked creation. The second test inside the lock stops two threads that both
			// saw null from building two instances.
			if (cache == null)
			{
				lock (HierarchicalCache.forLockingWhenCreatingHierarchicalCache)
				{
					if (cache == null)
					{
						cache=new HierarchicalCache ();
					}
				}
				Logger.Instance().Trace (String.Format(CultureInfo.CurrentUICulture,"Started the Cache Service with {0} strategy.", cacheStrategy.GetType().ToString()));
			}
			return cache;
		}

		private static object forLockingWhenCreatingHierarchicalCache = new object();

		/// <summary>
		/// Add a node with objects below, corresponding to elements in the specified group.
		/// </summary>
		/// <param name="groupElement">An xml node in the cache tree.</param>
		/// <param name="o">The object to place in the group.</param>
		private void Add(System.Xml.XmlNode groupElement, object o)
		{
			// Change from dashed GUID to non-dashed GUID, since XML Element names cannot start with digits.
			String nodeId = Guid.NewGuid().ToString();
			// The element name is the prefix followed by the Guid with its dashes removed, which
			// is 32 hex digits. The attribute keeps the dashed form, and that form is the strategy
			// key.
			System.Xml.XmlElement objectElement = objectXmlMap.OwnerDocument.CreateElement(this.objectElementNamePrefix + nodeId.Replace("-",""));
			XmlAttribute attribute = objectXmlMap.OwnerDocument.CreateAttribute(objectIdAttributeName);
			attribute.Value = nodeId;
			objectElement.Attributes.Append(attribute);
			lock(forLockingWhenCreatingHierarchicalCache)
			{
				groupElement.AppendChild(objectElement);
				// Each add uses a new id, so adding the same object twice creates two independent
				// entries.
				cacheStrategy[nodeId] = o;
			}
		}

		/// <summary>
		/// Add an object at a position in the hierarchy specified by an xpath expression.
		/// </summary>
		/// <param name="xpath">This is the hierarchy path using Xpath terms. Each element in the xpath expression must be unique.</param>
		/// <param name="o">The object to add.</param>
		public virtual void Add(string xpath, object o)
		{
			// For convenience we ensure that the path is relative to start at Root.
			string RootedXpath = PrepareXpath(xpath);
			XmlNode groupNode = objectXmlMap.SelectSingleNode(RootedXpath);
			if (null == groupNode)
			{
				// CreateNode re-selects every level before creating it, so a level that already
				// exists is reused rather than duplicated.
				lock(forLockingWhenCreatingHierarchicalCache)
				{
					groupNode = CreateNode(RootedXpath);
				}
			}
			Add(groupNode, o);
		}


		/// <summary>
		/// Add one or more objects to one or more the hierarchy positions specified by an xpath expression.
		/// </summary>
		/// <param name="xpath">This is the hierarchy path using Xpath terms. Each element in the xpath expression must be unique.</param>
		/// <param name="objects">The objects to add.</param>
		public virtual void Add(string xpath, object[] objects)
		{
			// For convenience we ensure that the path is relative to start at Root.
			string RootedXpath = PrepareXpath(xpath);
			XmlNode groupNode = objectXmlMap.SelectSingleNode(RootedXpath);
			if (null == groupNode)
			{
				lock(forLockingWhenCreatingHierarchicalCache)
				{
					groupNode = CreateNode(RootedXpath);
				}
			}
			// A null array still leaves the group node created, and so does an empty array.
			if (objects == null)
			{
				// This action would be equivalent to creating the node, anyway so we should be done.
				return;
			}
			foreach (object o in objects)
			{
				Add(groupNode, o);
			}
		}


		/// <summary>
		/// This method removes objects at the XPath location specified.  It will remove any child objects as well.
		/// </summary>
		/// <param name="xpath"></param>
		public virtual void Remove(string xpath)
		{
			XmlNode groupNode = objectXmlMap.SelectSingleNode(PrepareXpath(xpath));
			if (null == groupNode)
			{
				return;
			}


			// Only direct object children are removed. Child groups and the objects inside them
			// stay.
			XmlNodeList objectNodes = groupNode.SelectNodes("*[@objectId]");
			string objId = "";
			lock(forLockingWhenCreatingHierarchicalCache)
			{
				foreach (XmlNode node in objectNodes)
				{
					objId = node.Attributes[objectIdAttributeName].Value;
					groupNode.RemoveChild(node);
					cacheStrategy.Remove(objId);
				}
			}

			// check to see if we need to do any garbarge collection

			if (groupNode.ChildNodes.Count == 0 && groupNode != objectXmlMap)
			{
				// This is looking suspiscious for thread coherency 
				// lock on creation since we are removing a node.
				lock(forLockingWhenCreatingHierarchicalCache)
				{
					// The group itself is dropped only when nothing is left under it, so a group
					// that still has subgroups survives. The root element is kept, as in
					// RemoveTree, so the cache remains usable.
					groupNode.ParentNode.RemoveChild(groupNode);
				}
			}


		}


		/// <summary>
		/// This method removes objects at the XPath location specified that match the passed object.  It will remove any child objects as well.
		/// </summary>
		/// <param name="xpath"></param>
		public virtual void Remove(string xpath, object o)
		{
			XmlNode groupNode = objectXmlMap.SelectSingleNode(PrepareXpath(xpath));
			if (null == groupNode)
			{
				return;
			}

			XmlNodeList objectNodes = groupNode.SelectNodes("*[@objectId]");
			string objId = "";
			lock(forLockingWhenCreatingHierarchicalCache)
			{
				foreach (XmlNode node in objectNodes)
				{
					objId = node.Attributes[objectIdAttributeName].Value;
					// Matching uses Equals, so every equal entry in the group is removed, not just
					// one. A null argument matches entries whose stored value is null.
					if ((o == null && cacheStrategy[objId] == null)
						|| ((o != null) && (o.Equals(cacheStrategy[objId]))))
					{
						groupNode.RemoveChild(node);
						cacheStrategy.Remove(objId);
					}
				}
			}

			// check to see if we need to do any garbarge collection

			if (groupNode.ChildNodes.Count == 0 && groupNode != objectXmlMap)
			{
				// This is looking suspiscious for thread coherency 
				// lock on creation since we are removing a node.
				lock(forLockingWhenCreatingHierarchicalCache)
				{
					groupNode.ParentNode.RemoveChild(groupNode);
				}
			}


		}


		/// <summary>
		/// This method removes the entire node specified by the XPath location.  It destory the xml, then it will remove any child objects as well.
		/// </summary>
		/// <param name="xpath"></param>
		public virtual void RemoveTree(string xpath)
		{
			string convertedXpath = PrepareXpath(xpath);
			XmlNode groupNode = objectXmlMap.SelectSingleNode(convertedXpath);
			if (null == groupNode)
			{
				return;
			}

			// descendant:: collects objects at every depth, so their strategy entries are freed
			// before the XML subtree is discarded.
			XmlNodeList objectNodes = groupNode.SelectNodes("descendant::*[@objectId]");
			string objId = "";
			lock(forLockingWhenCreatingHierarchicalCache)
			{
				foreach (XmlNode node in objectNodes)
				{
					objId = node.Attributes[objectIdAttributeName].Value;
					node.ParentNode.RemoveChild(node);
					cacheStrategy.Remove(objId);
				}
			}

			// lock on creation since we are removing a node.
			lock(forLockingWhenCreatingHierarchicalCache)
			{

				groupNode.RemoveAll();
				// The root element is emptied but kept, so the cache remains usable after a full
				// clear.
				if (convertedXpath != rootElement)
				{
					groupNode.ParentNode.RemoveChild(groupNode);
				}
			}
		}


		/// <summary>
		/// This is a recursive method that will get nested objects using a depth first traversal.
		/// </summary>
		/// <param name="groupElement">An xml node in the cache tree.</param>
		/// <param name="objects">An array of objects contained by this node and any node under this one.</param>
		private void AddDescendantObjectsToHashTable(XmlNode groupElement, System.Collections.IDictionary objects, string keyPrefix)
		{
			XmlNodeList objectNodes = groupElement.SelectNodes("*[@objectId]");
			foreach (XmlNode node in objectNodes)
			{
				// A key is the group path relative to the root plus the element name. For example,
				// "a" yields "/a/<object element name>", and objects in a/b yield "/a/b/<object
				// element name>".
				objects.Add(keyPrefix + node.Name, cacheStrategy[node.Attributes[objectIdAttributeName].Value]);
			}

			XmlNodeList groupNodes = groupElement.SelectNodes("*[not(@objectId)]");
			foreach (XmlNode node in groupNodes)
			{
				AddDescendantObjectsToHashTable(node, objects, keyPrefix + node.Name + "/");
			}

		}


		/// <summary>
		/// This method gets all objects at the XPath location specified.  It will get any child objects as well.
		/// </summary>
		/// <param name="xpath"></param>
		public virtual System.Collections.IDictionary RetrieveTree(string xpath)
		{
			string convertedXpath = PrepareXpath(xpath);
			XmlNode groupNode = objectXmlMap.SelectSingleNode(convertedXpath);
			System.Collections.Hashtable objects = new System.Collections.Hashtable();
			if (groupNode != null)
			{
				// Stripping "/HierarchicalCache" from "/HierarchicalCache/a" leaves "/a", which
				// becomes the key prefix "/a/". The root itself gives the prefix "/".
				AddDescendantObjectsToHashTable(groupNode, objects, convertedXpath.Substring(rootElement.Length) + "/");
			}
			return objects;
		}

		/// <summary>
		/// This method gets all objects at the XPath location specified.  It will NOT get child objects.
		/// </summary>
		/// <param name="xpath"></param>
		public virtual object[] Retrieve(string xpath)
		{
			XmlNode groupNode = objectXmlMap.SelectSingleNode(PrepareXpath(xpath));

			ArrayList objects = new ArrayList();
			if (groupNode != null)
			{
				XmlNodeList objectNodes = groupNode.SelectNodes("*[@objectId]");
				foreach (XmlNode node in objectNodes)
				{
					objects.Add(cacheStrategy[node.Attributes[objectIdAttributeName].Value]);
				}
			}
			// Returns an empty array, never null, when the path does not exist. Child groups are
			// not included.
			return (object[])objects.ToArray(typeof(object));
		}



		/// <summary>
		/// The indexer to the collections of object in this cache.
		/// </summary>
		/// <param name="xpath">This is the hierarchy path using Xpath terms. Each element in the xpath expression must be unique.</param>
		/// <returns>The collection of objects at the position pointed to by xpath.</returns>
		public System.Collections.ICollection this[string xpath]
		{
			get
			{
				// A read-only snapshot; later changes to the cache are not reflected in it.
				return System.Array.AsReadOnly<object>(Retrieve(xpath));
			}

			set
			{
				// The setter replaces the group's direct objects. Assigning an empty collection
				// recreates the group empty, while null leaves it removed if nothing else was
				// under it (the root is always kept).
				Remove(xpath);
				if (null != value)
				{
					ArrayList objects = new ArrayList(value);
					Add(xpath, objects.ToArray());
				}
			}
		}

		/// <summary>
		/// Cache an object has an associated Xml Enity Pair that is the name of the node and the 
		/// GUID of the data in the backend.
		/// </summary>
		/// <param name="xpath"></param>
		/// <returns></returns>
		private System.Xml.XmlNode CreateNode(string xpath)
		{
			// The path is already prepared, so "/HierarchicalCache/a/b" splits into "",
			// "HierarchicalCache", "a", "b". The loop starts at 1 and builds each level in turn,
			// adding any missing one under the previous level.
			string[] nodeNames = xpath.Split('/');
			StringBuilder partialXpath = new StringBuilder("");
			XmlNode lastNode = objectXmlMap;

			for (int i = 1; i < nodeNames.Length; i++)
			{
				partialXpath = partialXpath.Append("/").Append(nodeNames[i]);
				XmlNode currentNode = objectXmlMap.SelectSingleNode(partialXpath.ToString());
				if (null == currentNode)
				{
					XmlElement element = objectXmlMap.OwnerDocument.CreateElement(nodeNames[i]);
					lastNode.AppendChild(element);
				}
				// Re-selecting picks up the node whether it was just created or already existed.
				lastNode = objectXmlMap.SelectSingleNode(partialXpath.ToString());
			}
			return lastNode;
		}


		/// <summary>
		/// All nodes added to the cache make up the hierachy and are specified in xpath using Xpath terms. 
		/// Each element in the expression provided must be unique.
		/// Xpath "/" delimits each element, so if one of the element names contains a "/" an exception will be thrown
		/// An ArgumentException is also thrown if an element name starts with the period assigned to user elements in this cache.
		/// </summary>
		/// <param name="xpath"></param>
		/// <returns></returns>
    [SuppressMessage("Microsoft.Globalization", "CA1303:DoNotPassLiteralsAsLocalizedParameters")]
		private string PrepareXpath(string xpath)
		{
			// Empty segments are dropped, so "a//b/" and "/a/b" both become
			// "/HierarchicalCache/a/b", and "" or "/" maps to the root. Each item must be a valid
			// XPath step and element name.
			string[] pathItems = xpath.Split('/');
			xpath = rootElement;
			foreach (string pathItem in pathItems)
			{
				if (string.IsNullOrEmpty(pathItem) == false)
				{
					if (pathItem.StartsWith(this.objectElementNamePrefix))
					{
						throw new System.ArgumentException("Element name cannot start with \"" + this.objectElementNamePrefix + "\".");
					}
					xpath = xpath + "/" + pathItem;
				}
			}
			return xpath;
		}
	}
}
