using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Markup;
using System.Windows.Media;
using System.Xml;
using System.Xml.Linq;
using HTMLConverter;
using Intuit.Dalvevik.Map;
using Intuit.Dalvevik.Map.Mediator;
using Intuit.Dalvevik.Wte.Service.Entitlement;
using Intuit.Dalvevik.Wte.Service.Forms;
using Intuit.Dalvevik.Wte.Service.TaxDataModel;
using Intuit.Dalvevik.Wte.Kernel.Config;
using Intuit.Dalvevik.Map.Factory;

namespace Intuit.Dalvevik.Wte.Service.Help.Help.Model
{
	/// <summary>
	/// Help data class used to retrieve tax help, govt instructions or cross reference help model i.e. FlowDocument
	/// </summary>
	public class HelpModel
	{
		#region Properties

		/// <summary>
		/// Gets or sets WPF document i.e. FlowDocument 
		/// </summary>
		/// <value>WPF document container</value>
		public FlowDocument Document
		{
			get 
			{ 
				return myFlowDocument; 
			}
			set 
			{ 
				myFlowDocument = value; 
			}
		}

		/// <summary>
		/// Gets or sets active product variant 
		/// </summary>
		/// <value>Active product variant</value>
		public string Sku
		{
			get 
			{ 
				return mySku; 
			}
			set 
			{
				mySku = value;
			}
		}

		/// <summary>
		/// Gets or sets HelpField content set in help.xml for WPF field id input
		/// </summary>
		/// <value>HelpField content</value>
		public string FieldID
		{
			get { return myFieldID; }
			set { myFieldID = value; }
		}

		/// <summary>
		/// Gets or sets BoxSet id set in help.xml for WPF field id input
		/// </summary>
		/// <value>BoxSet id</value>
		public string BoxSetID
		{
			get { return myBoxSetID; }
			set { myBoxSetID = value; }
		}

		/// <summary>
		/// Gets ScreenId set in help.xml for WPF screen id input
		/// </summary>
		/// <value>Screen id</value>
		public string HelpScreenId
		{
			get { return myHelpScreenId; }
		}

		#endregion

		#region Public methods

		/// <summary>
		/// Initializes a new instance of the HelpModel class
		/// </summary>
		/// <param name="helpType">Tax Help for Tax Help tabs or Govt Instructions for Govt Instructions tab or Cross Reference for cross reference help</param>
		/// <param name="screenId">Screen id set in help.xml for WPF screen id input</param>
		/// <param name="bLoadDoc">Indicate whether to load document</param>
		public HelpModel(HelpType helpType, string screenId, bool bLoadDoc = true)
		{
			// With no '^' the field stays empty, so FieldID is empty and cross reference lookups
			// search for Name="" .
			string field = "";
			
			// Input "inc^F1,2" gives screen "inc", FieldID "F1" and BoxSetID "2"; anything after a
			// second '^' or ',' is dropped.
			if (screenId.Contains("^"))
			{
				string[] s = screenId.Split('^');
				screenId = s[0];
				field = s[1];
			}
		
			myHelpScreenId = screenId;

			if (field.Contains(","))
			{
				string[] s = field.Split(',');
				FieldID = s[0];
				BoxSetID = s[1];
			}
			else
			{
				FieldID = field;
			}

			if (bLoadDoc)
			{
			    // The full "field" string, including any box set part, is passed on, so cross
			    // reference lookups match on "F1,2" rather than "F1".
			    Document = GetCurrentFlowDocument(helpType.ToString(), screenId, field);
			}
			else
			{
				Document = null;
			}

			// Sku is set after the document is built, so it is not yet available while
			// GetFlowDocument runs.
			Sku = GetProductVariant();
		}

		/// <summary>
		/// BuildFlowDocument creates flowdocument object from a string
		/// </summary>
		/// <param name="content">string to convert</param>
		/// <returns>flowdocument</returns>
		public static FlowDocument BuildFlowDocument(string content)
		{
			FlowDocument doc = new FlowDocument();
			Paragraph para = new Paragraph();
			para.Inlines.Add(new Run(content));
			doc.Blocks.Add(para);

			return doc;
		}

