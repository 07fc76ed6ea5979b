/*
 * Keeps a stored XML record of imported data in step with the tax return. The record has an Import
 * root holding SourceAccount elements, each with Target children. Each public method reads the XML
 * through IImportInterop.GetFuegoImportData, edits it as an XmlDocument, serializes it with an
 * XmlTextWriter and stores it with SetFuegoImportData. A false result from either call is only
 * logged to cloud logging, and processing continues. addImportedData merges new nodes in;
 * removeImportedData deletes matching accounts and, through removeForm, the forms their targets
 * refer to; syncFuegoData rebuilds the record to keep only the accounts still in a given list.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using Intuit.Dalvevik.LoggerWindows;
using Intuit.Dalvevik.Map;
using Intuit.Dalvevik.Wte.Service.Forms;
using Intuit.Dalvevik.Wte.Service.TaxDataModel;

namespace Intuit.Dalvevik.Wte.Service.Import.Import
{
    class FuegoImportDataManager
    {
        /// <summary>
        /// resource is the new XML, and query is an XPath into the stored document. If query finds
        /// a node there, only the Target nodes under the same path in resource are appended to it.
        /// Otherwise every /Import/SourceAccount in resource is appended to the stored root. So an
        /// import for an account already on record adds only its targets, not a second account
        /// node.
        /// </summary>
        public static void addImportedData(string resource, string query)
        {
            Logger.Instance().Info("FuegoImportDataManager.addImportedData.Start");
            String existingData;
            // A false return is only logged. existingData then holds whatever the out parameter
            // was set to, and a null or empty value is treated below as no stored data.
            if (!Factory.Ioc.Resolve<IImportInterop>().GetFuegoImportData(out existingData)) 
            {
            	LoggerUtil.CloudLoggingInfo("W2ImportPersistence",
            		"GetFuegoImportData returned false in FuegoImportDataManager.addImportedData");
            }
            if (string.IsNullOrEmpty(existingData))
            {
                // An empty root lets the merge go ahead as if nothing had been imported yet. A
                // query aimed at an account then matches nothing, and whole accounts are added.
                existingData = "<Import></Import>";
            }
            //Load both XMLDocument
            XmlDocument existingDocument = new XmlDocument();
            // LoadXml throws an XmlException on malformed stored data or resource. Nothing here
            // catches it, so SetFuegoImportData is never reached and the stored record stays as it
            // was.
            existingDocument.LoadXml(existingData);

            XmlDocument newDocument = new XmlDocument();
            newDocument.LoadXml(resource);

            string sourceAccountPath = "/Import/SourceAccount";

            //Import into existing Document
            XmlNode existingParent = existingDocument.SelectSingleNode(query);
            XmlNodeList newChildList;
            if (existingParent != null)
            {
                // Add all form nodes
                newChildList = newDocument.SelectNodes(query + "/Target");
            }
            else
            {              
                // Falls back to the root so that whole SourceAccount nodes are added, not bare
                // targets.
                existingParent = existingDocument.SelectSingleNode("/Import");
                // Add all source accounts
                newChildList = newDocument.SelectNodes(sourceAccountPath);
                
            }


            XmlTextWriter xmltw = null;


            foreach (XmlNode newChild in newChildList)
            {
                // ImportNode with deep set to true copies each node and its subtree into
                // existingDocument, because a node owned by newDocument cannot be appended
                // directly. There is no duplicate check, so a node already present is appended
                // again.
                existingParent.AppendChild(existingDocument.ImportNode(newChild, true));
            }

            StringWriter sw = new StringWriter();
            xmltw = new XmlTextWriter(sw);
            // WriteTo emits the whole document, including any XML declaration it had, into the
            // string that is stored.
            existingDocument.WriteTo(xmltw);
            existingData = sw.ToString();

            if (!Factory.Ioc.Resolve<IImportInterop>().SetFuegoImportData(existingData))
            {
            	LoggerUtil.CloudLoggingInfo("W2ImportPersistence",
            		"SetFDPImportDASData returned false in FuegoImportDataManager.addImportedData");
            }
            Logger.Instance().Info("FuegoImportDataManager.addImportedData.End");
        }

        /// <summary>
        /// resource is an XPath selected from the stored root. For each match, every Target under
        /// it gives a UUID and formId that are passed to removeForm before the Target is detached,
        /// and then the account node is removed. When there is no stored data, nothing is written
        /// back.
        /// </summary>
        public static void removeImportedData(string resource)
        {
            Logger.Instance().Info("FuegoImportDataManager.removeImportedData.Start");
            string existingData = "";
            if (!Factory.Ioc.Resolve<IImportInterop>().GetFuegoImportData(out existingData)) 
            {
            	LoggerUtil.CloudLoggingInfo("W2ImportPersistence",
            		"GetFuegoImportData returned false in FuegoImportDataManager.removeImportedData");
            }

            if (!string.IsNullOrEmpty(existingData))
            {
                XmlDocument existingDocument = new XmlDocument();
                existingDocument.LoadXml(existingData);

                foreach (XmlNode existingNode in existingDocument.DocumentElement.SelectNodes(resource))
                {
                    foreach (XmlNode existingChildNode in existingNode.SelectNodes(resource + "/Target"))
                    {
                        // Every Target must carry UUID and formId attributes. If one is missing,
                        // the indexer returns null and reading Value throws, so nothing is stored.
                        string uuid = existingChildNode.Attributes["UUID"].Value.ToString();
                        string formID = existingChildNode.Attributes["formId"].Value.ToString();

                        // The form is removed from the return before its Target node is detached
                        // from the XML.
                        removeForm(uuid, formID);

                        // Removing Target Node
                        existingChildNode.ParentNode.RemoveChild(existingChildNode);
                    }
                    // Removing Source Account Node
                    existingNode.ParentNode.RemoveChild(existingNode);
                }

                XmlTextWriter xmltw = null;

                StringWriter sw = new StringWriter();
                xmltw = new XmlTextWriter(sw);
                existingDocument.WriteTo(xmltw);
                existingData = sw.ToString();

                if (!Factory.Ioc.Resolve<IImportInterop>().SetFuegoImportData(existingData))
                {
                	LoggerUtil.CloudLoggingInfo("W2ImportPersistence",
                		"SetFuegoImportData returned false in FuegoImportDataManager.removeImportedData");
                }
            }
            Logger.Instance().Info("FuegoImportDataManager.removeImportedData.End");
        }

        /// <summary>
        /// Builds a fresh Import document holding only the stored SourceAccount nodes whose
        /// description attribute equals the Description of an entry in w2ImportsList. It then
        /// stores that document in place of the old one. For example, stored accounts A, B and C
        /// with a list of C and A leave C then A, because output order follows the list. Accounts
        /// with no description are always dropped. An account matched by two list entries is copied
        /// twice.
        /// </summary>
        public static void syncFuegoData(IList<ImportSourceAccounts> w2ImportsList)
        {
            Logger.Instance().Info("FuegoImportDataManager.syncFuegoData.Start");
            string newData = "<Import></Import>";
            XmlDocument newDocument = new XmlDocument();
            newDocument.LoadXml(newData);

            XmlNode newParent = newDocument.SelectSingleNode("/Import");

            string existingData = "";
            if (!Factory.Ioc.Resolve<IImportInterop>().GetFuegoImportData(out existingData)) 
            {
            	LoggerUtil.CloudLoggingInfo("W2ImportPersistence",
            		"GetFuegoImportData returned false in FuegoImportDataManager.syncFuegoData");
            }

            if (string.IsNullOrEmpty(existingData))
            {
                existingData = "<Import></Import>";
            }

            XmlDocument existingDocument = new XmlDocument();
            existingDocument.LoadXml(existingData);

            
            // A null list throws here before anything is stored. An empty list stores an empty
            // Import root, which clears every account.
            for (int i = 0; i < w2ImportsList.Count; i++)
            {
                string FuegoAcctPath = "/Import/SourceAccount";

                //Import into new Document
                XmlNodeList newChildList = existingDocument.DocumentElement.SelectNodes(FuegoAcctPath);


                foreach (XmlNode newChild in newChildList)
                {
                    XmlAttribute description = newChild.Attributes["description"];
                    if (description != null && description.Value == w2ImportsList[i].Description)
                    {
                        // Each match is deep-copied into newDocument, so later edits to
                        // existingDocument do not affect it.
                        newParent.AppendChild(newDocument.ImportNode(newChild, true));
                    }
                }
            }

            XmlTextWriter xmltw = null;

            StringWriter sw = new StringWriter();
            xmltw = new XmlTextWriter(sw);
            newDocument.WriteTo(xmltw);
            newData = sw.ToString();

            if (!Factory.Ioc.Resolve<IImportInterop>().SetFuegoImportData(newData)) 
            {
            	LoggerUtil.CloudLoggingInfo("W2ImportPersistence",
            		"SetFuegoImportData returned false in FuegoImportDataManager.syncFuegoData");
            }
            Logger.Instance().Info("FuegoImportDataManager.syncFuegoData.End");
        }

        /// <summary>
        /// Looks up the form address for the formId and UUID pair, and does nothing if the address
        /// is empty. Otherwise it removes the container copy by UUID with the fixed "FW2" argument.
        /// The form is closed only when that removal returns true and an IFormsService is
        /// registered.
        /// </summary>
        private static void removeForm(string uuid, string formID)
        {
            String formAddress;
            Factory.Ioc.Resolve<IImportInterop>().FormAddressforUUID(formID, uuid, out formAddress);
            if (!string.IsNullOrEmpty(formAddress))
            {
                ITaxDataModelService TaxDataModelService = Factory.Ioc.Resolve<ITaxDataModelService>();
                RemoveContainerCopyContext removeContainerCopyContext = new RemoveContainerCopyContext(TaxDataModelService.ActiveTaxReturnProject);
                // ContainerFormAddress is set to the UUID, not to the formAddress found above.
                // formAddress is used only to close the form.
                removeContainerCopyContext.ContainerFormAddress = uuid;
                if (TaxDataModelService.RemoveContainerCopyByUUID(removeContainerCopyContext, "FW2"))
                {
                    IFormsService forms = Factory.Ioc.TryResolve<IFormsService>();
                    if (forms != null)
                    {
                        forms.CloseForm(formAddress);
                    }
                }
            }
        }

    }
}
