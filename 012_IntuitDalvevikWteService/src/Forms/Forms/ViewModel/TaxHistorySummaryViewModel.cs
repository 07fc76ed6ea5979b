/*
 * Builds chart data for up to five tax years of one tax history. At run time, the summary items
 * listed for the federal formset in the shared history data map supply up to five property names
 * and labels. Each name fills one of five value lists in a fixed order, with one entry per shown
 * year, and each entry gets tooltip lines built from the same map. The minimum and maximum over
 * all values then set flags that describe the chart's range. In design mode, fixed sample values
 * are used instead.
 */
using Intuit.Dalvevik.Map;
using Intuit.Dalvevik.Map.ViewModel;
using System.Collections.Generic;
using System.Xml;

namespace Intuit.Dalvevik.Wte.Service.Forms.Forms.ViewModel
{
	public class TaxHistorySummaryViewModel : ViewModelBase
	{
		/// <summary>
		/// Property names read from the map, in document order; index i selects which of the five
		/// data lists receives that property's values.
		/// </summary>
		private List<string> mySummaryPropertyList;
		/// <summary>
		/// Holds the five public data lists in fixed order, so a property's position in the map
		/// decides which list it fills.
		/// </summary>
		private IList<IList<TaxHistorySummaryData>> myHistorySummaryDataList;
		public TaxHistorySummaryViewModel(TaxHistoryData taxHistory)
		{
			// A null argument, as passed by the parameterless constructor, becomes an empty
			// TaxHistoryData instance.
			TaxHistory = (taxHistory == null) ? new TaxHistoryData() : taxHistory;

			if (IsInDesignMode)
			{
				BuildDesignTimeData();
			}
			else
			{
				BuildRunTimeData();
			}
		}
		public TaxHistorySummaryViewModel() : this(null)
		{
		}
		public bool HasPropertiesToShow { get; private set; }
		public TaxHistoryData TaxHistory { get; private set; }

		public string Name { get; internal set; }

		public string TotalIncomeSummaryDataLabel { get; internal set; }
		public string TaxableIncomeSummaryDataLabel { get; internal set; }
		public string TotalDeductionSummaryDataLabel { get; internal set; }
		public string ExemptionAmountSummaryDataLabel { get; internal set; }
		public string TotalTaxesSummaryDataLabel { get; internal set; }

		public IList<TaxHistorySummaryData> TotalIncomeSummaryData {
			get;
			private set;
		}
		public IList<TaxHistorySummaryData> TaxableIncomeSummaryData {
			get;
			private set;
		}
		public IList<TaxHistorySummaryData> TotalDeductionSummaryData {
			get;
			private set;
		}
		public IList<TaxHistorySummaryData> ExemptionAmountSummaryData {
			get;
			private set;
		}
		public IList<TaxHistorySummaryData> TotalTaxesSummaryData {
			get;
			private set;
		}

		public bool HasName
		{
			get { return !string.IsNullOrEmpty(Name) && !string.IsNullOrEmpty(Name.Trim()); }
		}
		public bool HasSummaryData { get; private set; }
		public bool HasMinInterval { get; private set; }
		public bool HasMinZero { get; private set;}
		public bool HasMaxZero { get; private set; }