		/// <summary>
		/// Loads a whole help page file (as a search result points at it) as a document.
		/// </summary>
		/// <param name="path">path of the help page</param>
		/// <returns>document object</returns>
		public static FlowDocument LoadFlowDocument(string path)
		{
			string bookContent = ConvertHtmltoWpf(File.ReadAllText(path), false);
			FlowDocument flowDoc = (FlowDocument)XamlReader.Load(XmlReader.Create(new StringReader(bookContent)));
			flowDoc.TextAlignment = TextAlignment.Left;
			flowDoc.FontFamily = new FontFamily("Arial");
			flowDoc.FontSize = 11;

			return flowDoc;
		}

		/// <summary>
		/// LoadDocument loads an generates document object from the html content resides in help.xml
		/// </summary>
		/// <param name="path">path of help.xml</param>
		/// <param name="screenId">screen id</param>
		/// <returns>document object</returns>
		public static FlowDocument LoadFlowDocument(string path, string screenId, string help, string fieldID)
		{
			XmlDocument doc = new XmlDocument();
			doc.Load(path);

			// Element names in help.xml are matched in lower case, so the screen id is lowered
			// here.
			XmlNodeList elemList = doc.GetElementsByTagName(screenId.ToLower());

			if (elemList == null || elemList.Count == 0) 
			{ 
				return null; 
			}
			else
			{
				// Handling of redirects
				//
				string redirect = elemList[0].OuterXml;
				// A node whose markup contains "javascript" is never treated as a redirect, even
				// if it also contains "redirect".
				if (!redirect.Contains("javascript"))
				{
					if (redirect.Contains("redirect"))
					{
						// The text after the first '=' has its last quote and everything after it
						// cut off, then its first quote removed, leaving the target tag name.
						string redirectData = redirect.Split('=')[1];
						int ind = redirectData.LastIndexOf('\"');
						redirectData = redirectData.Remove(ind);
						ind = redirectData.IndexOf('\"');
						redirectData = redirectData.Remove(ind,1);
						// A redirect replaces the node list, so only the first match of the target
						// tag is used below unless this is cross reference help.
						elemList = doc.GetElementsByTagName(redirectData);
					}
				}

				string bookContent = elemList[0].InnerXml;

				//Check the format and specific sub-section
				bool bIsXREFContent = IsHelpTypeCrossReference(help);

				if (bIsXREFContent)
				{
					// Cross reference help searches every matching node, not just the first, and
					// yields no document when the field is absent.
					bookContent = BuildXrefContent(elemList, fieldID);
					if (string.IsNullOrEmpty(bookContent))
					{
						return null;
					}
				}
				else
				{
					bookContent = ConvertHtmltoWpf(bookContent, bIsXREFContent);
				}

				// The XAML must be well-formed with the presentation namespace on the root, or
				// XamlReader throws; GetFlowDocument catches that.
				FlowDocument flowDoc = (FlowDocument)XamlReader.Load(XmlReader.Create(new StringReader(bookContent)));
				flowDoc.TextAlignment = TextAlignment.Left;
				flowDoc.FontFamily = new FontFamily("Arial");
				flowDoc.FontSize = 11;
    
				return flowDoc;
			}
		}

