/*
 * Builds small DataTables from a TaxHistoryData, each holding one row per tax year and one or more
 * numeric columns. Every public method walks year indexes 1 through 5 with GetTaxYear, drops years
 * that an emptiness check rejects, and fills each remaining row with the year label and values
 * read by key through GetValue. The single-value tables use IsEmptyDetailYear, while the
 * multi-column history report uses IsEmptySummaryYear. Each call builds a new table and keeps no
 * state between calls.
 */
using System.Data;

namespace Intuit.Dalvevik.Wte.Service.Forms
{
	public class ReportDataTables
	{
		public DataTable GetTotalIncomeDT(TaxHistoryData d)
		{
			TaxHistoryYear thy;

			DataTable dt = new DataTable();
			dt.Columns.Add("Tax Year", typeof(string));
			dt.Columns.Add("Total Income", typeof(double));// Total income without empty reports
			// Indexes 1 to 5 give at most five rows, added in index order; if every year is judged
			// empty, the table is returned with its columns but no rows.
			for (int i = 1; i < 6; i++)
			{
				thy = d.GetTaxYear(i);
				if (!IsEmptyDetailYear(thy))
				{
					DataRow dr = dt.NewRow();
					dr["Tax Year"] = thy.TaxYear;
					dr["Total Income"] = thy.GetValue("TotalIncome");
					dt.Rows.Add(dr);
				}
			}
			return dt;
		}

		public DataTable GetTotalDeductionsDT(TaxHistoryData d)
		{
			TaxHistoryYear thy;

			DataTable dt = new DataTable();
			dt.Columns.Add("Tax Year", typeof(string));
			dt.Columns.Add("Deductions", typeof(double)); //Deductions without empty reports
			for (int i = 1; i < 6; i++)
			{
				thy = d.GetTaxYear(i);
				if (!IsEmptyDetailYear(thy))
				{
					DataRow dr = dt.NewRow();
					dr["Tax Year"] = thy.TaxYear;
					dr["Deductions"] = thy.GetValue("TotalItemizedStandardDeduction");
					dt.Rows.Add(dr);
				}
			}
			return dt;
		}

		public DataTable GetTotalTaxesDT(TaxHistoryData d)
		{
			TaxHistoryYear thy;
			double tax = 0;

			DataTable dt = new DataTable();
			dt.Columns.Add("Tax Year", typeof(string));
			dt.Columns.Add("Taxes", typeof(double));
			for (int i = 1; i < 6; i++)
			{
				thy = d.GetTaxYear(i);
				// The tax value is read for every year, but it is only written for years that pass
				// the emptiness check.
				tax = thy.GetValue("TotalTaxes");
				if (!IsEmptyDetailYear(thy))
				{
					DataRow dr = dt.NewRow();
					dr["Tax Year"] = thy.TaxYear;
					dr["Taxes"] = tax;
					dt.Rows.Add(dr);
				}
			}
			return dt;
		}

		public DataTable GetTaxableIncomeDT(TaxHistoryData d)
		{
			TaxHistoryYear thy;

			DataTable dt = new DataTable();
			dt.Columns.Add("Tax Year", typeof(string));
			dt.Columns.Add("Taxable Income", typeof(double));
			for (int i = 1; i < 6; i++)
			{
				thy = d.GetTaxYear(i);
				if (!IsEmptyDetailYear(thy))
				{
					DataRow dr = dt.NewRow();
					dr["Tax Year"] = thy.TaxYear;
					dr["Taxable Income"] = thy.GetValue("TaxableIncome");
					dt.Rows.Add(dr);
				}
			}
			return dt;
		}

		public DataTable GetRefundDT(TaxHistoryData d)
		{
			TaxHistoryYear thy;

			DataTable dt = new DataTable();
			dt.Columns.Add("Tax Year", typeof(string));
			dt.Columns.Add("Refund/Due", typeof(double));
			for (int i = 1; i < 6; i++)
			{
				thy = d.GetTaxYear(i);
				if (!IsEmptyDetailYear(thy))
				{
					DataRow dr = dt.NewRow();
					dr["Tax Year"] = thy.TaxYear;
					// Amounts owed are shown as negatives and refunds as positives. For example,
					// AmountOwed 300 gives -300, while AmountOwed 0 with Refund 150 gives 150.
					if (thy.GetValue("AmountOwed") > 0)
					{
						dr["Refund/Due"] =  - thy.GetValue("AmountOwed");
					}
					else
					{
						dr["Refund/Due"] = thy.GetValue("Refund");
					}
					dt.Rows.Add(dr);
				}
			}
			return dt;
		}