		private void BuildRunTimeData()
		{
			// Initialization properties
			TotalIncomeSummaryData = new List<TaxHistorySummaryData>();
			TaxableIncomeSummaryData = new List<TaxHistorySummaryData>();
			TotalDeductionSummaryData = new List<TaxHistorySummaryData>();
			ExemptionAmountSummaryData = new List<TaxHistorySummaryData>();
			TotalTaxesSummaryData = new List<TaxHistorySummaryData>();
			myHistorySummaryDataList = new List<IList<TaxHistorySummaryData>>();

			// This order pairs with the map's item order: the first map item fills
			// TotalIncomeSummaryData and the fifth fills TotalTaxesSummaryData.
			myHistorySummaryDataList.Add(TotalIncomeSummaryData);
			myHistorySummaryDataList.Add(TaxableIncomeSummaryData);
			myHistorySummaryDataList.Add(TotalDeductionSummaryData);
			myHistorySummaryDataList.Add(ExemptionAmountSummaryData);
			myHistorySummaryDataList.Add(TotalTaxesSummaryData);

			mySummaryPropertyList = new List<string>();
			List<string> labelList = new List<string>();
			string propertyPathOfHistorySummaryListFormat = "/TaxHistoryData/FormSet[@FormSetId=\"{0}\"]/HistorySummaryList/HistorySummaryItem";
			XmlDocument doc = TaxHistoryData.HistoryDataMap;

			if (doc != null)
			{
				try
				{
					// Selects the summary items of this history's federal formset. Each item needs
					// Name and Label attributes; a missing one throws a NullReferenceException,
					// which is logged below, and the names read before it are kept.
					XmlNodeList summaryList = doc.SelectNodes(string.Format(propertyPathOfHistorySummaryListFormat, TaxHistory.FedFormSetIdKey));
					if (summaryList != null)
					{
						foreach (XmlNode node in summaryList)
						{
							mySummaryPropertyList.Add(node.Attributes["Name"].Value);
							labelList.Add(node.Attributes["Label"].Value);
						}
					}
				}
				catch(System.Xml.XPath.XPathException xpe)
				{
					Logger.Instance().Error("Exception when reading from TaxHistoryDataMap: ", xpe);
				}
				catch (System.NullReferenceException nre)
				{
					Logger.Instance().Error("Exception when reading from TaxHistoryDataMap: ", nre);
				}
			}

			// More than five items cannot be placed in the five lists, so nothing is built and
			// HasPropertiesToShow keeps its default of false.
			if (mySummaryPropertyList.Count > 5)
			{
				// Too many items for show, and it will be hard or even impossible to use RenderToImage.
				Logger.Instance().Error(string.Format("Number of Items in Summary Chart exceeds what can be displayed. Maximum Allowed : {0}, Actual : {1} ", 5, mySummaryPropertyList.Count));
				return;
			}

			HasPropertiesToShow = mySummaryPropertyList.Count != 0;

			if (!HasPropertiesToShow)
			{
				return;
			}

			HasSummaryData = false;
			Name = TaxHistory.Name;
			// Both bounds start at zero, so minValue never rises above 0 and maxValue never falls
			// below 0, whatever the data.
			double minValue = 0;
			double maxValue = 0;
			// Indexes 1 to 5 are passed to GetTaxYear. For example, with indexes 1 and 2 empty and
			// 3 to 5 filled, each list in use gets three entries, one per shown year, in index
			// order.
			for (int recentTaxYear = 1; recentTaxYear <= 5; ++recentTaxYear)
			{
				TaxHistoryYear taxHistoryYear = TaxHistory.GetTaxYear(recentTaxYear);

				// show year if it is not empty or if it is the last one.
				if (recentTaxYear == 5 || !IsEmptySummaryYear(taxHistoryYear))
				{
					for (int i = 0; i < mySummaryPropertyList.Count; ++i)
					{
						TaxHistorySummaryData taxHistoryData = new TaxHistorySummaryData(taxHistoryYear.TaxYear, taxHistoryYear.GetValue(mySummaryPropertyList[i]));
						taxHistoryData.SetToolTips(taxHistoryYear, TaxHistory.FedFormSetIdKey, mySummaryPropertyList[i]);
						myHistorySummaryDataList[i].Add(taxHistoryData);
						// Example: values 500 and -200 give a minValue of -200 and a maxValue of
						// 500; values 3 and 7 give 0 and 7.
						minValue = System.Math.Min(minValue, taxHistoryData.Value);
						maxValue = System.Math.Max(maxValue, taxHistoryData.Value);
					}

					// The forced fifth year does not count as data on its own, so HasSummaryData
					// is true only when some shown year has a nonzero value.
					if (!HasSummaryData && !IsEmptySummaryYear(taxHistoryYear))
					{
						HasSummaryData = true;
					}
				}
			}

			// Labels and range flags need at least five labels. When fewer items were read, the
			// data lists stay filled, but the labels remain null and the flags keep their default
			// of false.
			if (labelList.Count < 5)
			{
				return;
			}

			TotalIncomeSummaryDataLabel = labelList[0];
			TaxableIncomeSummaryDataLabel = labelList[1];
			TotalDeductionSummaryDataLabel = labelList[2];
			ExemptionAmountSummaryDataLabel = labelList[3];
			TotalTaxesSummaryDataLabel = labelList[4];

			HasMinZero = false;
			HasMaxZero = false;
			HasMinInterval = false;
			// HasMaxZero means no value was positive and HasMinZero means no value was negative,
			// since both bounds started at zero.
			if (maxValue == 0)
			{
				HasMaxZero = true;
			}
			if (minValue == 0)
			{
				HasMinZero = true;
			}
			// Example: values 3 and 7 give a range of 7, which is at most 10, so HasMinInterval is
			// true. It stays false when every value was zero, because HasSummaryData is then
			// false.
			if (HasSummaryData && maxValue - minValue <= 10.0)
			{
				HasMinInterval = true;
			}
		}

