/*
 * Converts an interview Chart into collections and sizes that a chart view binds to. The
 * constructor runs in a fixed order: it takes the given chart or builds a sample one, records
 * whether data exists, resolves the color scheme, converts the series, and finally computes the
 * pixel size. Column charts get one flat list of colored points, while every other chart type gets
 * one ChartSeries per value. The setters raise change notifications for updates made after
 * construction.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using Intuit.Dalvevik.Map;
using Intuit.Dalvevik.Map.ViewModel;
using Intuit.Dalvevik.Wte.Service.Interview.Screens;

namespace Intuit.Dalvevik.Wte.Service.Interview.Interview.ViewModel
{
    public class ChartDataPoint
    {
        public ChartDataPoint(string label, int value)
        {
            this.Label = label;
            this.Value = value;
            // The custom format adds a literal dollar sign and thousands grouping with no
            // decimals, so 1234567 shows as "$1,234,567".
            this.ToolTipValue = String.Format("{0:$#,##0}", this.Value);
        }

        public ChartDataPoint(string label, int value, SolidColorBrush solidColorBrush)
            : this(label, value)
        {
            this.CustomColor = solidColorBrush;
        }

        public string Label { get; set; }

        public int Value { get; set; }

        public string ToolTipValue { get; set; }

        public Brush CustomColor { get; set; }
    }

    public class ChartSeries
    {
        public ChartSeries()
        {
            DataSource = new List<ChartDataPoint>();
            // Pairs the chart's Label, Value and ToolTip slots with the ChartDataPoint property
            // names.
            DataMapping = "Label = Label; Value = Value; ToolTip = ToolTipValue;"; 
        }

        public List<ChartDataPoint> DataSource { get; set; }

        public string DataMapping { get; set; }

        public string Fill { get; set; }
    }

    public class ChartViewModel : ViewModelBase
    {
        private const string NoDataCaption = "No Data";

        private Chart myChart;

        private ObservableCollection<ChartSeries> myChartSeriesData = new ObservableCollection<ChartSeries>();

        private ObservableCollection<ChartDataPoint> myColumnDataPoints = new ObservableCollection<ChartDataPoint>();

        private string[] myColorScheme;

        /// <summary>
        /// Height as a percentage of width; CalculateSize turns 0 into 100.
        /// </summary>
        private int myAspect;

        private double myChartWidth;
        private double myChartHeight;

        private bool myHasSeriesData;
        private bool myHasMinZero = true;
        private string myCaptionText = "";

        /// <summary>
        /// A null chart is replaced by sample data, so every later step in the constructor can read
        /// myChart.
        /// </summary>
        public ChartViewModel(Chart chart)
        {
            if (chart == null)
            {
                DefaultData(ChartType.Column);
            }
            else
            {
                myChart = chart;
            }

            myHasSeriesData = myChart.HasData;
            if (!myHasSeriesData)
            {
                myCaptionText = NoDataCaption;
            }

            this.myColorScheme = ChartColorSchemes.GetColorScheme(myChart.ColorScheme);

            InterviewDataToChartData(myChart.ChartType);

            CalculateSize();
        }

        private void DefaultData(ChartType chartType)
        {
            // Fixed seed 20 makes the sample values the same on every run; CalculateSize turns
            // Width 80 into 512 pixels.
            myChart = new Chart() { Width = 80, ColorScheme = "Rainbow", NumSeries = 3, ChartType = chartType };
            var rnd = new Random(20);

            for (int i = 0; i < myChart.NumSeries; i++)
            {             
                ChartIntvSeries iSeries = new ChartIntvSeries();
                iSeries.Description = "Test: " + i;
                iSeries.NumSeries = 3;

                for (int j = 0; j < iSeries.NumSeries; j++)
                {
                    SeriesData data = new SeriesData();
                    data.Value = rnd.Next(0, 100);
                    iSeries.SeriesDataList.Add(data);
                }

                myChart.IntvSeriesList.Add(iSeries);
            }
        }

        private void InterviewDataToChartData(ChartType chartType)
        {
            // NumSeries sets the loop count, so IntvSeriesList must hold at least that many
            // entries.
            for(int i=0; i<myChart.NumSeries; i++)
            {
                ChartIntvSeries iSeries = myChart.IntvSeriesList[i];
                foreach (SeriesData data in iSeries.SeriesDataList)
                {
                    if (chartType == ChartType.Column)            // Column charts data points with possible different colors
                    {
                        // Scheme entries are color strings picked by series index and cycled, so
                        // with 3 colors, series index 4 uses the second one.
                        Color color = (Color)ColorConverter.ConvertFromString(myColorScheme[i % this.myColorScheme.Length]);
                        ChartDataPoint chartDataPoint = new ChartDataPoint(iSeries.Description, data.Value, new SolidColorBrush(color));

                        if (data.Value < 0)
                        {
                            // Any negative value clears the flag, and nothing here sets it back to
                            // true.
                            this.myHasMinZero = false;
                        }

                        myColumnDataPoints.Add(chartDataPoint);
                    }
                    else         // Needs to be Pie or Line
                    {
                        // Each value becomes its own ChartSeries holding a single point.
                        ChartSeries series = new ChartSeries();
                        ChartDataPoint chartDataPoint = new ChartDataPoint(iSeries.Description, data.Value);
                        series.DataSource.Add(chartDataPoint);
                        this.ChartSeriesData.Add(series);
                    }
                }
            }
        }
        
        

        private void CalculateSize()
        {
            // 640 is what was measured out from Adobe Flex code

            this.myAspect = this.myChart.Aspect;
            if (this.myAspect == 0)
            {
                this.myAspect = 100;
            }

            // if no requested width, then 300
            this.myChartWidth = this.myChart.Width;
            if (this.myChartWidth > 0)
            {
                // Width is a percentage of 640 pixels, so a requested 80 gives 512.
                this.myChartWidth = 640 * this.myChartWidth / 100;
            }
            else
            {
                this.myChartWidth = 300;
            }

            // calc the height based on an aspect ratio
            this.myChartHeight = this.myChartWidth * this.myAspect / 100;
        }

        public string[] ColorScheme { get { return myColorScheme; } }

        public ObservableCollection<ChartSeries> ChartSeriesData
        {
            get { return myChartSeriesData; }

            set
            {
                myChartSeriesData = value;
                              
                OnPropertyChanged("ChartSeriesData");
            }
        }

        public ObservableCollection<ChartDataPoint> ColumnSeriesData
        {
            get { return myColumnDataPoints; }
        }

        public double ChartWidth
        {
            get { return myChartWidth; }
            set
            {
                myChartWidth = value;
                OnPropertyChanged("ChartWidth");
            }
        }

        public double ChartHeight
        {
            get { return myChartHeight; }

            set
            {
                myChartHeight = value;
                OnPropertyChanged("ChartHeight");
            }
        }

        public bool HasSeriesData 
        {
            get { return myHasSeriesData; }
            set
            {
                myHasSeriesData = value;
                OnPropertyChanged("HasSeriesData");
            }
        }

        public bool HasMinZero
        {
            get { return myHasMinZero; }
            set
            {
                myHasMinZero = value;
                OnPropertyChanged("HasMinZero");
            }
        }

        public string CaptionText
        {
            get { return myCaptionText; }

            set
            {
                myCaptionText = value;
                OnPropertyChanged("CaptionText");
            }
        }
     }
}
