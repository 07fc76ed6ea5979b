/*
 * Holds the settings for delivering an error report and sends the report bytes either as a record
 * with an attached file through QuickBaseClient or as a raw HTTP POST. Settings come from the
 * defaults in the parameterless constructor or from an XML element whose QuickBase and PostUrl
 * children switch each route on. Custom tags add extra record fields. Send picks the route from
 * two flags set at construction, checking the record route first, and returns -1 when neither is
 * set.
 */
using System;
using System.IO;
using System.Xml;
using System.Xml.XPath;
using System.Net;
using System.Collections;
using Intuit.QuickBase.Util;
using Intuit.Jalrato.Map.Core.Transport.QuickBase;

namespace Intuit.SharedServices.SupportAssistant
{
	/// <summary>
	/// Summary description for ReportSender.
	/// </summary>
	public class ReportSender
	{
		public enum SendMethod { QuickBase, Post, Email };
		private SendMethod mSendMethod = SendMethod.QuickBase;
		public SendMethod ReportSentMethod{
			get{ return mSendMethod; }
			set{ mSendMethod = value; }
		}
		private string mDatabase;
		public string Database{
			get{return mDatabase;}
			set{mDatabase = value;}
		}
		private string mUserName;
		public string UserName{
			get{return mUserName;}
			set{mUserName = value;}
		}
		private string mUserPassword;
		public string UserPassword{
			get{return mUserPassword;}
			set{mUserPassword = value;}
		}
		private string mViewName;
		public string ViewName{
			get{return mViewName;}
			set{mViewName = value;}
		}
		private string mUrl;
		public string Url{
			get{return mUrl;}
			set{mUrl = value;}
		}
		private string mEmail;
		public string Email{
			get{return mEmail;}
			set{mEmail = value;}
		}
		/// <summary>
		/// Route flags read by Send. The parameterless constructor and a QuickBase element set the
		/// first flag; a PostUrl element sets the second.
		/// </summary>
		private bool mUseQuickbase = false;
		private bool mUsePost = false;
		/// <summary>
		/// CustomTag items whose Name/Value pairs become extra record fields in SendToQuickbase.
		/// </summary>
		private ArrayList mCustomTags = new ArrayList();
		/// <summary>
		/// Constructor that will set the quickbase defaults.
		/// </summary>
		public ReportSender()
		{
			mUseQuickbase = true;
			mDatabase = "YOUR_QUICKBASE_DBID";
			mUserName = "";
			mUserPassword = "";
			mViewName = "Error Reports";
		}

		/// <summary>
		/// Each child element is optional. When both QuickBase and PostUrl appear, ReportSentMethod
		/// ends as Post because that block runs last, while Send still takes the record route.
		/// </summary>
		public ReportSender(XmlElement element)
		{
			XmlNode node = element.SelectSingleNode("QuickBase");
			if (null != node){
				mUseQuickbase = true;
				LoadQuickBase((XmlElement)node);
				mSendMethod = SendMethod.QuickBase;
			}

			node = element.SelectSingleNode("PostUrl");
			if (null != node){
				mUsePost = true;
				mUrl = node.InnerText;
				mSendMethod = SendMethod.Post;
			}

			node = element.SelectSingleNode("Email");
			if (null != node)
				mEmail = node.InnerText;
		}
		public void AddCustomQuickbaseTag(CustomTag tag){
			mCustomTags.Add(tag);
		}
		/// <summary>
		/// Database, UserName, UserPassword and ViewName must all be present: for a missing one
		/// SelectSingleNode returns null and InnerText then throws. CustomTags is optional, and
		/// each CustomTag in it needs Name and Value children.
		/// </summary>
		public void LoadQuickBase(XmlElement element){
			XmlNode node = element.SelectSingleNode("Database");
			mDatabase = node.InnerText;

			node = element.SelectSingleNode("UserName");
			mUserName = node.InnerText;

			node = element.SelectSingleNode("UserPassword");
			mUserPassword = node.InnerText;

			node = element.SelectSingleNode("ViewName");
			mViewName = node.InnerText;

			node = element.SelectSingleNode("CustomTags");
			if (null != node)
			{
				XmlNodeList list = node.SelectNodes("CustomTag");

				foreach (XmlNode tagNode in list){
					XmlNode nameNode = tagNode.SelectSingleNode("Name");
					XmlNode valueNode = tagNode.SelectSingleNode("Value");
					XmlNode tagId = tagNode.SelectSingleNode("TagId");

					mCustomTags.Add(new CustomTag(nameNode.InnerText, valueNode.InnerText));
				}	
			}
		}

		/// <summary>
		/// Saves the report contents to a file so it can be sent by email.
		/// </summary>
		/// <param name="contents">The report contents.</param>
		/// <param name="file">The path of the file to write.</param>
		public void Save(byte[] contents, string file){
			// FileMode.Create replaces any existing file at the path.
			using(FileStream fs = new FileStream(file, FileMode.Create))
			{
				using(BinaryWriter sr = new BinaryWriter(fs))
				{
					sr.Write(contents);
				}
			}
			mSendMethod = SendMethod.Email;
		}

		public int Send(byte[] contents, string processName){
			if (mUseQuickbase)
				return SendToQuickbase(contents, processName);
			else if (mUsePost)
				return SendToUrl(contents);
			return -1;
		}
		/// <summary>
		/// Will Send Error Report to Quickbase.
		/// </summary>
		private int SendToQuickbase(byte[] contents, string processName){
			Intuit.QuickBase.Util.QuickBaseClient client = new Intuit.QuickBase.Util.QuickBaseClient(mUserName, mUserPassword);

			// SortedList.Add throws on a repeated key, so the send fails for a custom tag named
			// Process_Name or Report_File, or for two tags with the same name.
			SortedList fields = new SortedList();
			fields.Add("Process_Name", processName);

			foreach(CustomTag tag in mCustomTags){
				fields.Add(tag.Name, tag.Value);
			}

			
			FileAttachment attachValue;
			// With no contents, a placeholder attachment named Delete with empty content is sent
			// in the Report_File field.
			if (contents != null){
				attachValue = new FileAttachment("Report.zip", contents);
			}else
			{
				attachValue = new FileAttachment("Delete", string.Empty);
			}
			
			fields.Add("Report_File", attachValue);

			return client.AddRecord(mDatabase, fields);
		}

		private int SendToUrl(byte[] contents){
			WebClient client = new WebClient();

			client.Headers.Add("Content-Type", "application/octet-stream");
			// Errors from UploadData propagate to the caller; 0 is returned only after the upload
			// completes.
			client.UploadData(mUrl, "POST", contents);

			return 0;
		}
	}
}