		/// <summary>
		/// BuildXrefContent method finds the exact field id for cross reference help and builds the combined html.
		/// </summary>
		/// <param name="elemList">XmlNodeList passed in</param>
		/// <param name="fieldID">field id input</param>
		/// <returns>html content correct node</returns>
		private static string BuildXrefContent(XmlNodeList elemList, string fieldID)
		{
			string bookContent = null;
			int i;

			// Convert any string that are not html compliants, ex. &
			//
			bool foundFieldID = false;
            XmlNode foundNode = null;
            // The loop stops at the first node whose converted XAML names the field; each visited
            // node has its InnerXml rewritten in place.
            for(i=0, foundFieldID=false; i < elemList.Count && !foundFieldID; i++)
            {
                foundNode = elemList[i];
                string bookContent1 = foundNode.InnerXml;
                bookContent1 = ConvertHtmltoWpf(bookContent1, true);
                foundNode.InnerXml = bookContent1;
                // The trailing space keeps "F1" from matching "F10"; the attribute must be written
                // exactly Name="id" followed by a space.
                string expectedFieldID = "Name=\""+ fieldID + "\" ";

                if (bookContent1.IndexOf(expectedFieldID, StringComparison.OrdinalIgnoreCase) >= 0)
				{
					foundFieldID = true;
                }
            }

			if (foundFieldID == false || foundNode == null)
			{
				return null;
			}

			foundFieldID = false;
			if (foundNode != null)
			{
				do
				{
					// Walks first children down to the first CrossReference element; if none
					// exists on that path, FirstChild becomes null and this throws.
					foundNode = foundNode.FirstChild;
				} while (foundNode.Name != "CrossReference");
			}
			// Scans CrossReference siblings for the one that names the field; its inner XAML
			// becomes the body.
			while (!foundFieldID && foundNode != null)
			{
				string s1 = foundNode.InnerXml;
				string expectedFieldID = "Name=\""+ fieldID + "\" ";

				if (s1.IndexOf(expectedFieldID, StringComparison.OrdinalIgnoreCase) >= 0)
				{
					foundFieldID = true;
                }
                else
                {
			        foundNode = foundNode.NextSibling;
                }
			}
			
			if (foundFieldID == false || foundNode == null)
			{
				return null;
			}

			if (foundNode != null)
			{
				bookContent = foundNode.InnerXml;
            }
            // Put in placeholder flow document and paragraph node to play nice with WPF
            //
            bookContent = @"<FlowDocument xmlns=""http://schemas.microsoft.com/winfx/2006/xaml/presentation"" xmlns:x=""http://schemas.microsoft.com/winfx/2006/xaml"">" +
                          @"<Section xml:space=""preserve"" xmlns=""http://schemas.microsoft.com/winfx/2006/xaml/presentation""><Paragraph>" +
                          bookContent +
                          "</Paragraph></Section></FlowDocument>";

			// Convert the string into xml to find hyperlink references
			XmlDocument htmlDoc = new XmlDocument();
			htmlDoc.LoadXml(bookContent);
			XmlNodeList hyperList = htmlDoc.GetElementsByTagName("Hyperlink");
			// bFixup true means no table is open; the first form link opens a two-column table by
			// closing the current paragraph.
			bool bFixup = true;

			for (i = 0; i < hyperList.Count; i++)
			{
				XmlNode hyper = hyperList[i];
				if (hyper.OuterXml.Contains("HyperToForm"))
				{
					string newString = CreateCrossReferenceHyper(hyper);

					if (bFixup)
					{
						newString = "</Paragraph><Table><Table.Columns><TableColumn/><TableColumn/></Table.Columns><TableRowGroup>" + newString;
						bFixup = false;
					}

					//Find the next node that isn't a carriage return
					XmlNode nextElem = hyper.NextSibling;
					bool bFoundText = false;
					// Line breaks are skipped; text or any element other than a form link after a
					// link closes the table and reopens a paragraph, while a form link keeps it open.
					while (nextElem != null && bFoundText == false)
					{
						if (nextElem.Name.Equals("#text") || (nextElem.Name != "LineBreak" && !nextElem.OuterXml.Contains("HyperToForm")))
						{
							newString = newString + @"</TableRowGroup></Table><Paragraph>";
							bFixup = true;
							bFoundText = true;
						}
						else if (nextElem.Name != "LineBreak")
						{
							bFoundText = true;
						}

						nextElem = nextElem.NextSibling;
					}

					// After the last form link an open table must be closed, or the XAML is
					// unbalanced.
					if (i == hyperList.Count - 1 && bFixup == false)
					{
						newString = newString + @"</TableRowGroup></Table><Paragraph>";
					}

					//Replace the crossreference hyperlink with the new string
					int index = bookContent.IndexOf(hyper.OuterXml);
					StringBuilder builder = new StringBuilder(bookContent);
					builder.Replace(hyper.OuterXml, newString, index, hyper.OuterXml.Length);
					bookContent = builder.ToString();
				}
			}

			return bookContent;
		}

