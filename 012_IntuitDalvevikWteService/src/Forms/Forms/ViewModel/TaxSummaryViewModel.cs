/*
 * Builds the income and taxes lists and the taxpayer name shown in a federal tax summary view. The
 * constructor first publishes a metrics event. In design mode it then fills fixed sample rows; at
 * run time it gets the federal formset id from the tax data model service, loads TaxSummaryMap.xml
 * and walks that formset's summaryfields nodes. Each node names one or more values in the service,
 * which are read, combined and wrapped as a TaxSummaryItem in one list. A node whose income flag
 * is not a boolean sets the name instead.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Xml;
using Intuit.Dalvevik.Map;
using Intuit.Dalvevik.Map.Factory;
using Intuit.Dalvevik.Map.ViewModel;
using Intuit.Dalvevik.Wte.Kernel;
using Intuit.Dalvevik.Wte.Service.TaxDataModel;

namespace Intuit.Dalvevik.Wte.Service.Forms.Forms.ViewModel
{
    public class TaxSummaryViewModel : ViewModelBase
    {
        public TaxSummaryViewModel()
        {
            // Published before the lists exist; the event carries only fixed view and formset type
            // strings, not any tax values.
            SendTaxSummaryViewMetrics();
            IncomeSummaryList = new List<TaxSummaryItem>();
            TaxesSummaryList = new List<TaxSummaryItem>();

            if (IsInDesignMode)
            {
                BuildDesignTimeData();
            }
            else
            {
                BuildRunTimeData();
            }
        }

        public IList<TaxSummaryItem> IncomeSummaryList { get; private set; }
        public IList<TaxSummaryItem> TaxesSummaryList { get; private set; }

        public string Name { get; private set; }
        public bool HasName
        {
            get { return !string.IsNullOrEmpty(Name) && !string.IsNullOrEmpty(Name.Trim()); }
        }

        /// <summary>
        /// Location of TaxSummaryMap.xml.  When empty, the directory of the executing assembly is used.
        /// </summary>
        public static string TaxSummaryMapLocation { get; set; }

        private void SendTaxSummaryViewMetrics()
        {
            // Send message to metric aggregator that a WPF Tax Summary view is being initialized
            // Include the values needed to create a Tax Summary View Model
            System.Collections.Generic.Dictionary<string, string> dictionary = new System.Collections.Generic.Dictionary<string, string>();
            dictionary["TaxSummaryView"] = "Tax Summary WPF View";
            dictionary["FormsetType"] = "Federal";
            ServiceMediator.EventMediator.Publish("Intuit.Dalvevik.Map.MetricsEvent", this, new MetricsAggregatorEventArgs("TaxSummaryView", dictionary));
        }

        /// <summary>
        /// Uses TaxSummaryMapLocation when it is set, and otherwise the folder of the assembly
        /// holding this class. The static setting is shared by every instance and is read at each
        /// construction.
        /// </summary>
        private static string TaxSummaryMapXmlDir()
        {
            if (string.IsNullOrEmpty(TaxSummaryMapLocation))
            {
                return Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            }
            return TaxSummaryMapLocation;
        }

        internal void BuildRunTimeData()
        {
            // The same service is resolved again inside PopulateTaxSummary to read values; here it
            // only supplies the federal formset id.
            ITaxDataModelService service = Ioc.TryResolve<ITaxDataModelService>();
            string activeFormsetId = service.FederalFormsetId;

            PopulateTaxSummary(activeFormsetId);
        }

        private void PopulateTaxSummary(string activeFormsetId)
        {
            // The map file is read on every construction, and a missing file makes the load throw
            // out of the constructor.
            string filePath = TaxSummaryViewModel.TaxSummaryMapXmlDir() + "\\TaxSummaryMap.xml";
            // Each "2023" in the formset id is replaced by "####" before the id is matched against
            // the formset type attributes in the map.
            string formsetType = activeFormsetId.Replace("2023", "####");
            string fieldSummaryPath = "/formsetlist/formset[@type='" + formsetType + "']/summaryfields"; 

            XmlDocument map = new XmlDocument();
            using (XmlTextReader xmlReader = new XmlTextReader(filePath))
            {
                // With no resolver, external resources referenced from the map are not fetched
                // while it loads.
                xmlReader.XmlResolver = null;
                map.Load(xmlReader);
            }

            XmlNodeList fieldAttributesList = map.SelectNodes(fieldSummaryPath);
            if (fieldAttributesList != null)
            {
                ITaxDataModelService taxDataModelService = Ioc.TryResolve<ITaxDataModelService>();
                bool isIncomeItem;

                // Nodes are handled in document order, which sets the order of rows in both lists.
                foreach (XmlNode fieldAttribute in fieldAttributesList)
                {
                    if (fieldAttribute != null)
                    {
                        // Each node must carry the isincomesummary attribute. A value that parses
                        // as a boolean makes the node a summary row, true for income and false for
                        // taxes; any other value sends it to the name branch below.
                        if (Boolean.TryParse(fieldAttribute.Attributes["isincomesummary"].Value, out isIncomeItem))
                        {
                            string fieldID = fieldAttribute.Attributes["fieldattribute"].Value;

                            // For formset types ending in US1040PER, the EstimatedTaxPenalty and
                            // BalanceDue nodes ignore the map's display text and flags and build
                            // their rows here; continue then skips the generic handling.
                            if (formsetType.EndsWith("US1040PER"))
                            {
                                // These two fields get special handling in this formset.
                                if (fieldID == "EstimatedTaxPenalty" || fieldID == "BalanceDue")
                                {
                                    if ((fieldID == "EstimatedTaxPenalty"))
                                    {
                                        double estTaxPenalty = Convert.ToDouble(taxDataModelService.NamedValue(FieldAddressType.Intermediate, "EstimatedTaxPenalty"));
                                        // A zero or negative penalty adds no row at all.
                                        if (estTaxPenalty > 0.0)
                                        {
                                            this.TaxesSummaryList.Add(new TaxSummaryItem("Estimated tax penalty", estTaxPenalty));
                                        }
                                    }
                                    else
                                    {
                                        // This condition must equal the fieldID == "BalanceDue".  Balance due and refund are exclusive,
                                        //  so show the refund when no balance is due.
                                        double balDue = Convert.ToDouble(taxDataModelService.NamedValue(FieldAddressType.Intermediate, "BalanceDue")); // It may be a negative value, if Refund due
                                        // Example: a BalanceDue of 250 adds a Balance due row of
                                        // 250, while a BalanceDue of -100 adds a Refund row with
                                        // the Refund value instead, even when that value is zero.
                                        if (balDue > 0.0)
                                        {
                                            this.TaxesSummaryList.Add(new TaxSummaryItem("Balance due", "Taxes you owe", balDue));
                                        }
                                        else
                                        {
                                            double refund = Convert.ToDouble(taxDataModelService.NamedValue(FieldAddressType.Intermediate, "Refund"));
                                            this.TaxesSummaryList.Add(new TaxSummaryItem("Refund", refund));
                                        }
                                    }
                                    continue;
                                }
                            }
                            
                            double fieldValue = 0;

                            // Field ids can combine names: "A+B" sums every named value, "A|B"
                            // takes the first name whose value is positive, and a plain id reads a
                            // single value.
                            if (fieldID.Contains("+"))
                            {
                                string[] fields = fieldID.Split(new char[] { '+' });
                                foreach (string fieldName in fields)
                                {
                                    // Example: "A+B" with values 100 and 50 gives 150; each part
                                    // is converted to a double before it is added.
                                    fieldValue = fieldValue + Convert.ToDouble(taxDataModelService.NamedValue(FieldAddressType.Intermediate, fieldName));
                                }
                            }
                            else if (fieldID.Contains("|"))
                            {
                                // Example: "A|B" with A at 0 and B at 40 stops on B and shows 40.
                                // If no part is positive, the last name is kept, so its value is
                                // shown even when it is zero or negative.
                                string[] fields = fieldID.Split('|');
                                foreach (string fieldName in fields)
                                {
                                    fieldValue = Convert.ToDouble(taxDataModelService.NamedValue(FieldAddressType.Intermediate, fieldName));
                                    if (fieldValue > 0)
                                    {
                                        fieldID = fieldName;
                                        break;
                                    }
                                    else
                                    {
                                        fieldID = fieldName; // Set to the last fieldID in the series of |-delimited names.
                                    }
                                }
                                // The chosen name is read once more to produce the final value.
                                fieldValue = Convert.ToDouble(taxDataModelService.NamedValue(FieldAddressType.Intermediate, fieldID));
                            }
                            else
                            {
                                fieldValue = Convert.ToDouble(taxDataModelService.NamedValue(FieldAddressType.Intermediate, fieldID));
                            }

                            // Display name, message, issubitem and istopicitem all come from the
                            // map node; each attribute must be present, and the two flags must
                            // parse as booleans.
                            TaxSummaryViewModel.TaxSummaryItem tsi = new TaxSummaryViewModel.TaxSummaryItem(
                                fieldAttribute.Attributes["displayname"].Value,
                                fieldAttribute.Attributes["displaymessage"].Value,
                                fieldValue
                               );
                            tsi.IsSubItem = Convert.ToBoolean(fieldAttribute.Attributes["issubitem"].Value);
                            tsi.IsTopicItem = Convert.ToBoolean(fieldAttribute.Attributes["istopicitem"].Value);

                            if (isIncomeItem)
                            {
                                this.IncomeSummaryList.Add(tsi);
                            }
                            else
                            {
                                this.TaxesSummaryList.Add(tsi);
                            }
                        }
                        else
                        {
                            // Add taxpayer name
                            string taxpayerNameString = string.Empty;

                            // Only first names are used. Both present gives "First & Second", a
                            // primary alone gives that name, and a missing primary leaves the name
                            // empty even when a secondary exists.
                            string taxpayer1FirstName = taxDataModelService.NamedValue(FieldAddressType.Intermediate, "PrimaryTaxpayerFirstName");
                            string taxpayer2FirstName = taxDataModelService.NamedValue(FieldAddressType.Intermediate, "SecondaryTaxpayerFirstName");

                            if (!string.IsNullOrEmpty(taxpayer1FirstName))
                            {
                                taxpayer1FirstName = taxpayer1FirstName.Trim();
                                if (!string.IsNullOrEmpty(taxpayer2FirstName))
                                {
                                    taxpayer2FirstName = taxpayer2FirstName.Trim();
                                    taxpayerNameString = taxpayer1FirstName + " & " + taxpayer2FirstName;
                                }
                                else
                                {
                                    taxpayerNameString = taxpayer1FirstName;
                                }
                            }

                            // If several such nodes exist, each overwrites Name, so the last one
                            // wins.
                            this.Name = taxpayerNameString;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Fills both lists with fixed sample rows and raises change notifications for the two
        /// lists and for Name.
        /// </summary>
        internal void BuildDesignTimeData()
        {

            IncomeSummaryList.Add(new TaxSummaryItem("Total Income", "Amount you get taxed on", 1000000));
            IncomeSummaryList.Add(new TaxSummaryItem("Adjustments", -90));
            IncomeSummaryList.Add(new TaxSummaryItem("Adjusted gross income", 100000));
            // Sample of a topic row followed by two sub rows.
            TaxSummaryItem titem = new TaxSummaryItem("Total deductions", "What we can subtract", 9350.1);
            titem.IsTopicItem = true;
            IncomeSummaryList.Add(titem);
            titem = new TaxSummaryItem("Itemized/standard deductions", 5700.1);
            titem.IsSubItem = true;
            IncomeSummaryList.Add(titem);
            titem = new TaxSummaryItem("Exemption amount", 3650);
            titem.IsSubItem = true;
            IncomeSummaryList.Add(titem);
            IncomeSummaryList.Add(new TaxSummaryItem("Taxable income", "Final amount that's taxed", 90650));
            OnPropertyChanged("IncomeSummaryList");

            TaxesSummaryList.Add(new TaxSummaryItem("Tentative tax", "Starting amount", 19098.49));
            TaxesSummaryList.Add(new TaxSummaryItem("Additional taxes", 0));
            TaxesSummaryList.Add(new TaxSummaryItem("Alternative minimum tax", 0));
            TaxesSummaryList.Add(new TaxSummaryItem("Total credits", "Money they give you back", 0));
            TaxesSummaryList.Add(new TaxSummaryItem("Other taxes", 0));
            TaxesSummaryList.Add(new TaxSummaryItem("Total tax", 19098));
            TaxesSummaryList.Add(new TaxSummaryItem("Total payments", "Money you already gave them", 12312));
            TaxesSummaryList.Add(new TaxSummaryItem("Estimated tax penalty", 130));
            TaxSummaryItem item = new TaxSummaryItem("Balance due", "Taxes you owe", 6916);
            TaxesSummaryList.Add(item);

            OnPropertyChanged("TaxesSummaryList");

            Name = "John Smith";
            OnPropertyChanged("Name");
        }

        /// <summary>
        /// One summary row: a label, an optional message and a value, plus layout flags that are
        /// set after construction.
        /// </summary>
        public class TaxSummaryItem
        {
            public TaxSummaryItem(string label, string message, double value)
            {
                Label = label;
                Message = message;
                Value = value;
                IsSubItem = false; // Default to Top-Level item
                IsTopicItem = false;
            }

            /// <summary>
            /// Passes an empty message, so HasMessage is false.
            /// </summary>
            public TaxSummaryItem(string label, double value)
                : this(label, "", value)
            {
            }

            public string Label { get; private set; }
            public string Message { get; private set; }
            public double Value { get; private set; }

            public bool HasMessage
            {
                get { return !string.IsNullOrEmpty(Message); }
            }

            /// <summary>
            /// Both this check and IsRefund compare the label text exactly, case included. Rows
            /// built by PopulateTaxSummary for the US1040PER formset use these exact labels, and a
            /// map display name with the same text also matches.
            /// </summary>
            public bool IsBalanceDue
            {
                get { return Label.Equals("Balance due"); }
            }

            public bool IsRefund
            {
                get { return Label.Equals("Refund"); }
            }

            public bool IsSubItem { get; set; }

            public bool IsTopicItem { get; set; }
        }
    }
}
