/*
 * Loads named colors, separator styles, gradients and background styles from an XML file next to
 * the executing assembly, and serves them by name through a lazily built shared instance.
 * LoadStyles reads the document in a fixed order: colors first, then separators, then gradients,
 * then backgrounds. Later sections can therefore resolve color names and gradient "spec"
 * references against dictionaries that are already filled. The Convert* helpers turn attribute
 * strings into WPF values. Parse failures are logged and fall back to a default value instead of
 * throwing. Each dictionary compares keys ignoring case.
 */
using Intuit.Dalvevik.Map;
using Intuit.Dalvevik.Map.Logging;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Xml.Linq;

namespace Intuit.Dalvevik.Wte.Service.Interview.Interview.XamlPainter
{
    public class InterviewGraphicsStyles
    {
        /// <summary>
        /// Shared instance returned by Instance. Both RefreshGraphicsStyles and the path
        /// constructor replace it.
        /// </summary>
        private static InterviewGraphicsStyles instance;
        /// <summary>
        /// Guards Init so that a single object loads its file at most once.
        /// </summary>
        private bool myIsInit;
        /// <summary>
        /// Appended directly to the assembly directory string, which is why it starts with a
        /// backslash.
        /// </summary>
        private const string kGraphicsStylesFile = @"\local\common\GraphicStyles.xml";

        public static InterviewGraphicsStyles Instance
        {
            get
            {
                // The file is read only on the first access after startup or after
                // RefreshGraphicsStyles. Later calls reuse the loaded dictionaries.
                if( instance == null )
                {
                    instance = new InterviewGraphicsStyles();
                    string path = PathFinder.GetCompleteExecutingAssemblyDirectory();
                    path += InterviewGraphicsStyles.kGraphicsStylesFile;
                    instance.Init( path );
                }
                return instance;
            }
        }

        /// <summary>
        /// These four empty dictionaries are what callers see when the file is missing or cannot be
        /// parsed. LoadStyles replaces them wholesale once it succeeds.
        /// </summary>
        private Dictionary<string, ColorSpec2> myColors = new Dictionary<string, ColorSpec2>( StringComparer.OrdinalIgnoreCase );
        private Dictionary<string, GradientSpec> myGradients = new Dictionary<string, GradientSpec>( StringComparer.OrdinalIgnoreCase );
        private Dictionary<string, SeparatorStyle> mySeparators = new Dictionary<string, SeparatorStyle>( StringComparer.OrdinalIgnoreCase );
        private Dictionary<string, BackgroundStyle> myBackgrounds = new Dictionary<string, BackgroundStyle>( StringComparer.OrdinalIgnoreCase );


        /// <summary>
        /// Creates an object without loading anything and without touching the shared instance.
        /// </summary>
        public InterviewGraphicsStyles()
        {
        }


        /// <summary>
        /// Makes this object the shared instance and loads styles from the given path instead of
        /// the default location.
        /// </summary>
        public InterviewGraphicsStyles( string path )
        {
            instance = this;
            Init( path );
        }

        /// <summary>
        /// Drops the shared instance so that the next Instance access builds a new one and reloads
        /// the file. Callers still holding the old object keep its existing dictionaries.
        /// </summary>
        public void RefreshGraphicsStyles()
        {
            instance = null;
            myIsInit = false;
        }

        public SeparatorStyle GetSeparatorStyle( string name )
        {
            SeparatorStyle separatorStyle;

            // A null, empty or unknown name does not throw. It yields the fallback style below.
            if( !string.IsNullOrEmpty( name ) && mySeparators.ContainsKey( name ) )
            {
                separatorStyle = mySeparators[ name ];
            }
            else
            {
                // The fallback is a new object on every call: a solid stroke one unit high in a
                // fixed hex color.
                separatorStyle = new SeparatorStyle();
                Stroke stroke = new Stroke();
                stroke.Color = (Color)ColorConverter.ConvertFromString( "#cccccc" );
                stroke.Height = 1;
                separatorStyle.Stroke = stroke;
            }

            return separatorStyle;
        }