		/// <summary>
		/// Fills every list with four sample points and raises a change notification after each
		/// property; the labels are left unset.
		/// </summary>
		internal void BuildDesignTimeData()
		{
			// This is to show the render in verbose mode of History data
			HasSummaryData = true;
			OnPropertyChanged("HasSummaryData");

			Name = "Jane Smith";
			OnPropertyChanged("Name");
			HasMinInterval = false;
			OnPropertyChanged("HasMinInterval");
			HasMinZero = false;
			OnPropertyChanged("HasMinZero");
			HasMaxZero = false;
			OnPropertyChanged("HasMaxZero");

			TotalIncomeSummaryData = new List<TaxHistorySummaryData>();
			TotalIncomeSummaryData.Add(new TaxHistorySummaryData("2001", 81565));
            TotalIncomeSummaryData.Add(new TaxHistorySummaryData("2010", 0));
            TotalIncomeSummaryData.Add(new TaxHistorySummaryData("2061", -158812));
			TotalIncomeSummaryData.Add(new TaxHistorySummaryData("3001", 185270));
			OnPropertyChanged("TotalIncomeSummaryData");

			TaxableIncomeSummaryData = new List<TaxHistorySummaryData>();
			TaxableIncomeSummaryData.Add(new TaxHistorySummaryData("2001", 90384));
			TaxableIncomeSummaryData.Add(new TaxHistorySummaryData("2010", 41661));
            TaxableIncomeSummaryData.Add(new TaxHistorySummaryData("2061", 286358));
			TaxableIncomeSummaryData.Add(new TaxHistorySummaryData("3001", 0));
			OnPropertyChanged("TaxableIncomeSummaryData");

			TotalDeductionSummaryData = new List<TaxHistorySummaryData>();
			TotalDeductionSummaryData.Add(new TaxHistorySummaryData("2001", -14419));
			TotalDeductionSummaryData.Add(new TaxHistorySummaryData("2010", 0));
            TotalDeductionSummaryData.Add(new TaxHistorySummaryData("2061", 26484));
			TotalDeductionSummaryData.Add(new TaxHistorySummaryData("3001", 46923));
			OnPropertyChanged("TotalDeductionSummaryData");

			ExemptionAmountSummaryData = new List<TaxHistorySummaryData>();
			ExemptionAmountSummaryData.Add(new TaxHistorySummaryData("2001", 14419));
			ExemptionAmountSummaryData.Add(new TaxHistorySummaryData("2010", 26923));
            ExemptionAmountSummaryData.Add(new TaxHistorySummaryData("2061", 0));
			ExemptionAmountSummaryData.Add(new TaxHistorySummaryData("3001", -26484));
			OnPropertyChanged("ExemptionAmountSummaryData");

			TotalTaxesSummaryData = new List<TaxHistorySummaryData>();
			TotalTaxesSummaryData.Add(new TaxHistorySummaryData("2001", 12046));
			TotalTaxesSummaryData.Add(new TaxHistorySummaryData("2010", 0));
			TotalTaxesSummaryData.Add(new TaxHistorySummaryData("2061", -44420));
			TotalTaxesSummaryData.Add(new TaxHistorySummaryData("3001", 45984));
			OnPropertyChanged("TotalTaxesSummaryData");
		}

		/// <summary>
		/// A year counts as empty when it is null or when every summary property reads zero. It
		/// reads mySummaryPropertyList, so it only has meaning after BuildRunTimeData has filled
		/// that list.
		/// </summary>
		internal bool IsEmptySummaryYear(TaxHistoryYear taxYear)
		{
			if (taxYear == null)
			{
				return true;
			}

			for (int i = 0; i < mySummaryPropertyList.Count; ++i)
			{
				if (taxYear.GetValue(mySummaryPropertyList[i]) != 0)
				{
					return false;
				}
			}

			return true;
		}

		/// <summary>
		/// One chart point: the year text, its value, and the tooltip title and lines built by
		/// SetToolTips.
		/// </summary>
		public class TaxHistorySummaryData
		{
			public TaxHistorySummaryData(string year, double value)
			{
				Year = year;
				Value = value;
			}

			public string Year { get; private set; }

			public double Value { get; private set; }

			public IList<KeyValuePair<string, string>> ToolTip { get; private set; }

			public string ToolTipTitle { get; private set; }

			/// <summary>
			/// Fixed at true, whether or not ToolTipTitle was set.
			/// </summary>
			public bool HasToolTipTitle { get { return true; } }