		/// <summary>
		/// CreateCrossReferenceHyper converts the hyperlink used for cross reference
		/// </summary>
		/// <param name="xrefNode">Hyperlinked Xref node to convert</param>
		/// <returns>string for the new hyper link</returns>
		private static string CreateCrossReferenceHyper(XmlNode xrefNode)
		{
			bool isIndex = false;

			// The cxref id should be in the first atribute, find the ID
			string strFormat = xrefNode.Attributes[0].Value;

			//We need to trim off the first part of the string.  Everything to the right of
			//the ^ is what we need.
			int index = strFormat.IndexOf('^');
			strFormat = strFormat.Substring(index + 1);

			// Get the xref string and split out the form and field
			ITaxDataService xrefService = TaxDataService.Instance;
			index = strFormat.LastIndexOf('_');
			string strForm = strFormat.Substring(0, index);
			string strField = strFormat.Substring(index + 1);

			if (strForm.Contains("[]"))
			{
				isIndex = true;
			}

			// Form index needs to be set to retrieve correct row from TaxDataCollection
			string strFormIndex = "0";
			index = strForm.IndexOf('[');

			if (index != -1 && !isIndex)
			{
				// "Form[2]" yields row index "2"; the bracket is assumed to close the string.
				strFormIndex = strForm.Substring(index + 1, strForm.Length - index - 2);
			}

			// Select the Boxset or Field index if exists
			string strBoxSetIndex = "0";
			index = strField.IndexOf('[');
			if (index != -1)
			{
				// "Field[3]" yields box set index "3" and field name "Field".
				strBoxSetIndex = strField.Substring(index + 1, strField.Length - index - 2);
				strField = strField.Substring(0, index);
			}

			string newString = "";

			if (strForm != null && strField != null && !isIndex)
			{
				// Depending on the format, build the reference paragraph
				TaxDataItem node = xrefService.GetDataSourceInfo(strForm, strField, strFormIndex, strBoxSetIndex, isIndex, false);

				// The self-closing hyperlink is reopened so the display text can sit inside it and
				// be closed explicitly.
				string hyperlink = xrefNode.OuterXml.Replace("/>", ">");

				newString = @"<TableRow><TableCell><Paragraph>" + hyperlink;
				newString = newString + node.FormName + " " + node.FieldName + "</Hyperlink></Paragraph>";

				newString = newString + @"</TableCell><TableCell><Paragraph TextAlignment=""Right"">" + hyperlink;
				newString = newString + node.ValueName + "</Hyperlink></Paragraph>";

				newString = newString + tableEnd;
				// A bare " & " in form or value names would make the XAML unparseable, so it is
				// escaped.
				newString = newString.Replace(" & ", " &amp; ");
			}
			else if (strForm != null && strForm != null && strForm != null)
			{
				// Because we default to putting an index at the end of the form set, it will not be set for tags that are [] indexes
				// We need to build an increasing index until we no longer get any nodes and can break out of the do while loop
				strFormIndex = "1";
				newString = "";
				string hyperlink = xrefNode.OuterXml.Replace("/>", ">");

				TaxDataItem node = xrefService.GetDataSourceInfo(strForm, strField, strFormIndex, strBoxSetIndex, isIndex, false);

				while (node.FormName != null)
				{
					newString = newString + @"<TableRow><TableCell><Paragraph>" + hyperlink;
					newString = newString + node.FormName + " " + node.FieldName + "</Hyperlink></Paragraph>";

					newString = newString + @"</TableCell><TableCell><Paragraph TextAlignment=""Right"">" + hyperlink;
					newString = newString + node.ValueName + "</Hyperlink></Paragraph>";

					newString = newString + tableEnd;
					// Each row's "[]" is replaced with its own index so every link opens that
					// specific form instance.
					newString = newString.Replace("[]", "[" + strFormIndex + "]");
					newString = newString.Replace(" & ", " &amp; ");

					int replId = Convert.ToInt32(strFormIndex);
					replId++;
					strFormIndex = replId.ToString();
					node = xrefService.GetDataSourceInfo(strForm, strField, strFormIndex, strBoxSetIndex, isIndex, false);
				}
			}

			return newString;
		}

        //Enumerate all the section in the helpitem that matches the tag argument
        //tag would be similar to any title : fed or tx
        //  
        //  Reads the file with an XmlReader.  Performance improvement for large files
        //
        private static IEnumerable<XElement> StreamHelpItem(string uri, string tag)
        {
            // Elements are read one at a time for large files; the reader stays open until the
            // caller finishes or stops enumerating.
            using (XmlReader reader = XmlReader.Create(uri))
            {
                XElement el = null;
                // Matching is on the exact, case-sensitive element name, so callers pass the
                // lowered, prefixed screen id.
                reader.MoveToContent();
                while(reader.Read())
                {
                    if (reader.NodeType == XmlNodeType.Element && reader.Name == tag)
                    {
                        // ReadFrom moves the reader past the element, so the next Read continues
                        // after it and nested matches are not returned.
                        el = XNode.ReadFrom(reader) as XElement;
                        yield return el;
                    }
                }
            }
		}

