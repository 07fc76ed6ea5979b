using System;
using System.Xml;
using System.Xml.Serialization;

using Intuit.Jalrato.Map.Core.Tracing;

namespace Intuit.Jalrato.Map.Core.Transport.QuickBase
{
	///<summary>
	///	QuickBase API_ImportFromCSV command input.
	///</summary>
	[XmlRoot("qdbapi")]
	internal class ImportFromCSVInput: CommonApiInput
	{
		/// <summary>
		/// Kept out of serialization; ToXml adds it afterwards as a CDATA section.
		/// </summary>
		[XmlIgnore]
		private string	records_csv;
		public string	clist;
		public string	skipfirst;

		/// <summary>
		/// The parameterless constructor exists for XmlSerializer.
		/// </summary>
		public ImportFromCSVInput(): base("API_ImportFromCSV")
		{
			CoreTraceSource.Instance.Enter ();
			CoreTraceSource.Instance.Exit ();
		}

		public ImportFromCSVInput(
			string		ticket,
			string		dbid,
			string		records_csv,
			int[]		clist,
			bool		skipfirst
			): base("API_ImportFromCSV", ticket, dbid)
		{
			CoreTraceSource.Instance.Enter ("ticket information hidden for security reasons, dbid={0}, records_csv={1}, clist={2}, skipfirst={3}", dbid, records_csv, clist, skipfirst);
			//we don't want anything to try to serialize this as the generated XML includes a CDATA
			//this will be taken care of in the ToXml method below
			string cdataStart="<![CDATA[";
			string cdataEnd="]]>";
			// A value already wrapped in CDATA has its start and end markers removed, so it is not
			// wrapped twice when ToXml adds its own. This assumes the value also ends with the end
			// marker. A null records_csv throws here.
			if (records_csv.StartsWith (cdataStart))
			{
				records_csv = records_csv.Remove (0,cdataStart.Length);
				records_csv = records_csv.Substring (0, records_csv.Length-cdataEnd.Length);
				
			}
			this.records_csv = records_csv;

			// A null column list leaves clist out of the request.
			this.clist = (clist != null) ? new IDList(clist).ToString() : null;
			// Only true is sent, as "1"; false leaves the element out.
			this.skipfirst = skipfirst ? "1" : null;
			CoreTraceSource.Instance.Exit ();
		}

		//this class is the first  where we really need to generate XML where the value of one of the members is XML since a CDATA
		//block can't be directly serialized
		//The simple way to handle this would be to add a string member and then serialize it and we'll fix it up afterwards. This
		//is inconvenient since XmlSerializer requires it's parameter to be public and then the member would show up in Intellisense
		//which would be confusing to users.
		//To get around this we're using XmlDocument to generate the input XML in the following function
		public string ToXml()
		{
			CoreTraceSource.Instance.Enter ();
			//we have to pass true to indicate we don't want CDATA around our return
			string xml = QuickBaseClient.ConvertObjectToXml(this, true);

			//load our string into an XmlDocument object so  we can work on it easily
			XmlDocument document = new XmlDocument();
			// The serialized object is loaded again as a DOM so the CSV element can be placed by
			// hand.
			document.LoadXml( xml);
			
			//create a node for our records_csv value and put it in as the first node. Yeah, it kind of doesn't make sense that order
			//is important in XML when readability is claimed as its key benefit, but the following will fail if it's not the firs node
			XmlElement recordsElement = document.CreateElement("records_csv");
			// records_csv must be the first child of the root. Appending it at the end would place
			// it after the serialized fields.
			document.DocumentElement.InsertBefore(recordsElement , document.DocumentElement.FirstChild);


			//since our CSV string is likely to have a line-break etc we don't want to treat this as text nor escape it
			//we'll embed it as a CDATA block
			XmlCDataSection data = document.CreateCDataSection(records_csv);
			// Inside CDATA, line breaks and markup characters in the CSV are sent as they are,
			// without escaping.
			recordsElement.AppendChild(data);
			CoreTraceSource.Instance.ExitReturn (document.OuterXml);
			return document.OuterXml;
		}
	}
}