        public List<SeparatorStyle> SeparatorStyles
        {
            get
            {
                // Returns a new list on each call, so changes to it do not affect the stored
                // styles.
                return mySeparators.Values.ToList();
            }
        }

        public BackgroundStyle GetBackgroundStyle( string name )
        {
            // Unlike separators, an unknown or empty background name returns null, so callers must
            // handle a missing background.
            if( !string.IsNullOrEmpty( name ) && myBackgrounds.ContainsKey( name ) )
            {
                return myBackgrounds[ name ];
            }

            return null;
        }

        public List<BackgroundStyle> BackgroundStyles
        {
            get
            {
                return myBackgrounds.Values.ToList();
            }
        }



        /// <summary>
        /// After a successful or failed load, the flag is set anyway, so a bad file is not retried
        /// on the same object.
        /// </summary>
        private void Init( string path )
        {
            if( !myIsInit )
            {
                LoadStyles( path );
                myIsInit = true;
            }
        }

        /// <summary>
        /// A null or empty value gives Black. A value without "#" is looked up as a named color
        /// from the colorspec section, and an unknown name also gives Black. A "#" value that fails
        /// to parse is logged and gives Black.
        /// </summary>
        internal Color ConvertToColor( string value )
        {
            Color result = Colors.Black;
            if( string.IsNullOrEmpty( value ) )
            {
                return result;
            }
            if( !value.StartsWith( "#" ) )
            {
                if( myColors.ContainsKey( value ) )
                {
                    return myColors[ value ].Color;
                }
            }
            else
            {
                try
                {
                    Color c = (Color)ColorConverter.ConvertFromString( value );
                    // Five- and nine-character values are read with alpha last, as #RGBA or
                    // #RRGGBBAA. ColorConverter reads them alpha-first, so the channels are
                    // rotated back. For example, "#FF000080" gives R=FF, G=00, B=00 and A=80.
                    // Seven- and four-character values are used exactly as ColorConverter returns
                    // them.
                    if( value.Length == 5 || value.Length == 9 )
                    {
                        result.A = c.B;
                        result.R = c.A;
                        result.G = c.R;
                        result.B = c.G;
                    }
                    else
                    {
                        result = c;
                    }
                }
                catch( Exception ex )
                {
                    Logger.Instance().Log( LogLevel.Warn, "Failed to convert color: " + value + " Details: " + ex.Message );
                }
            }
            return result;
        }

        /// <summary>
        /// Matches ignoring case. Empty or unrecognized values become Solid.
        /// </summary>
        internal Stroke.KindTypes ConvertToStrokeKind( string value )
        {
            if( string.IsNullOrEmpty( value ) )
            {
                return Stroke.KindTypes.Solid;
            }
            if( value.ToLower() == "solid" )
            {
                return Stroke.KindTypes.Solid;
            }
            if( value.ToLower() == "dots" )
            {
                return Stroke.KindTypes.Dots;
            }
            if( value.ToLower() == "dashes" )
            {
                return Stroke.KindTypes.Dashes;
            }
            return Stroke.KindTypes.Solid;
        }

        /// <summary>
        /// Matches ignoring case. Empty or unrecognized values become Linear.
        /// </summary>
        internal GradientSpec.KindTypes ConvertToGradientKind( string value )
        {
            if( string.IsNullOrEmpty( value ) )
            {
                return GradientSpec.KindTypes.Linear;
            }
            if( value.ToLower() == "linear" )
            {
                return GradientSpec.KindTypes.Linear;
            }
            if( value.ToLower() == "radial" )
            {
                return GradientSpec.KindTypes.Radial;
            }
            return GradientSpec.KindTypes.Linear;
        }