		/// <summary>
		/// DoesFieldHelpExist is to check if help item for fieldid exists. It returns True if exists else False
		/// </summary>
		/// <param name="helpType">help type</param>
		/// <param name="screenId">screen id</param>
		/// <returns>True if item exists else false</returns>
		public bool DoesFieldHelpExist(string helpType, string screenId)
		{
			string formSetPath = GetActiveFormSetPath();
			string field = "";
			if (screenId.Contains("^"))
			{
				string[] s = screenId.Split('^');
				screenId = s[0];
				field = s[1];
			}

			string path = HelpDirectory.GetAbsoluteHelpPath(helpType, screenId, formSetPath);

			if (string.IsNullOrEmpty(path) || File.Exists(path) == false)
			{
				Logger.Instance().Error(string.Format("Could load WPF Help File: " + path));
				return false;
			}

            string screen = GetMassagedScreenId(helpType, screenId);

            var elements = StreamHelpItem(path, screen);

			// StreamHelpItem is an iterator and never returns null, so an absent screen simply
			// yields no elements.
			if (elements == null)
			{
				return false;
			}

			bool bRedirected = false;
			
			foreach (var elem in elements)
			{
				// Handling for Redirects
				//
				string redirect = elem.Value;

				// Here the redirect test uses the element's text, and "Hyperlink" rather than
				// "javascript" blocks it.
				if (!redirect.Contains("Hyperlink"))
				{
					if (redirect.Contains("redirect"))
					{
						string redirectData = redirect.Split('=')[1];
						int ind = redirectData.LastIndexOf('\"');
						redirectData = redirectData.Remove(ind);
						ind = redirectData.IndexOf('\"');
						redirectData = redirectData.Remove(ind,1);
						screen = GetMassagedScreenId(helpType, redirectData);
						bRedirected = true;

						// We had to do a redirect so break out of foreach and reiterate
						//
						break;
					}
				}

				string bookContent = ConvertHtmltoWpf(elem.Value, true);
				string fieldId = "Name=\"" + field + "\" ";

				if (bookContent.IndexOf(fieldId, StringComparison.OrdinalIgnoreCase) >= 0)
				{
					return true;
				}
			}

			if (bRedirected)
			{
				elements = StreamHelpItem(path, screen);

				foreach (var elem in elements)
				{
					string bookContent = ConvertHtmltoWpf(elem.Value, true);
					string fieldId = "Name=\"" + field + "\" ";

					if (bookContent.IndexOf(fieldId, StringComparison.OrdinalIgnoreCase) >= 0)
					{
						return true;
					}
				}
			}

			return false;
		}

		/// <summary>
		/// GovtInstructionsExist is to check if help item for govt instructions exists. It returns True if exists else False
		/// </summary>
		/// <param name="path">path for help elems</param>
		/// <param name="screenId">screen id</param>
		/// <returns>True if item exists else false</returns>
		public static bool GovtInstructionsExist(string path, string screenId)
		{
			bool bGovtinstrExist = false;

			if (File.Exists(path))
			{
				// Government instruction elements are named "gov" plus the lowered screen id; one
				// match is enough.
				var elements = StreamHelpItem(path, "gov" + screenId.ToLower());

				if (elements != null)
				{
					foreach (var elem in elements)
					{
						bGovtinstrExist = true;
						break;
					}
				}
			}

			return bGovtinstrExist;
		}
		
