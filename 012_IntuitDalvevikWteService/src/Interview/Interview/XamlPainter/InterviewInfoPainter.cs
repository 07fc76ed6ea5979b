using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Intuit.Dalvevik.Wte.Service.Interview.Interview.XamlPainter
{
    /// <summary>
    /// Debug help for screen authors (ShowCells): a corner note on the painted screen that says
    /// whether it is an EasyStep or an interview screen and how wide it is painted.
    /// </summary>
    public static class InterviewInfoPainter
    {
        public static void AddDogEarInfo(Grid mainGrid, int width, bool isEasyStep)
        {
            Border dogEar = new Border
            {
                Background = new SolidColorBrush(Colors.LightYellow),
                BorderBrush = new SolidColorBrush(Colors.Gray),
                BorderThickness = new Thickness(1),
                HorizontalAlignment = HorizontalAlignment.Left,
                VerticalAlignment = VerticalAlignment.Top,
                Margin = new Thickness(width - 120 > 0 ? width - 120 : 0, 0, 0, 0),
                Padding = new Thickness(3),
                Child = new TextBlock { Text = (isEasyStep ? "EasyStep" : "Interview") + " " + width + " px", FontSize = 10 }
            };
            Panel.SetZIndex(dogEar, 1);
            mainGrid.Children.Add(dogEar);
        }
    }
}