			/// <summary>
			/// Resets ToolTip, sets the title, then adds one line per ToolTip node under the named
			/// summary item. Each node needs Label, ValueFrom and Type attributes, and Type must
			/// name a ToolTipType member or Enum.Parse throws ArgumentException. Any caught
			/// exception ends the loop and keeps the lines added before it.
			/// </summary>
			internal void SetToolTips(TaxHistoryYear taxYear, string fedFormSetIdKey, string propertyName)
			{
				XmlDocument doc = TaxHistoryData.HistoryDataMap;
				ToolTip = new List<KeyValuePair<string, string>>();
				try
				{
					AddToolTipTitle(taxYear.TaxYear);

					string pathOfSummaryToolTipFormat = "/TaxHistoryData/FormSet[@FormSetId=\"{0}\"]/HistorySummaryList/HistorySummaryItem[@Name=\"{1}\"]/ToolTip";

					foreach (XmlNode node in doc.SelectNodes(string.Format(pathOfSummaryToolTipFormat, fedFormSetIdKey, propertyName)))
					{
						string toolTipLabel = node.Attributes["Label"].Value;
						string valueFrom = node.Attributes["ValueFrom"].Value;
						string type = node.Attributes["Type"].Value;

						TaxHistoryViewCommon.ToolTipType ttType = (TaxHistoryViewCommon.ToolTipType)System.Enum.Parse(typeof(TaxHistoryViewCommon.ToolTipType), type);
						SetToolTip(new TaxHistoryToolTip(toolTipLabel, valueFrom, ttType), taxYear);
					}
				}
				catch (System.ArgumentException ae)
				{
					Logger.Instance().Error("Exception when reading from TaxHistoryDataMap: ", ae);
				}
				catch (System.Xml.XPath.XPathException xpe)
				{
					Logger.Instance().Error("Exception when reading from TaxHistoryDataMap: ", xpe);
				}
				catch (System.NullReferenceException nre)
				{
					Logger.Instance().Error("Exception when reading from TaxHistoryDataMap: ", nre);
				}

			}
			/// <summary>
			/// A null tooltip or year adds nothing; otherwise the value is read from the year under
			/// the ValueFrom name and then formatted by type.
			/// </summary>
			internal void SetToolTip(TaxHistoryToolTip toolTipData, TaxHistoryYear taxYear)
			{
				if (toolTipData == null || taxYear == null)
				{
					return;
				}

				double dValue = taxYear.GetValue(toolTipData.ValueFrom);
				// Text and CurrencyNonZeroAbs lines are dropped when the value is zero; Currency
				// and Percentage lines always appear, zero included.
				switch (toolTipData.ToolTipType)
				{
					case TaxHistoryViewCommon.ToolTipType.Currency:
						AddToolTipCurrencyData(toolTipData.Label, taxYear.GetValue(toolTipData.ValueFrom));
						break;
					case TaxHistoryViewCommon.ToolTipType.Text:
						if (dValue != 0)
						{
							AddToolTipTextData(toolTipData.Label, dValue.ToString());
						}
						break;
					case TaxHistoryViewCommon.ToolTipType.Percentage:
						AddToolTipPercentageData(toolTipData.Label, dValue);
						break;
					case TaxHistoryViewCommon.ToolTipType.CurrencyNonZeroAbs:
						if (dValue != 0)
						{
							// Example: -1234.5 shows as $1,234.50, while under Currency it would
							// show as -$1,234.50.
							AddToolTipCurrencyData(toolTipData.Label, System.Math.Abs(dValue));
						}
						break;
				}
			}

			private void AddToolTipTitle(string year)
			{
				ToolTipTitle = string.Format("Tax Year {0}", year);
			}
			private void AddToolTipTextData(string label, string value)
			{
				ToolTip.Add(new KeyValuePair<string, string>(string.Format("{0}: ", label), string.Format("{0}", value)));
			}
			private void AddToolTipCurrencyData(string label, double value)
			{
				// The custom pattern groups thousands and keeps two decimals; for example, 1234.5
				// gives $1,234.50.
				ToolTip.Add(new KeyValuePair<string, string>(string.Format("{0}: ", label), string.Format("{0:$###,##0.00}", value)));
			}
			private void AddToolTipPercentageData(string label, double value)
			{
				// The value is printed as stored with a percent sign appended and is not
				// multiplied by 100, so 12.5 gives 12.5%.
				ToolTip.Add(new KeyValuePair<string, string>(string.Format("{0}: ", label), string.Format("{0}%", value)));
			}
		}
	}
}