		/// <summary>
		/// GetFlowDocument creates flowdocument object
		/// </summary>
		/// <param name="help">Help type like tax help , govt instructions etc</param>
		/// <param name="screenId">screen id</param>
		/// <param name="fieldID"> field</param>
		/// <returns>flowdocument</returns>
		public FlowDocument GetFlowDocument(string help, string screenId, string fieldID)
		{
			FlowDocument outputDoc;

			string formSetId = GetActiveFormSetID();
			string formSetPath = GetActiveFormSetPath();

			string path = HelpDirectory.GetAbsoluteHelpPath(help, screenId, formSetPath);

			if (string.IsNullOrEmpty(path))
			{
				Logger.Instance().Error(string.Format("Could load wpf help directory: "));
				outputDoc = this.GetNoContentDocument();
				return outputDoc;
			}

			try
			{
				string newScreen = GetMassagedScreenId(help, screenId);
				outputDoc = LoadFlowDocument(path, newScreen, help, fieldID);

				if (IsHelpTypeGovtInstr(help))
				{
					outputDoc = AddTaxHelpLink(outputDoc, screenId);
				}
				else if (IsHelpTypeTaxHelp(help))
				{
					// The government path is looked up with the already prefixed screen id, while
					// the existence check adds "gov" to the raw one.
					string govtInstrPath = HelpDirectory.GetAbsoluteHelpPath(HelpType.Governmentinstructions.ToString(), newScreen, formSetPath);
					
					// Add link to govt instructions
					//
					if (GovtInstructionsExist(govtInstrPath, screenId))
					{
                        // Professional edition never gets the Government Instructions link.
                        if (GetProductVariant() != VariantConst.EditionNames.Professional.ToString())
                        {
                            outputDoc = AddGovtInstrLink(outputDoc, screenId);
                        }
					}
                }
			}
			catch (Exception ex)
			{
				Logger.Instance().Error(string.Format("Could load FlowDoc: " + path + ex));
				outputDoc = this.GetNoContentDocument();
			}

			// LoadFlowDocument returns null when the screen or field is not found, which falls
			// back to the no-content page.
			if (outputDoc == null)
			{
				outputDoc = this.GetNoContentDocument();
			}

			// For cross reference help, add the UI Field's formname and field name to the top
			if (IsHelpTypeCrossReference(help))
			{
				// The header is added after the fallback, so even the no-content page shows the
				// field it was asked for.
				outputDoc = AddFormandFieldNameToDoc(outputDoc, screenId, fieldID);
			}

			if (
				ConfigManager.GetBoolean(
					Kernel.Config.ConfigConst.WntaPreferences, "Intuit.Dalvevik.Wte.UseCase.Help.ShowDebugHelp", false) ==
				true)
			{
				outputDoc = AddDebugMsg(outputDoc, path, screenId, formSetId, help);
			}

			return outputDoc;
		}

		/// <summary>
		/// ConvertHtmltoWpf does the html to XAML conversion and removes extraneous data for Wpf.
		/// </summary>
		/// <param name="htmlContent">html to convert</param>
		/// <param name="isXref">is the html cross reference</param>
		/// <returns>converted content</returns>
		public static string ConvertHtmltoWpf(string htmlContent, bool isXref)
		{
			string convertedContent = null;
		
			string startText = @"<FlowDocument  xmlns=""http://schemas.microsoft.com/winfx/2006/xaml/presentation"" xmlns:x=""http://schemas.microsoft.com/winfx/2006/xaml"">";
			
			//FD Replace cdata
			htmlContent = htmlContent.Replace("<![CDATA[", "");
			htmlContent = htmlContent.Replace("]]>", "");
			htmlContent = htmlContent.Replace("&#149;", "-");

			convertedContent = HtmlToXamlConverter.ConvertHtmlToXaml(htmlContent, false, isXref);
			//clean up here
			HtmlToXamlConverter.runList.Clear();

			convertedContent += "</FlowDocument>";
			convertedContent = startText + HyperlinkFixup(convertedContent);

			return convertedContent;
		}

		/// <summary>
		/// hyperlinkFixup fixes up up formatting of hyperlinks.
		/// </summary>
		/// <param name="toConvert">string to fix up</param>
		/// <returns>fixup string </returns>
		public static string HyperlinkFixup(string toConvert)
		{
			string searchPattern = string.Empty;
			
			// Search for explicit urls
			// 
			searchPattern = "javascript:top.hyperToUrl\\('[^']+'\\)";
			foreach (Match m in Regex.Matches(toConvert, searchPattern))
			{
				// "javascript:top.hyperToUrl('x')" becomes x: the quoted part is taken and its
				// quotes removed.
				string newUrl = Regex.Replace(Regex.Match(m.Value, "'.+'").Value, "'", "");
				toConvert = toConvert.Replace(m.Value, newUrl);
			}
			
			return toConvert;
		}

		/// <summary>
		/// IsHelpTypeCrossReference to General
		/// </summary>
		/// <param name="helpType">help type</param>
		/// <returns>true if general</returns>
		public static bool IsHelpTypeCrossReference(string helpType)
		{
			return (helpType == HelpType.CrossReference.ToString()) ? true : false;
		}

		#endregion
		
