using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Xml;
using System.Xml.Linq;
using Intuit.Dalvevik.Map;
using Intuit.Dalvevik.Map.Logging;

namespace Intuit.Dalvevik.Wte.Service.Interview.Interview.XamlPainter
{
    /// <summary>
    /// The display styles screens name, by name or by number: read on first use from the
    /// "displaystyle" elements (name and an inline style, see StyleProcessor) of the graphics
    /// styles file. A style not there is null, and the painter keeps its default.
    /// </summary>
    public class InterviewDisplayStyles
    {
        private const string kDisplayStylesFile = @"\local\common\GraphicStyles.xml";
        private static InterviewDisplayStyles instance;
        private readonly Dictionary<string, Style> myStyles = new Dictionary<string, Style>(StringComparer.OrdinalIgnoreCase);

        public static InterviewDisplayStyles Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new InterviewDisplayStyles(PathFinder.GetCompleteExecutingAssemblyDirectory() + kDisplayStylesFile);
                }

                return instance;
            }
        }

        public InterviewDisplayStyles(string path)
        {
            if (!File.Exists(path))
            {
                return;
            }

            try
            {
                foreach (XElement element in XDocument.Load(path).Descendants("displaystyle"))
                {
                    XAttribute name = element.Attribute("name");
                    XAttribute style = element.Attribute("style");
                    if (name != null && style != null)
                    {
                        myStyles[name.Value] = StyleProcessor.ProcessStyle(style.Value);
                    }
                }
            }
            catch (XmlException ex)
            {
                Logger.Instance().Log(LogLevel.Warn, "Xml exception reading file: " + path + " Details: " + ex.Message);
            }
        }

        public Style GetStyle(string name)
        {
            Style style;
            return name != null && myStyles.TryGetValue(name, out style) ? style : null;
        }

        public Style GetStyle(int number)
        {
            return GetStyle(number.ToString(System.Globalization.CultureInfo.InvariantCulture));
        }
    }
}
