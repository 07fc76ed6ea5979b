/*
 * Shows a read-only tax summary window for one TaxSummaryData object. The constructor runs the
 * designer setup first. It then fills a pie chart from a small DataTable whose rows and colors
 * depend on whether Refund is positive. Finally it fills a two-column grid with dollar amounts
 * through SetIncomeValue. Nothing is refreshed after construction; afterwards the form only reacts
 * to grid selection and the close button.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using Infragistics.Win.UltraWinChart;
using Infragistics.UltraChart.Shared.Styles;
using Intuit.Dalvevik.Wte.Service.Reporter;
using Infragistics.UltraChart.Resources.Appearance;

namespace Intuit.Dalvevik.Wte.Service.Forms
{
    public class TaxSummary : Form
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// Created and styled as a pie chart in InitializeComponent; the constructor later replaces
        /// its color model and binds it to the DataTable.
        /// </summary>
        private Infragistics.Win.UltraWinChart.UltraChart chartIncome;
        private System.Windows.Forms.TableLayoutPanel layoutPanel;
        private System.Windows.Forms.Panel SubmitPanel;
        private Infragistics.Win.Misc.UltraButton closeButton;
        private DataGridView gridIncome;
        /// <summary>
        /// SetIncomeValue finds this column by the string "gridIncomeItem", so its Name must stay
        /// in step with that lookup, as must gridIncomeValue's.
        /// </summary>
        private DataGridViewTextBoxColumn gridIncomeItem;
        private DataGridViewTextBoxColumn gridIncomeValue;

        /// <summary>
        /// InitializeComponent must run first because it creates chartIncome and gridIncome; using
        /// them earlier would throw a NullReferenceException.
        /// </summary>
        public TaxSummary(TaxSummaryData d)
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();

            //create table in order to feed data to chart
            DataTable dt = new DataTable();
            dt.Columns.Add("Tax Year", typeof(string));
            dt.Columns.Add("Income", typeof(Int32));

            // Amounts that are not above zero are stored as 0, so a negative value such as -250
            // gives an empty entry instead of a negative one.
            dt.Rows.Add(new object[] {"Taxable income",(d.TaxableIncome > 0)? d.TaxableIncome : 0});
            dt.Rows.Add(new object[] { "Exemptions", (d.Exemptions > 0)? d.Exemptions : 0 });
            dt.Rows.Add(new object[] { "Deductions", (d.Deductions > 0)? d.Deductions : 0 });
            dt.Rows.Add(new object[] { "Adjustments", (d.AdjustmentsToIncome > 0)? d.AdjustmentsToIncome : 0 });

            // The refund branch adds two rows, making six, and builds a six-color palette; the
            // other branch adds three rows, making seven, with seven colors. Adding a row means
            // extending the palette in the same branch.
            if (d.Refund > 0)
            {
                dt.Rows.Add(new object[] { "Total taxes", (d.TotalTax > 0) ? d.TotalTax : 0});
                dt.Rows.Add(new object[] { "Refund", (d.Refund > 0) ? d.Refund : 0 });

                //set Custom Colors
                Color[] palette = { 
                                      Color.PaleGreen ,
                                      Color.LightBlue,
                                      Color.DodgerBlue,
                                      Color.Aqua,
                                      Color.Red,
                                      Color.Green
                                  };

                // Replaces the CustomLinear green gradient set by the designer so the chart uses
                // the palette just built.
                this.chartIncome.ColorModel.ModelStyle = ColorModels.CustomSkin;
                this.chartIncome.ColorModel.CustomPalette = palette;
                
            }
            else
            {
                dt.Rows.Add(new object[] { "Tax payments", (d.TotalPayments > 0) ? d.TotalPayments : 0 });
                dt.Rows.Add(new object[] { "Penalties", (d.EstimatedTaxPenalty > 0) ? d.EstimatedTaxPenalty : 0 });
                dt.Rows.Add(new object[] { "Balance due", (d.BalanceDue > 0) ? d.BalanceDue : 0});

                //set Custom Colors
                Color[] palette = { 
                                      Color.PaleGreen ,
                                      Color.LightBlue,
                                      Color.DodgerBlue,
                                      Color.Green,
                                      Color.Salmon,
                                      Color.Pink,
                                      Color.Red
                                  };

                this.chartIncome.ColorModel.ModelStyle = ColorModels.CustomSkin;
                this.chartIncome.ColorModel.CustomPalette = palette;
            }

            this.chartIncome.DataSource = dt;
            
            // Grid rows appear in call order, and these thirteen are always added, even when an
            // amount is zero.
            SetIncomeValue("Total Income:", d.TotalIncome);
            SetIncomeValue("Adjustments:", d.AdjustmentsToIncome);
            SetIncomeValue("Adjusted gross income:", d.AdjustedGrossIncome);
            SetIncomeValue("Itemized/standard deduction:", d.Deductions);
            SetIncomeValue("Exemption amount:", d.Exemptions);
            SetIncomeValue("Taxable income:", d.TaxableIncome);
            SetIncomeValue("Tentative tax:", d.TentativeTax);
            SetIncomeValue("Additional taxes:", d.AdditionalTax);
            SetIncomeValue("Alternative minimum tax:", d.AlternativeMinimumTax);
            SetIncomeValue("Total credits:", d.TotalCredits);
            SetIncomeValue("Other taxes:", d.OtherTaxes);
            SetIncomeValue("Total tax:", d.TotalTax);
            SetIncomeValue("Total payments:", d.TotalPayments);

            if (d.EstimatedTaxPenalty > 0)
            {
                SetIncomeValue("Estimated tax penalty:", d.EstimatedTaxPenalty);
            }

            // The chart branches on Refund, but the grid branches on BalanceDue; when BalanceDue
            // is 0 the refund line appears even if Refund is also 0.
            if (d.BalanceDue > 0)
            {
                SetIncomeValue("Balance due:", d.BalanceDue);
            }
            else
            {
                SetIncomeValue("Refund:", d.Refund);
            }

            if (d.Name != null)
            {
                // The trimmed copy only rejects blank names: "   " keeps the default title "Tax
                // Summary", while " X " is shown with its spaces.
                String name = d.Name.Trim();

                if (name.Length > 0)
                {
                    this.Text = "Tax Summary for " + d.Name;
                }
            }
        }

        /// <summary>
        /// Adds an empty row first, then fills its two cells by column name using the index
        /// Rows.Add returned.
        /// </summary>
        private void SetIncomeValue(String item, double value)
        {
            int rowIndex = gridIncome.Rows.Add();
            gridIncome.Rows[rowIndex].Cells["gridIncomeItem"].Value = item;
            // Alignment 0 adds no padding; the single-section pattern turns 1234.5 into
            // "$1,234.50", 0 into "$0.00" and -5 into "-$5.00", using the current culture's
            // separators.
            String fValue = String.Format("{0,0:$#,##0.00}", value);
            gridIncome.Rows[rowIndex].Cells["gridIncomeValue"].Value = fValue;
        }

        /// <summary>
        /// The grid is for display only, so a selection made by clicking is cleared here, starting
        /// with the first selected cell.
        /// </summary>
        private void gridIncome_SelectionChanged(object sender, EventArgs e)
        {
            if (gridIncome.SelectedCells.Count > 0)
                gridIncome.SelectedCells[0].Selected = false;
        }

        private void closeButton_Click(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Only the designer's component container is released here. The base call runs either
            // way, so the Form's own resources are freed.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            Infragistics.UltraChart.Resources.Appearance.PaintElement paintElement1 = new Infragistics.UltraChart.Resources.Appearance.PaintElement();
            Infragistics.UltraChart.Resources.Appearance.ColumnLineChartAppearance columnLineChartAppearance1 = new Infragistics.UltraChart.Resources.Appearance.ColumnLineChartAppearance();
            Infragistics.UltraChart.Resources.Appearance.DoughnutChartAppearance doughnutChartAppearance1 = new Infragistics.UltraChart.Resources.Appearance.DoughnutChartAppearance();
            Infragistics.UltraChart.Resources.Appearance.GradientEffect gradientEffect1 = new Infragistics.UltraChart.Resources.Appearance.GradientEffect();
            Infragistics.UltraChart.Resources.Appearance.GanttChartAppearance ganttChartAppearance1 = new Infragistics.UltraChart.Resources.Appearance.GanttChartAppearance();
            Infragistics.UltraChart.Resources.Appearance.PaintElement paintElement2 = new Infragistics.UltraChart.Resources.Appearance.PaintElement();
            Infragistics.UltraChart.Resources.Appearance.PaintElement paintElement3 = new Infragistics.UltraChart.Resources.Appearance.PaintElement();
            Infragistics.UltraChart.Resources.Appearance.PieChartAppearance pieChartAppearance1 = new Infragistics.UltraChart.Resources.Appearance.PieChartAppearance();
            Infragistics.UltraChart.Resources.Appearance.RadarChartAppearance radarChartAppearance1 = new Infragistics.UltraChart.Resources.Appearance.RadarChartAppearance();
            Infragistics.UltraChart.Resources.Appearance.SplineAreaChart3DAppearance splineAreaChart3DAppearance1 = new Infragistics.UltraChart.Resources.Appearance.SplineAreaChart3DAppearance();
            Infragistics.UltraChart.Resources.Appearance.SplineChart3DAppearance splineChart3DAppearance1 = new Infragistics.UltraChart.Resources.Appearance.SplineChart3DAppearance();
            Infragistics.UltraChart.Resources.Appearance.View3DAppearance view3DAppearance1 = new Infragistics.UltraChart.Resources.Appearance.View3DAppearance();
            Infragistics.UltraChart.Resources.Appearance.TreeMapChartAppearance treeMapChartAppearance1 = new Infragistics.UltraChart.Resources.Appearance.TreeMapChartAppearance();
            DataGridViewCellStyle headerCellStyle = new DataGridViewCellStyle();
            DataGridViewCellStyle nameCellStyle = new DataGridViewCellStyle();
            DataGridViewCellStyle valueCellStyle = new DataGridViewCellStyle();
            this.chartIncome = new Infragistics.Win.UltraWinChart.UltraChart();
            this.layoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this.gridIncome = new System.Windows.Forms.DataGridView();
            this.gridIncomeItem = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.gridIncomeValue = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.SubmitPanel = new System.Windows.Forms.Panel();
            this.closeButton = new Infragistics.Win.Misc.UltraButton();
            ((System.ComponentModel.ISupportInitialize)(this.chartIncome)).BeginInit();
            this.layoutPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gridIncome)).BeginInit();
            this.SubmitPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // chartIncome
            // 
            this.chartIncome.Axis.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(248)))), ((int)(((byte)(220)))));
            paintElement1.ElementType = Infragistics.UltraChart.Shared.Styles.PaintElementType.None;
            paintElement1.Fill = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(248)))), ((int)(((byte)(220)))));
            this.chartIncome.Axis.PE = paintElement1;
            this.chartIncome.Axis.X.Labels.Font = new System.Drawing.Font("Arial", 6.75F);
            this.chartIncome.Axis.X.Labels.FontColor = System.Drawing.Color.DimGray;
            this.chartIncome.Axis.X.Labels.HorizontalAlign = System.Drawing.StringAlignment.Near;
            this.chartIncome.Axis.X.Labels.ItemFormatString = "<ITEM_LABEL>";
            this.chartIncome.Axis.X.Labels.Layout.Behavior = Infragistics.UltraChart.Shared.Styles.AxisLabelLayoutBehaviors.Auto;
            this.chartIncome.Axis.X.Labels.Orientation = TextOrientation.VerticalLeftFacing;
            this.chartIncome.Axis.X.Labels.SeriesLabels.Font = new System.Drawing.Font("Arial", 6.75F);
            this.chartIncome.Axis.X.Labels.SeriesLabels.FontColor = System.Drawing.Color.DimGray;
            this.chartIncome.Axis.X.Labels.SeriesLabels.FormatString = "";
            this.chartIncome.Axis.X.Labels.SeriesLabels.HorizontalAlign = System.Drawing.StringAlignment.Near;
            this.chartIncome.Axis.X.Labels.SeriesLabels.Layout.Behavior = Infragistics.UltraChart.Shared.Styles.AxisLabelLayoutBehaviors.Auto;
            this.chartIncome.Axis.X.Labels.SeriesLabels.Orientation = TextOrientation.VerticalLeftFacing;
            this.chartIncome.Axis.X.Labels.SeriesLabels.VerticalAlign = System.Drawing.StringAlignment.Center;
            this.chartIncome.Axis.X.Labels.VerticalAlign = System.Drawing.StringAlignment.Center;
            this.chartIncome.Axis.X.Labels.Visible = false;
            this.chartIncome.Axis.X.LineThickness = 1;
            this.chartIncome.Axis.X.MajorGridLines.AlphaLevel = ((byte)(255));
            this.chartIncome.Axis.X.MajorGridLines.Color = System.Drawing.Color.Gainsboro;
            this.chartIncome.Axis.X.MajorGridLines.DrawStyle = Infragistics.UltraChart.Shared.Styles.LineDrawStyle.Solid;
            this.chartIncome.Axis.X.MajorGridLines.Visible = true;
            this.chartIncome.Axis.X.MinorGridLines.AlphaLevel = ((byte)(255));
            this.chartIncome.Axis.X.MinorGridLines.Color = System.Drawing.Color.LightGray;
            this.chartIncome.Axis.X.MinorGridLines.DrawStyle = Infragistics.UltraChart.Shared.Styles.LineDrawStyle.Solid;
            this.chartIncome.Axis.X.MinorGridLines.Visible = false;
            this.chartIncome.Axis.X.TickmarkStyle = Infragistics.UltraChart.Shared.Styles.AxisTickStyle.Smart;
            this.chartIncome.Axis.X.Visible = false;
            this.chartIncome.Axis.X2.Labels.Font = new System.Drawing.Font("Arial", 6.75F);
            this.chartIncome.Axis.X2.Labels.FontColor = System.Drawing.Color.Gray;
            this.chartIncome.Axis.X2.Labels.HorizontalAlign = System.Drawing.StringAlignment.Far;
            this.chartIncome.Axis.X2.Labels.ItemFormatString = "";
            this.chartIncome.Axis.X2.Labels.Layout.Behavior = Infragistics.UltraChart.Shared.Styles.AxisLabelLayoutBehaviors.Auto;
            this.chartIncome.Axis.X2.Labels.Orientation = TextOrientation.VerticalLeftFacing;
            this.chartIncome.Axis.X2.Labels.SeriesLabels.Font = new System.Drawing.Font("Arial", 6.75F);
            this.chartIncome.Axis.X2.Labels.SeriesLabels.FontColor = System.Drawing.Color.Gray;
            this.chartIncome.Axis.X2.Labels.SeriesLabels.FormatString = "";
            this.chartIncome.Axis.X2.Labels.SeriesLabels.HorizontalAlign = System.Drawing.StringAlignment.Far;
            this.chartIncome.Axis.X2.Labels.SeriesLabels.Layout.Behavior = Infragistics.UltraChart.Shared.Styles.AxisLabelLayoutBehaviors.Auto;
            this.chartIncome.Axis.X2.Labels.SeriesLabels.Orientation = TextOrientation.VerticalLeftFacing;
            this.chartIncome.Axis.X2.Labels.SeriesLabels.VerticalAlign = System.Drawing.StringAlignment.Center;
            this.chartIncome.Axis.X2.Labels.VerticalAlign = System.Drawing.StringAlignment.Center;
            this.chartIncome.Axis.X2.Labels.Visible = false;
            this.chartIncome.Axis.X2.LineThickness = 1;
            this.chartIncome.Axis.X2.MajorGridLines.AlphaLevel = ((byte)(255));
            this.chartIncome.Axis.X2.MajorGridLines.Color = System.Drawing.Color.Gainsboro;
            this.chartIncome.Axis.X2.MajorGridLines.DrawStyle = Infragistics.UltraChart.Shared.Styles.LineDrawStyle.Solid;
            this.chartIncome.Axis.X2.MajorGridLines.Visible = true;
            this.chartIncome.Axis.X2.MinorGridLines.AlphaLevel = ((byte)(255));
            this.chartIncome.Axis.X2.MinorGridLines.Color = System.Drawing.Color.LightGray;
            this.chartIncome.Axis.X2.MinorGridLines.DrawStyle = Infragistics.UltraChart.Shared.Styles.LineDrawStyle.Solid;
            this.chartIncome.Axis.X2.MinorGridLines.Visible = false;
            this.chartIncome.Axis.X2.TickmarkStyle = Infragistics.UltraChart.Shared.Styles.AxisTickStyle.Smart;
            this.chartIncome.Axis.X2.Visible = false;
            this.chartIncome.Axis.Y.Labels.Font = new System.Drawing.Font("Arial", 6.75F);
            this.chartIncome.Axis.Y.Labels.FontColor = System.Drawing.Color.DimGray;
            this.chartIncome.Axis.Y.Labels.HorizontalAlign = System.Drawing.StringAlignment.Far;
            this.chartIncome.Axis.Y.Labels.ItemFormatString = "<DATA_VALUE:00.##>";
            this.chartIncome.Axis.Y.Labels.Layout.Behavior = Infragistics.UltraChart.Shared.Styles.AxisLabelLayoutBehaviors.Auto;
            this.chartIncome.Axis.Y.Labels.Orientation = TextOrientation.VerticalLeftFacing;
            this.chartIncome.Axis.Y.Labels.SeriesLabels.Font = new System.Drawing.Font("Arial", 6.75F);
            this.chartIncome.Axis.Y.Labels.SeriesLabels.FontColor = System.Drawing.Color.DimGray;
            this.chartIncome.Axis.Y.Labels.SeriesLabels.FormatString = "";
            this.chartIncome.Axis.Y.Labels.SeriesLabels.HorizontalAlign = System.Drawing.StringAlignment.Far;
            this.chartIncome.Axis.Y.Labels.SeriesLabels.Layout.Behavior = Infragistics.UltraChart.Shared.Styles.AxisLabelLayoutBehaviors.Auto;
            this.chartIncome.Axis.Y.Labels.SeriesLabels.Orientation = TextOrientation.VerticalLeftFacing;
            this.chartIncome.Axis.Y.Labels.SeriesLabels.VerticalAlign = System.Drawing.StringAlignment.Center;
            this.chartIncome.Axis.Y.Labels.VerticalAlign = System.Drawing.StringAlignment.Center;
            this.chartIncome.Axis.Y.Labels.Visible = false;
            this.chartIncome.Axis.Y.LineThickness = 1;
            this.chartIncome.Axis.Y.MajorGridLines.AlphaLevel = ((byte)(255));
            this.chartIncome.Axis.Y.MajorGridLines.Color = System.Drawing.Color.Gainsboro;
            this.chartIncome.Axis.Y.MajorGridLines.DrawStyle = Infragistics.UltraChart.Shared.Styles.LineDrawStyle.Solid;
            this.chartIncome.Axis.Y.MajorGridLines.Visible = true;
            this.chartIncome.Axis.Y.MinorGridLines.AlphaLevel = ((byte)(255));
            this.chartIncome.Axis.Y.MinorGridLines.Color = System.Drawing.Color.LightGray;
            this.chartIncome.Axis.Y.MinorGridLines.DrawStyle = Infragistics.UltraChart.Shared.Styles.LineDrawStyle.Solid;
            this.chartIncome.Axis.Y.MinorGridLines.Visible = false;
            this.chartIncome.Axis.Y.TickmarkInterval = 10;
            this.chartIncome.Axis.Y.TickmarkStyle = Infragistics.UltraChart.Shared.Styles.AxisTickStyle.Smart;
            this.chartIncome.Axis.Y.Visible = false;
            this.chartIncome.Axis.Y2.Labels.Font = new System.Drawing.Font("Arial", 6.75F);
            this.chartIncome.Axis.Y2.Labels.FontColor = System.Drawing.Color.Gray;
            this.chartIncome.Axis.Y2.Labels.HorizontalAlign = System.Drawing.StringAlignment.Near;
            this.chartIncome.Axis.Y2.Labels.ItemFormatString = "";
            this.chartIncome.Axis.Y2.Labels.Layout.Behavior = Infragistics.UltraChart.Shared.Styles.AxisLabelLayoutBehaviors.Auto;
            this.chartIncome.Axis.Y2.Labels.Orientation = TextOrientation.VerticalLeftFacing;
            this.chartIncome.Axis.Y2.Labels.SeriesLabels.Font = new System.Drawing.Font("Arial", 6.75F);
            this.chartIncome.Axis.Y2.Labels.SeriesLabels.FontColor = System.Drawing.Color.Gray;
            this.chartIncome.Axis.Y2.Labels.SeriesLabels.FormatString = "";
            this.chartIncome.Axis.Y2.Labels.SeriesLabels.HorizontalAlign = System.Drawing.StringAlignment.Near;
            this.chartIncome.Axis.Y2.Labels.SeriesLabels.Layout.Behavior = Infragistics.UltraChart.Shared.Styles.AxisLabelLayoutBehaviors.Auto;
            this.chartIncome.Axis.Y2.Labels.SeriesLabels.Orientation = TextOrientation.VerticalLeftFacing;
            this.chartIncome.Axis.Y2.Labels.SeriesLabels.VerticalAlign = System.Drawing.StringAlignment.Center;
            this.chartIncome.Axis.Y2.Labels.VerticalAlign = System.Drawing.StringAlignment.Center;
            this.chartIncome.Axis.Y2.Labels.Visible = false;
            this.chartIncome.Axis.Y2.LineThickness = 1;
            this.chartIncome.Axis.Y2.MajorGridLines.AlphaLevel = ((byte)(255));
            this.chartIncome.Axis.Y2.MajorGridLines.Color = System.Drawing.Color.Gainsboro;
            this.chartIncome.Axis.Y2.MajorGridLines.DrawStyle = Infragistics.UltraChart.Shared.Styles.LineDrawStyle.Solid;
            this.chartIncome.Axis.Y2.MajorGridLines.Visible = true;
            this.chartIncome.Axis.Y2.MinorGridLines.AlphaLevel = ((byte)(255));
            this.chartIncome.Axis.Y2.MinorGridLines.Color = System.Drawing.Color.LightGray;
            this.chartIncome.Axis.Y2.MinorGridLines.DrawStyle = Infragistics.UltraChart.Shared.Styles.LineDrawStyle.Solid;
            this.chartIncome.Axis.Y2.MinorGridLines.Visible = false;
            this.chartIncome.Axis.Y2.TickmarkInterval = 10;
            this.chartIncome.Axis.Y2.TickmarkStyle = Infragistics.UltraChart.Shared.Styles.AxisTickStyle.Smart;
            this.chartIncome.Axis.Y2.Visible = false;
            this.chartIncome.Axis.Z.Labels.Font = new System.Drawing.Font("Arial", 6.75F);
            this.chartIncome.Axis.Z.Labels.FontColor = System.Drawing.Color.DimGray;
            this.chartIncome.Axis.Z.Labels.HorizontalAlign = System.Drawing.StringAlignment.Far;
            this.chartIncome.Axis.Z.Labels.ItemFormatString = "";
            this.chartIncome.Axis.Z.Labels.Layout.Behavior = Infragistics.UltraChart.Shared.Styles.AxisLabelLayoutBehaviors.Auto;
            this.chartIncome.Axis.Z.Labels.Orientation = TextOrientation.VerticalLeftFacing;
            this.chartIncome.Axis.Z.Labels.SeriesLabels.Font = new System.Drawing.Font("Arial", 6.75F);
            this.chartIncome.Axis.Z.Labels.SeriesLabels.FontColor = System.Drawing.Color.DimGray;
            this.chartIncome.Axis.Z.Labels.SeriesLabels.HorizontalAlign = System.Drawing.StringAlignment.Far;
            this.chartIncome.Axis.Z.Labels.SeriesLabels.Layout.Behavior = Infragistics.UltraChart.Shared.Styles.AxisLabelLayoutBehaviors.Auto;
            this.chartIncome.Axis.Z.Labels.SeriesLabels.Orientation = TextOrientation.VerticalLeftFacing;
            this.chartIncome.Axis.Z.Labels.SeriesLabels.VerticalAlign = System.Drawing.StringAlignment.Center;
            this.chartIncome.Axis.Z.Labels.VerticalAlign = System.Drawing.StringAlignment.Center;
            this.chartIncome.Axis.Z.Labels.Visible = false;
            this.chartIncome.Axis.Z.LineThickness = 1;
            this.chartIncome.Axis.Z.MajorGridLines.AlphaLevel = ((byte)(255));
            this.chartIncome.Axis.Z.MajorGridLines.Color = System.Drawing.Color.Gainsboro;
            this.chartIncome.Axis.Z.MajorGridLines.DrawStyle = Infragistics.UltraChart.Shared.Styles.LineDrawStyle.Solid;
            this.chartIncome.Axis.Z.MajorGridLines.Visible = true;
            this.chartIncome.Axis.Z.MinorGridLines.AlphaLevel = ((byte)(255));
            this.chartIncome.Axis.Z.MinorGridLines.Color = System.Drawing.Color.LightGray;
            this.chartIncome.Axis.Z.MinorGridLines.DrawStyle = Infragistics.UltraChart.Shared.Styles.LineDrawStyle.Solid;
            this.chartIncome.Axis.Z.MinorGridLines.Visible = false;
            this.chartIncome.Axis.Z.TickmarkStyle = Infragistics.UltraChart.Shared.Styles.AxisTickStyle.Smart;
            this.chartIncome.Axis.Z.Visible = false;
            this.chartIncome.Axis.Z2.Labels.Font = new System.Drawing.Font("Arial", 6.75F);
            this.chartIncome.Axis.Z2.Labels.FontColor = System.Drawing.Color.Gray;
            this.chartIncome.Axis.Z2.Labels.HorizontalAlign = System.Drawing.StringAlignment.Near;
            this.chartIncome.Axis.Z2.Labels.ItemFormatString = "";
            this.chartIncome.Axis.Z2.Labels.Layout.Behavior = Infragistics.UltraChart.Shared.Styles.AxisLabelLayoutBehaviors.Auto;
            this.chartIncome.Axis.Z2.Labels.Orientation = TextOrientation.VerticalLeftFacing;
            this.chartIncome.Axis.Z2.Labels.SeriesLabels.Font = new System.Drawing.Font("Arial", 6.75F);
            this.chartIncome.Axis.Z2.Labels.SeriesLabels.FontColor = System.Drawing.Color.Gray;
            this.chartIncome.Axis.Z2.Labels.SeriesLabels.HorizontalAlign = System.Drawing.StringAlignment.Near;
            this.chartIncome.Axis.Z2.Labels.SeriesLabels.Layout.Behavior = Infragistics.UltraChart.Shared.Styles.AxisLabelLayoutBehaviors.Auto;
            this.chartIncome.Axis.Z2.Labels.SeriesLabels.Orientation = TextOrientation.VerticalLeftFacing;
            this.chartIncome.Axis.Z2.Labels.SeriesLabels.VerticalAlign = System.Drawing.StringAlignment.Center;
            this.chartIncome.Axis.Z2.Labels.VerticalAlign = System.Drawing.StringAlignment.Center;
            this.chartIncome.Axis.Z2.Labels.Visible = false;
            this.chartIncome.Axis.Z2.LineThickness = 1;
            this.chartIncome.Axis.Z2.MajorGridLines.AlphaLevel = ((byte)(255));
            this.chartIncome.Axis.Z2.MajorGridLines.Color = System.Drawing.Color.Gainsboro;
            this.chartIncome.Axis.Z2.MajorGridLines.DrawStyle = Infragistics.UltraChart.Shared.Styles.LineDrawStyle.Solid;
            this.chartIncome.Axis.Z2.MajorGridLines.Visible = true;
            this.chartIncome.Axis.Z2.MinorGridLines.AlphaLevel = ((byte)(255));
            this.chartIncome.Axis.Z2.MinorGridLines.Color = System.Drawing.Color.LightGray;
            this.chartIncome.Axis.Z2.MinorGridLines.DrawStyle = Infragistics.UltraChart.Shared.Styles.LineDrawStyle.Solid;
            this.chartIncome.Axis.Z2.MinorGridLines.Visible = false;
            this.chartIncome.Axis.Z2.TickmarkStyle = Infragistics.UltraChart.Shared.Styles.AxisTickStyle.Smart;
            this.chartIncome.Axis.Z2.Visible = false;
            this.chartIncome.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.chartIncome.Border.Thickness = 0;
            this.chartIncome.ChartType = Infragistics.UltraChart.Shared.Styles.ChartType.PieChart;
            this.chartIncome.ColorModel.AlphaLevel = ((byte)(255));
            this.chartIncome.ColorModel.ColorBegin = System.Drawing.Color.LightGreen;
            this.chartIncome.ColorModel.ColorEnd = System.Drawing.Color.ForestGreen;
            this.chartIncome.ColorModel.ModelStyle = Infragistics.UltraChart.Shared.Styles.ColorModels.CustomLinear;
            columnLineChartAppearance1.Column.SeriesSpacing = 0;
            this.chartIncome.ColumnLineChart = columnLineChartAppearance1;
            this.chartIncome.Dock = System.Windows.Forms.DockStyle.Fill;
            this.chartIncome.DoughnutChart3D = doughnutChartAppearance1;
            this.chartIncome.Effects.Effects.Add(gradientEffect1);
            paintElement2.Fill = System.Drawing.Color.Yellow;
            ganttChartAppearance1.CompletePercentagesPE = paintElement2;
            paintElement3.Fill = System.Drawing.Color.White;
            ganttChartAppearance1.EmptyPercentagesPE = paintElement3;
            ganttChartAppearance1.LinkLineStyle.EndStyle = Infragistics.UltraChart.Shared.Styles.LineCapStyle.ArrowAnchor;
            ganttChartAppearance1.OwnersLabelStyle.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.8F);
            this.chartIncome.GanttChart = ganttChartAppearance1;
            this.chartIncome.Legend.BorderColor = System.Drawing.Color.Black;
            this.chartIncome.Legend.Location = Infragistics.UltraChart.Shared.Styles.LegendLocation.Right;
            this.chartIncome.Legend.Margins.Left = 0;
            this.chartIncome.Legend.Margins.Right = 0;
            this.chartIncome.Legend.SpanPercentage = 20;
            this.chartIncome.Legend.Visible = true;
            this.chartIncome.Location = new System.Drawing.Point(372, 0);
            this.chartIncome.Margin = new System.Windows.Forms.Padding(0);
            this.chartIncome.Name = "chartIncome";
            pieChartAppearance1.Labels.FormatString = "";
            pieChartAppearance1.Labels.LeaderLinesVisible = false;
            pieChartAppearance1.Labels.Visible = false;
            pieChartAppearance1.OthersCategoryPercent = 0;
            this.chartIncome.PieChart = pieChartAppearance1;
            this.chartIncome.PieChart3D = pieChartAppearance1;
            radarChartAppearance1.SplineTension = 0F;
            this.chartIncome.RadarChart = radarChartAppearance1;
            this.chartIncome.Size = new System.Drawing.Size(418, 446);
            this.chartIncome.SplineAreaChart3D = splineAreaChart3DAppearance1;
            this.chartIncome.SplineChart3D = splineChart3DAppearance1;
            this.chartIncome.TabIndex = 0;
            this.chartIncome.TitleBottom.Visible = false;
            this.chartIncome.TitleTop.Font = new System.Drawing.Font("Microsoft Sans Serif", 15.75F, System.Drawing.FontStyle.Bold);
            this.chartIncome.TitleTop.Margins.Bottom = 0;
            this.chartIncome.TitleTop.Margins.Top = 0;
            this.chartIncome.TitleTop.Visible = false;
            this.chartIncome.Tooltips.Font = new System.Drawing.Font("Arial", 12F);
            this.chartIncome.Tooltips.FormatString = "<ITEM_LABEL> : <DATA_VALUE:$#,###.00>";
            this.chartIncome.Tooltips.HighlightFillColor = System.Drawing.Color.DimGray;
            this.chartIncome.Tooltips.HighlightOutlineColor = System.Drawing.Color.DarkGray;
            this.chartIncome.Tooltips.Overflow = Infragistics.UltraChart.Shared.Styles.TooltipOverflow.ChartArea;
            view3DAppearance1.Scale = 100F;
            view3DAppearance1.XRotation = 48F;
            this.chartIncome.Transform3D = view3DAppearance1;
            treeMapChartAppearance1.IndexOrder = null;
            treeMapChartAppearance1.LabelStyle.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.8F);
            treeMapChartAppearance1.LabelStyle.VerticalAlign = System.Drawing.StringAlignment.Near;
            this.chartIncome.TreeMapChart = treeMapChartAppearance1;
            // 
            // layoutPanel
            // 
            this.layoutPanel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.layoutPanel.BackColor = System.Drawing.Color.White;
            this.layoutPanel.ColumnCount = 2;
            this.layoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.layoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.layoutPanel.Controls.Add(this.chartIncome, 1, 1);
            this.layoutPanel.Controls.Add(this.gridIncome, 0, 1);
            this.layoutPanel.Location = new System.Drawing.Point(0, -50);
            this.layoutPanel.Margin = new System.Windows.Forms.Padding(0);
            this.layoutPanel.Name = "layoutPanel";
            this.layoutPanel.RowCount = 2;
            this.layoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.layoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.layoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.layoutPanel.Size = new System.Drawing.Size(790, 446);
            this.layoutPanel.TabIndex = 1;
            // 
            // gridIncome
            // 
            this.gridIncome.AllowUserToAddRows = false;
            this.gridIncome.AllowUserToDeleteRows = false;
            this.gridIncome.AllowUserToResizeRows = false;
            this.gridIncome.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.gridIncome.AutoSizeRowsMode = System.Windows.Forms.DataGridViewAutoSizeRowsMode.AllCells;
            this.gridIncome.BackgroundColor = System.Drawing.Color.White;
            this.gridIncome.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.gridIncome.CellBorderStyle = System.Windows.Forms.DataGridViewCellBorderStyle.None;
            this.gridIncome.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.gridIncome.ColumnHeadersVisible = false;
            this.gridIncome.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.gridIncomeItem,
            this.gridIncomeValue});
            this.gridIncome.Location = new System.Drawing.Point(10, 60);
            this.gridIncome.Margin = new System.Windows.Forms.Padding(10, 60, 30, 3);
            this.gridIncome.MultiSelect = false;
            this.gridIncome.Name = "gridIncome";
            this.gridIncome.ReadOnly = true;
            headerCellStyle.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            headerCellStyle.BackColor = System.Drawing.SystemColors.Control;
            headerCellStyle.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            headerCellStyle.ForeColor = System.Drawing.SystemColors.ControlText;
            headerCellStyle.Padding = new System.Windows.Forms.Padding(0, 1, 0, 1);
            headerCellStyle.SelectionBackColor = System.Drawing.SystemColors.ControlLight;
            headerCellStyle.SelectionForeColor = System.Drawing.SystemColors.ControlText;
            headerCellStyle.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.gridIncome.RowHeadersDefaultCellStyle = headerCellStyle;
            this.gridIncome.RowHeadersVisible = false;
            this.gridIncome.RowHeadersWidthSizeMode = System.Windows.Forms.DataGridViewRowHeadersWidthSizeMode.DisableResizing;
            this.gridIncome.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.gridIncome.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.gridIncome.Size = new System.Drawing.Size(332, 333);
            this.gridIncome.TabIndex = 23;
            this.gridIncome.TabStop = false;
            this.gridIncome.SelectionChanged += new System.EventHandler(this.gridIncome_SelectionChanged);
            // 
            // gridIncomeItem
            // 
            nameCellStyle.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            nameCellStyle.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(64)))), ((int)(((byte)(64)))), ((int)(((byte)(64)))));
            this.gridIncomeItem.DefaultCellStyle = nameCellStyle;
            this.gridIncomeItem.HeaderText = "Item";
            this.gridIncomeItem.Name = "gridIncomeItem";
            this.gridIncomeItem.ReadOnly = true;
            this.gridIncomeItem.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.gridIncomeItem.Width = 200;
            // 
            // gridIncomeValue
            // 
            this.gridIncomeValue.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            valueCellStyle.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            valueCellStyle.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            valueCellStyle.ForeColor = System.Drawing.Color.Gray;
            this.gridIncomeValue.DefaultCellStyle = valueCellStyle;
            this.gridIncomeValue.HeaderText = "Value";
            this.gridIncomeValue.Name = "gridIncomeValue";
            this.gridIncomeValue.ReadOnly = true;
            this.gridIncomeValue.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            // 
            // SubmitPanel
            // 
            this.SubmitPanel.BackColor = System.Drawing.SystemColors.Control;
            this.SubmitPanel.Controls.Add(this.closeButton);
            this.SubmitPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.SubmitPanel.Location = new System.Drawing.Point(0, 405);
            this.SubmitPanel.Margin = new System.Windows.Forms.Padding(0);
            this.SubmitPanel.Name = "SubmitPanel";
            this.SubmitPanel.Size = new System.Drawing.Size(792, 46);
            this.SubmitPanel.TabIndex = 2;
            // 
            // closeButton
            // 
            this.closeButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.closeButton.Location = new System.Drawing.Point(710, 12);
            this.closeButton.Name = "closeButton";
            this.closeButton.ShowFocusRect = false;
            this.closeButton.ShowOutline = false;
            this.closeButton.Size = new System.Drawing.Size(75, 23);
            this.closeButton.TabIndex = 0;
            this.closeButton.Text = "Close";
            this.closeButton.UseAppStyling = false;
            this.closeButton.UseFlatMode = Infragistics.Win.DefaultableBoolean.False;
            this.closeButton.Click += new System.EventHandler(this.closeButton_Click);
            // 
            // TaxSummary
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(792, 451);
            this.Controls.Add(this.layoutPanel);
            this.Controls.Add(this.SubmitPanel);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(800, 485);
            this.Name = "TaxSummary";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Tax Summary";
            ((System.ComponentModel.ISupportInitialize)(this.chartIncome)).EndInit();
            this.layoutPanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.gridIncome)).EndInit();
            this.SubmitPanel.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion
    }
}