		#region Private methods
		
		/// <summary>
		/// Gets ProductVariant name 
		/// </summary>
		/// <returns>ProductVariant name</returns>
		private string GetProductVariant()
		{
			return ConfigManager.GetConfiguration(ConfigConst.ProductEntitlementAttributes).GetString("Edition") ;
		}

		/// <summary>
		/// GetMassagedScreenId Screen id needs to be of the form XXXscreenid, for example fedinc. But, the input content could have cre instead of fed. So we need to replace the first three chars wtih fed. Also, the data can be fedfeedbackletter and we dont need to add a fed. So just change all cases to lower
		/// </summary>
		/// <param name="helpType">help type we are going for ex. tax help : inc screen whose prefix is cre. </param>
		/// <param name="screenId">screen id passed in to help</param>
		/// <returns>mass screen id</returns>
		private string GetMassagedScreenId(string helpType, string screenId)
		{
			string screen = "";

			// "Taxhelp" gives "tax" and "Governmentinstructions" gives "gov"; cross reference uses
			// "xrf". A help type shorter than three characters throws.
			string newFormType = helpType.Substring(0, 3).ToLower();
			if (helpType.Equals(HelpType.CrossReference.ToString()))
			{
				newFormType = "xrf";
			}

			// This prefix test is case-sensitive while the result is lowered, so an upper case
			// prefix is added again.
			if (screenId.StartsWith(newFormType))
			{
				screen = screenId.ToLower();
			}
			else
			{
				screen = newFormType + screenId.ToLower();
			}

			return screen;
		}
		
		/// <summary>
		/// GetActiveFormSetID gets active formset is like app, 90Cr
		/// </summary>
		/// <returns>active form set id</returns>
		private string GetActiveFormSetID()
		{
			string formSetIDValue = "application";

			TaxReturnContext taxReturnCtx = null;
			ITaxDataModelService modelService = Ioc.TryResolve<ITaxDataModelService>();
			if (modelService != null)
			{
				taxReturnCtx = modelService.ActiveTaxReturnContext;
				if (taxReturnCtx != null)
				{
					GroupTemplate groupTemplate = taxReturnCtx.ActiveGroupTemplate;
					// Falls back to "application" when no tax return or template is active.
					if (groupTemplate != null && groupTemplate.Id != "")
					{
						formSetIDValue = groupTemplate.Id.ToString();
					}
				}
			}
			return formSetIDValue;
		}
		
		/// <summary>
		/// GetActiveFormSetPath gets formset path ex: c:\forms\taxforms\1040 or c:\forms\taxforms\Application 90 CR(\TaxForms_90Cr.xml
		/// </summary>
		/// <returns>formset path</returns>
		private string GetActiveFormSetPath()
		{
			string formSetPathValue = "application";
			TaxReturnContext taxReturnCtx = null;
			ITaxDataModelService modelService = Ioc.TryResolve<ITaxDataModelService>();
			if (modelService != null)
			{
				taxReturnCtx = modelService.ActiveTaxReturnContext;
			}

			if (taxReturnCtx != null)
			{
                formSetPathValue = taxReturnCtx.ActiveFormsPath;
			}

			return formSetPathValue;
		}

		/// <summary>
		/// IsHelpTypeGovtInstr to General
		/// </summary>
		/// <param name="helpType">help type</param>
		/// <returns>true if general</returns>
		private bool IsHelpTypeGovtInstr(string helpType)
		{
			return (helpType == HelpType.Governmentinstructions.ToString()) ? true : false;
		}

		/// <summary>
		/// IsHelpTypeTaxHelp to General
		/// </summary>
		/// <param name="helpType">help type</param>
		/// <returns>true if general</returns>
		private bool IsHelpTypeTaxHelp(string helpType)
		{
			return (helpType == HelpType.Taxhelp.ToString()) ? true : false;
		}

		/// <summary>
		/// GetNoContentDocument creates flow document object when no help content
		/// </summary>
		/// <returns>flow document object</returns>
		private FlowDocument GetNoContentDocument()
		{
			return BuildFlowDocument("There is no help content for this context.");
		}

		/// <summary>
		/// GetCurrentFlowDocument gets flowdocument
		/// </summary>
		/// <param name="helptype">help type</param>
		/// <param name="screenId">screen id</param>
		/// <param name="fieldid">field id</param>
		/// <returns>flowdocument object</returns>
		private FlowDocument GetCurrentFlowDocument(string helptype, string screenId, string fieldid)
		{
			return GetFlowDocument(helptype, screenId, fieldid);
		}