        /// <summary>
        /// Vectors default to (0,1) and are parsed only when they have exactly two comma-separated
        /// parts. A "max" part becomes 1, so "max,5" parses as (1,5). Non-vector points default to
        /// (0,0) and go straight to Point.Parse. A parse failure is logged and the default is kept.
        /// </summary>
        internal Point ConvertToPoint( string value, bool bVector )
        {
            Point result;
            if( bVector )
            {
                result = new Point( 0, 1 );
                if( !string.IsNullOrEmpty( value ) )
                {
                    string[] valueList = value.Split( new char[] { ',' } );
                    if( valueList.Length == 2 )
                    {
                        if( valueList[ 0 ] == "max" )
                        {
                            valueList[ 0 ] = "1";
                        }
                        if( valueList[ 1 ] == "max" )
                        {
                            valueList[ 1 ] = "1";
                        }
                        try
                        {
                            result = Point.Parse( string.Join( ",", valueList ) );
                            return result;
                        }
                        catch( Exception ex )
                        {
                            Logger.Instance().Log( LogLevel.Warn, "Failed to parse point: " + string.Join( ",", valueList ) + " Details: " + ex.Message );
                            return result;
                        }
                    }
                }
            }
            else
            {
                result = new Point( 0, 0 );
                if( !string.IsNullOrEmpty( value ) )
                {
                    try
                    {
                        result = Point.Parse( value );
                    }
                    catch( Exception ex2 )
                    {
                        Logger.Instance().Log( LogLevel.Warn, "Failed to parse point: " + value + " Details: " + ex2.Message );
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Empty values give 0. Negative, fractional or non-numeric text makes uint.Parse throw,
        /// which is logged, and the result stays 0.
        /// </summary>
        internal uint ConvertToHeight( string value )
        {
            uint result = 0;
            if( string.IsNullOrEmpty( value ) )
            {
                return result;
            }
            try
            {
                result = uint.Parse( value );
            }
            catch( Exception ex )
            {
                Logger.Instance().Log( LogLevel.Warn, "Failed to parse height: " + value + " Details: " + ex.Message );
            }
            return result;
        }

        /// <summary>
        /// Empty or unparsable text gives 0. The value is passed through as parsed, with no
        /// clamping to a 0–1 range.
        /// </summary>
        internal float ConvertToPosition( string value )
        {
            float result = 0f;
            if( string.IsNullOrEmpty( value ) )
            {
                return result;
            }
            try
            {
                result = float.Parse( value );
            }
            catch( Exception ex )
            {
                Logger.Instance().Log( LogLevel.Warn, "Failed to parse position: " + value + " Details: " + ex.Message );
            }
            return result;
        }

        /// <summary>
        /// Follows the vector syntax of ConvertToPoint. Two numeric parts such as "10,5" make the
        /// gradient Absolute. If either part is "max", or the part count is not two, it stays
        /// RelativeToBoundingBox.
        /// </summary>
        private BrushMappingMode ConvertToMappingMode( string value )
        {
            BrushMappingMode result = BrushMappingMode.RelativeToBoundingBox;
            if( !string.IsNullOrEmpty( value ) )
            {
                string[] valueList = value.Split( new char[] { ',' } );
                if( valueList.Length == 2 && valueList[ 0 ] != "max" && valueList[ 1 ] != "max" )
                {
                    result = BrushMappingMode.Absolute;
                }
            }
            return result;
        }

        /// <summary>
        /// Matching ignores case. Anything other than center, right or fill becomes Left, and
        /// "fill" maps to Stretch. Callers pass only values of attributes they have checked exist.
        /// </summary>
        internal System.Windows.HorizontalAlignment ConvertToHorizontalContentAlignment( string value )
        {
            System.Windows.HorizontalAlignment horizontalAlignment = HorizontalAlignment.Left;
            value = value.ToLower();
            switch( value )
            {
                case "center":
                    horizontalAlignment = HorizontalAlignment.Center;
                    break;
                case "right":
                    horizontalAlignment = HorizontalAlignment.Right;
                    break;
                case "fill":
                    horizontalAlignment = HorizontalAlignment.Stretch;
                    break;
                default:
                    horizontalAlignment = HorizontalAlignment.Left;
                    break;
            }
            return horizontalAlignment;
        }

        /// <summary>
        /// Matching ignores case. Only "middle" and "bottom" change the result, and everything else
        /// becomes Top.
        /// </summary>
        internal System.Windows.VerticalAlignment ConvertToVerticalContentAlignment( string value )
        {
            System.Windows.VerticalAlignment verticalAlignment = VerticalAlignment.Top;
            value = value.ToLower();
            switch( value )
            {
                case "middle":
                    verticalAlignment = VerticalAlignment.Center;
                    break;
                case "bottom":
                    verticalAlignment = VerticalAlignment.Bottom;
                    break;
                default:
                    verticalAlignment = VerticalAlignment.Top;
                    break;
            }
            return verticalAlignment;
        }

        /// <summary>
        /// A four-part value is read as top,left,right,bottom, and its first two parts are swapped
        /// to form WPF's left,top,right,bottom order. For example, "1,2,3,4" gives Left=2, Top=1,
        /// Right=3 and Bottom=4. A part that is not an integer is logged and replaced with 0.
        /// Values with any other part count are handed to ThicknessConverter unchanged.
        /// </summary>
        internal Thickness ConvertToPadding( string value )
        {
            Thickness thickness = new Thickness( 0 );
            ThicknessConverter thicknessConverter = new ThicknessConverter();
            if( string.IsNullOrEmpty( value ) )
            {
                return thickness;
            }
            string[] valueList = value.Split( new char[] { ',' } );
            if( valueList.Length == 4 )
            {
                for( int i = 0; i < valueList.Length; i++ )
                {
                    try
                    {
                        valueList[ i ] = int.Parse( valueList[ i ] ).ToString();
                    }
                    catch( Exception ex )
                    {
                        Logger.Instance().Log( LogLevel.Warn, "Failed to parse padding value: " + valueList[ i ] + " Details: " + ex.Message );
                        valueList[ i ] = "0";
                    }
                }
                string[] twoPartList = new string[]
                {
                    valueList[1],
                    valueList[0],
                    valueList[2],
                    valueList[3]
                };
                try
                {
                    thickness = (Thickness)thicknessConverter.ConvertFromString( string.Join( ",", twoPartList ) );
                    return thickness;
                }
                catch( Exception ex2 )
                {
                    Logger.Instance().Log( LogLevel.Warn, "Failed to convert padding: " + string.Join( ",", twoPartList ) + " Details: " + ex2.Message );
                    return thickness;
                }
            }
            try
            {
                thickness = (Thickness)thicknessConverter.ConvertFromString( value );
            }
            catch( Exception ex3 )
            {
                Logger.Instance().Log( LogLevel.Warn, "Failed to convert padding: " + value + " Details: " + ex3.Message );
            }
            return thickness;
        }

        internal CornerRadius ConvertToCornerRadius( string value )
        {
            CornerRadius cornerRadius = new CornerRadius( 0 );
            CornerRadiusConverter cornerRadiusConverter = new CornerRadiusConverter();
            if( string.IsNullOrEmpty( value ) )
            {
                return cornerRadius;
            }
            string[] valueList = value.Split( new char[] { ',' } );
            // Only one- or four-part values reach CornerRadiusConverter. Two- or three-part values
            // return a zero radius without logging.
            if( valueList.Length == 4 || valueList.Length == 1 )
            {
                try
                {
                    cornerRadius = (CornerRadius)cornerRadiusConverter.ConvertFromString( value );
                }
                catch( Exception ex )
                {
                    Logger.Instance().Log( LogLevel.Warn, "Failed to convert corner radius: " + value + " Details: " + ex.Message );
                }
            }
            return cornerRadius;
        }

        /// <summary>
        /// An empty value means all four edges. Otherwise the result starts from None and adds each
        /// listed edge, with case-sensitive matching. Unknown tokens are ignored, so "top,left"
        /// gives Top|Left and "foo" gives None.
        /// </summary>
        internal FrameSpec.EdgeTypes ConvertToEdges( string value )
        {
            FrameSpec.EdgeTypes edgeTypes = FrameSpec.EdgeTypes.Left | FrameSpec.EdgeTypes.Right | FrameSpec.EdgeTypes.Top | FrameSpec.EdgeTypes.Bottom;
            if( string.IsNullOrEmpty( value ) )
            {
                return edgeTypes;
            }
            string[] valueList = value.Split( new char[] { ',' } );
            if( valueList.Length != 0 )
            {
                edgeTypes = FrameSpec.EdgeTypes.None;
                foreach( string v in valueList )
                {
                    switch( v )
                    {
                        case "top":
                            edgeTypes |= FrameSpec.EdgeTypes.Top;
                            break;
                        case "left":
                            edgeTypes |= FrameSpec.EdgeTypes.Left;
                            break;
                        case "right":
                            edgeTypes |= FrameSpec.EdgeTypes.Right;
                            break;
                        case "bottom":
                            edgeTypes |= FrameSpec.EdgeTypes.Bottom;
                            break;
                    }
                }
            }
            return edgeTypes;
        }

        /// <summary>
        /// Turns the child elements of a frame's fill element into Fill objects, keyed on the
        /// element name. Only solid, gradient and image are recognized; other element names are
        /// skipped.
        /// </summary>
        private List<Fill> LinqToFills( IEnumerable<XElement> fillElements )
        {
            List<Fill> fills = new List<Fill>();
            foreach( XElement fill in fillElements )
            {
                string name = fill.Name.ToString();
                string tile;
                if( name != null )
                {
                    if( name == "solid" )
                    {
                        Fill f = new Fill();
                        f.Kind = Fill.FillTypes.Solid;
                        // A solid fill needs a color attribute, or .Value on a null attribute
                        // throws.
                        f.Color = ConvertToColor( fill.Attribute( "color" ).Value );
                        fills.Add( f );
                        continue;
                    }

                    if( name == "gradient" )
                    {
                        Fill f = new Fill();
                        f.Kind = Fill.FillTypes.Gradient;
                        // Without a spec attribute, the gradient is read inline from this element.
                        // With a spec, it is looked up among the gradientspec entries loaded
                        // earlier in LoadStyles.
                        if( fill.Attribute( "spec" ) == null )
                        {
                            List<XElement> spec = new List<XElement>();
                            spec.Add( fill );
                            f.Gradient = LinqToGradients( spec ).First();
                        }
                        else if( myGradients.ContainsKey( fill.Attribute( "spec" ).Value ) )
                        {
                            f.Gradient = myGradients[ fill.Attribute( "spec" ).Value ];
                        }
                        // The fill is kept only when a gradient was assigned. A spec name missing
                        // from myGradients leaves Gradient unset in this method.
                        if( f.Gradient != null )
                        {
                            fills.Add( f );
                        }
                        continue;
                    }

                    if( name == "image" )
                    {
                        Fill f = new Fill();
                        f.Kind = Fill.FillTypes.Image;
                        ImageSpec image = new ImageSpec();
                        if( fill.Attribute( "tile" ) != null )
                        {
                            tile = fill.Attribute( "tile" ).Value;
                        }
                        else
                        {
                            tile = "";
                        }
                        image.Tile = tile;
                        // Each missing image attribute takes a default: Left, Top, an empty source
                        // and zero padding.
                        image.HorizontalAlignment = ( fill.Attribute( "halign" ) == null ) ? HorizontalAlignment.Left : ConvertToHorizontalContentAlignment( fill.Attribute( "halign" ).Value );
                        image.VerticalAlignment = ( fill.Attribute( "valign" ) == null ) ? VerticalAlignment.Top : ConvertToVerticalContentAlignment( fill.Attribute( "valign" ).Value );
                        image.Source = ( fill.Attribute( "src" ) == null ) ? "" : fill.Attribute( "src" ).Value;
                        image.Padding = ( fill.Attribute( "padding" ) == null ) ? new Thickness( 0 ) : ConvertToPadding( fill.Attribute( "padding" ).Value );
                        f.Image = image;
                        fills.Add( f );
                        continue;
                    }
                }
            }
            return fills;
        }

        /// <summary>
        /// Stroke kind defaults to Solid and height to 0, but the color attribute is required.
        /// </summary>
        private List<Stroke> LinqToStrokes( IEnumerable<XElement> strokeElements )
        {
            return ( from stroke in strokeElements
                     select new Stroke
                     {
                         Kind = ( stroke.Attribute( "kind" ) == null ) ? Stroke.KindTypes.Solid : ConvertToStrokeKind( stroke.Attribute( "kind" ).Value ),
                         Height = ( stroke.Attribute( "height" ) == null ) ? 0 : ConvertToHeight( stroke.Attribute( "height" ).Value ),
                         Color = ConvertToColor( stroke.Attribute( "color" ).Value )
                     } ).ToList<Stroke>();
        }

        /// <summary>
        /// Used both for top-level gradientspec elements and for inline gradient fills. Missing
        /// attributes default to Linear, White, start (0,0), end (0,1) and RelativeToBoundingBox
        /// mapping. Each colorstop needs a color attribute, and its position defaults to 0.
        /// </summary>
        private List<GradientSpec> LinqToGradients( IEnumerable<XElement> gradientElements )
        {
            return ( from gradient in gradientElements
                     select new GradientSpec
                     {
                         Name = ( gradient.Attribute( "name" ) == null ) ? "" : gradient.Attribute( "name" ).Value,
                         Kind = ( gradient.Attribute( "kind" ) == null ) ? GradientSpec.KindTypes.Linear : ConvertToGradientKind( gradient.Attribute( "kind" ).Value ),
                         AlternateColor = ( gradient.Attribute( "alt" ) == null ) ? Colors.White : ConvertToColor( gradient.Attribute( "alt" ).Value ),
                         StartPoint = ( gradient.Attribute( "start" ) == null ) ? new Point( 0, 0 ) : ConvertToPoint( gradient.Attribute( "start" ).Value, false ),
                         EndPoint = ( gradient.Attribute( "vector" ) == null ) ? new Point( 0, 1 ) : ConvertToPoint( gradient.Attribute( "vector" ).Value, true ),
                         MappingMode = ( gradient.Attribute( "vector" ) == null ) ? BrushMappingMode.RelativeToBoundingBox : ConvertToMappingMode( gradient.Attribute( "vector" ).Value ),
                         ColorStops = ( from colorstop in gradient.Elements( "colorstop" )
                                        select new ColorStop
                                        {
                                            Color = ConvertToColor( colorstop.Attribute( "color" ).Value ),
                                            Position = ( colorstop.Attribute( "position" ) == null ) ? 0 : ConvertToPosition( colorstop.Attribute( "position" ).Value )
                                        } ).ToList<ColorStop>()
                     } ).ToList<GradientSpec>();
        }


        /// <summary>
        /// A missing file loads nothing and logs nothing, leaving the dictionaries empty. A
        /// malformed file is logged and abandoned before any dictionary is replaced.
        /// </summary>
        private void LoadStyles( string path )
        {
            if( System.IO.File.Exists( path ) )
            {
                XDocument document;
                using( System.IO.StreamReader streamReader = new System.IO.StreamReader( path ) )
                {
                    try
                    {
                        document = XDocument.Load( streamReader );
                    }
                    catch( System.Xml.XmlException ex )
                    {
                        Logger.Instance().Log( LogLevel.Warn, "Xml exception reading file: " + path + " Details: " + ex.Message );
                        return;
                    }
                }

                // Colors
                var colors =
                    from colorSpec in document.Descendants( "colorspec" )
                    select new ColorSpec2
                    {
                        Name = colorSpec.Attribute( "name" ).Value,
                        Color = ConvertToColor( colorSpec.Attribute( "color" ).Value ),
                    };

                // ToDictionary runs the query here. ConvertToColor is called while myColors still
                // holds its earlier contents, so a colorspec that names another colorspec resolves
                // against the old dictionary, which on a first load is empty, giving Black. Names
                // must be unique ignoring case, because ToDictionary throws on a repeated key.
                myColors = colors.ToDictionary( x => x.Name, x => x, StringComparer.OrdinalIgnoreCase );

                // separators
                var separators =
                    from separator in document.Descendants( "separator" )
                    select new SeparatorStyle
                    {
                        // Every separator needs a style attribute and at least one stroke child;
                        // only the first stroke is used.
                        Style = separator.Attribute( "style" ).Value,
                        Stroke = LinqToStrokes( separator.Elements( "stroke" ) ).First<Stroke>()
                    };

                mySeparators = separators.ToDictionary( x => x.Style, x => x, StringComparer.OrdinalIgnoreCase );

                // gradientspecs
                var backgroundList = LinqToGradients( document.Descendants( "gradientspec" ) );

                // Gradients must be stored before the background query below runs, because
                // gradient fills resolve their spec attribute through myGradients.
                myGradients = backgroundList.ToDictionary( x => x.Name, x => x, StringComparer.OrdinalIgnoreCase );

                // background
                List<Fill> emptyFills = new List<Fill>();
                // Every background needs a style attribute and at least one frame child, since
                // First throws otherwise. Only the first frame is used.
                var backgrounds =
                    from background in document.Descendants( "background" )
                    select new BackgroundStyle
                    {
                        Style = background.Attribute( "style" ).Value,
                        HorizontalContentAlignment = ( background.Attribute( "contenthalign" ) == null ) ? System.Windows.HorizontalAlignment.Left : ConvertToHorizontalContentAlignment( background.Attribute( "contenthalign" ).Value ),
                        VerticalContentAlignment = ( background.Attribute( "contentvalign" ) == null ) ? System.Windows.VerticalAlignment.Top : ConvertToVerticalContentAlignment( background.Attribute( "contentvalign" ).Value ),
                        Padding = ( background.Attribute( "padding" ) == null ) ? new Thickness( 0 ) : ConvertToPadding( background.Attribute( "padding" ).Value ),
                        Frame =
                        ( from frame in background.Elements( "frame" )
                          select new FrameSpec
                          {
                              // A missing stroke gives a default Stroke. A missing fill element
                              // gives the shared emptyFills list, so all such backgrounds
                              // reference the same list instance.
                              CornerRadius = ( frame.Attribute( "cornerRadius" ) == null ) ? new CornerRadius( 0 ) : ConvertToCornerRadius( frame.Attribute( "cornerRadius" ).Value ),
                              Edges = ( frame.Attribute( "edges" ) == null ) ? FrameSpec.EdgeTypes.Left | FrameSpec.EdgeTypes.Right | FrameSpec.EdgeTypes.Top | FrameSpec.EdgeTypes.Bottom : ConvertToEdges( frame.Attribute( "edges" ).Value ),
                              Stroke = ( frame.Element( "stroke" ) == null ) ? new Stroke() : LinqToStrokes( frame.Elements( "stroke" ) ).First<Stroke>(),
                              Fills = ( frame.Element( "fill" ) == null ) ? emptyFills : LinqToFills( frame.Element( "fill" ).Elements() )
                          } ).First<FrameSpec>()
                    };

                myBackgrounds = backgrounds.ToDictionary( x => x.Style, x => x, StringComparer.OrdinalIgnoreCase );

                // The warning is logged only when all four sections came out empty.
                if( myColors.Count == 0 && mySeparators.Count == 0 && myGradients.Count == 0 && myBackgrounds.Count == 0 )
                {
                    Logger.Instance().Log( LogLevel.Warn, "Failed to read any styles from: " + path );
                }
            }
        }
    }
}