		public DataTable GetEffectiveTaxRateDT(TaxHistoryData d)
		{
			TaxHistoryYear thy;

			DataTable dt = new DataTable();
			dt.Columns.Add("Tax Year", typeof(string));
			dt.Columns.Add("Effective Rate", typeof(double));
			for (int i = 1; i < 6; i++)
			{
				thy = d.GetTaxYear(i);
				if (!IsEmptyDetailYear(thy))
				{
					DataRow dr = dt.NewRow();
					dr["Tax Year"] = thy.TaxYear;
					// The percentage key's value is stored unchanged, with no scaling applied
					// here.
					dr["Effective Rate"] = thy.GetValue("EffectiveTaxRatePercentage");
					dt.Rows.Add(dr);
				}
			}
			return dt;
		}

		/// <summary>
		/// Tax history summary report.
		/// </summary>
		public DataTable GetHistoryReportDT(TaxHistoryData d)
		{
			TaxHistoryYear thy;
			
			DataTable dt = new DataTable();
			dt.Columns.Add("Tax Year", typeof(string));
			dt.Columns.Add("Total income", typeof(double));
			dt.Columns.Add("Taxable income", typeof(double));
			dt.Columns.Add("Deductions", typeof(double));
			dt.Columns.Add("Exemptions", typeof(double));
			dt.Columns.Add("Taxes", typeof(double));
			for (int i = 1; i < 6; i++)
			{
				thy = d.GetTaxYear(i);
				// This check uses a different key set than the detail tables, without Refund,
				// AmountOwed or EffectiveTaxRate. A year whose only positive value is a refund
				// therefore appears in GetRefundDT but not in this report.
				if (!IsEmptySummaryYear(thy))
				{
					double taxes = thy.GetValue("TotalTaxes");
					DataRow dr = dt.NewRow();
					dr["Tax Year"] = thy.TaxYear;
					// Zero and negative values are clamped to 0, so a TotalIncome of -500 shows as
					// 0. Positive values pass through unchanged.
					dr["Taxes"] = taxes > 0 ? taxes : 0;
					dr["Total income"] = thy.GetValue("TotalIncome") > 0 ? thy.GetValue("TotalIncome") : 0;
					dr["Taxable income"] = thy.GetValue("TaxableIncome") > 0 ? thy.GetValue("TaxableIncome") : 0 ;
					dr["Exemptions"] = thy.GetValue("ExemptionAmount") > 0 ? thy.GetValue("ExemptionAmount") : 0;
					// This column reads the TotalDeduction key, while GetTotalDeductionsDT reads
					// TotalItemizedStandardDeduction.
					dr["Deductions"] = thy.GetValue("TotalDeduction") > 0 ? thy.GetValue("TotalDeduction") : 0;
					dt.Rows.Add(dr);
				}
			}
			return dt;
		}


		/// <summary>
		/// Returns false as soon as any of the eight keys is positive. It returns true only when
		/// every key is zero or negative, so a year with only negative values counts as empty.
		/// </summary>
		private bool IsEmptySummaryYear(TaxHistoryYear thy)
		{
			if (thy.GetValue("AlternativeMinTax") > 0)
				return false;
			if (thy.GetValue("ExemptionAmount") > 0)
				return false;
			if (thy.GetValue("Tax") > 0)
				return false;
			if (thy.GetValue("TaxableIncome") > 0)
				return false;
			if (thy.GetValue("OtherTaxes") > 0)
				return false;
			if (thy.GetValue("TotalCredits") > 0)
				return false;
			if (thy.GetValue("TotalItemizedStandardDeduction") > 0)
				return false;
			if (thy.GetValue("TotalIncome") > 0)
				return false;
			return true;	
		}

		/// <summary>
		/// Works the same way as IsEmptySummaryYear, but over ten keys. The extra keys are Refund,
		/// AmountOwed and EffectiveTaxRate, while ExemptionAmount is not checked here.
		/// </summary>
		private bool IsEmptyDetailYear(TaxHistoryYear thy)
		{
			if (thy.GetValue("TotalIncome") > 0)
				return false;
			if (thy.GetValue("TotalItemizedStandardDeduction") > 0)
				return false;
			if (thy.GetValue("Tax") > 0)
				return false;
			if (thy.GetValue("AlternativeMinTax") > 0)
				return false;
			if (thy.GetValue("TotalCredits") > 0)
				return false;
			if (thy.GetValue("OtherTaxes") > 0)
				return false;
			if (thy.GetValue("TaxableIncome") > 0)
				return false;
			if (thy.GetValue("Refund") > 0)
				return false;
			if (thy.GetValue("AmountOwed") > 0)
				return false;
			if (thy.GetValue("EffectiveTaxRate") > 0)
				return false;

			return true;
		}
	}
}