		/// <summary>
		/// AddGovtInstrLink add link to govt instructions to the top of a page in tax help
		/// </summary>
		/// <param name="doc">flowdocument object</param>
		/// <returns>flowdocument object with GovtInstructions anchor</returns>
		private FlowDocument AddGovtInstrLink(FlowDocument doc, string screen)
		{
			Hyperlink gotoGovtInstructions = new Hyperlink(new Run("Government Instructions"));
            string endPoint = ConfigManager.GetString(ConfigConst.ProductUrlConfiguration, "EndPoint.GovtInstructions", "");
            // An empty configured endpoint makes the Uri constructor throw, which GetFlowDocument
            // catches and turns into the no-content page.
            gotoGovtInstructions.NavigateUri = new Uri(endPoint);
            gotoGovtInstructions.Tag = "HyperToURL";
			Paragraph par = new Paragraph(gotoGovtInstructions);
            // Each Add* method inserts at the top, so the last one called appears first.
            doc.Blocks.InsertBefore(doc.Blocks.FirstBlock, par);

            return doc;
		}

		/// <summary>
		/// AddTaxHelpLink add link to tax help to the top of a page in govt instructions
		/// </summary>
		/// <param name="doc">flowdocument object</param>
		/// <returns>flowdocument object with TaxHelp anchor</returns>
		private FlowDocument AddTaxHelpLink(FlowDocument doc, string screen)
		{
			Hyperlink gotoTaxHelp = new Hyperlink(new Run("Tax Help"));
			// The placeholder address only satisfies NavigateUri; the Tag carries the screen to
			// open.
			gotoTaxHelp.NavigateUri = new Uri("http://dummy.com");
			gotoTaxHelp.Tag = "HyperToTaxHelp^" + screen;
			Paragraph par = new Paragraph(gotoTaxHelp);
			doc.Blocks.InsertBefore(doc.Blocks.FirstBlock, par);

            return doc;
		}

		/// <summary>
		/// AddFormandFieldNameToDoc to add form and field name in Xref help
		/// </summary>
		/// <param name="doc">flowdocument object</param>
		/// <param name="screenId">screen id</param>
		/// <param name="fieldID">field id</param>
		/// <returns>flowdocument object</returns>
		private FlowDocument AddFormandFieldNameToDoc(FlowDocument doc, string screenId, string fieldID)
		{
			TaxDataItem node = TaxDataService.Instance.GetDataSourceInfo(screenId, fieldID, "0", "0", false, true);

			string formName = node.FormName + " : ";
			string fieldName = node.FieldName;

			Paragraph para = new Paragraph();
			Run bold = new Run(formName);
			bold.FontWeight = System.Windows.FontWeights.Bold;
			para.Inlines.Add(bold);
			para.Inlines.Add(new Run(fieldName));
			para.FontSize = 14;
			doc.Blocks.InsertBefore(doc.Blocks.FirstBlock, para);

			return doc;
		}

		/// <summary>
		/// AddDebugMsg to add debug message in help
		/// </summary>
		/// <param name="doc">flowdocument object</param>
		/// <param name="path">path passed</param>
		/// <param name="screen">screen id</param>
		/// <param name="formsetid">form set id</param>
		/// <param name="helptype">help type</param>
		/// <returns>flowdocument object</returns>
		private FlowDocument AddDebugMsg(FlowDocument doc, string path, string screen, string formsetid, string helptype)
		{
			Paragraph para = new Paragraph();
			string formattedMsg = path + " : screen id - " + screen;
			para.Inlines.Add(new Run(formattedMsg));
			para.FontSize = 14;
            para.Foreground = System.Windows.Media.Brushes.Green;
			doc.Blocks.InsertBefore(doc.Blocks.FirstBlock, para);

			return doc;
		}
		#endregion
		
		#region Data members
		const string tableStart = @"<TableRow><TableCell>";
		const string tableMiddle = @"</TableCell><TableCell>";
		const string tableEnd = @"</TableCell></TableRow>";

		private FlowDocument myFlowDocument;

		private string mySku;

		private string myFieldID;

		private string myBoxSetID;

		private string myHelpScreenId;
		#endregion
	}
}
