/*
 * Turns a BackgroundStyle into the WPF values a background control binds to. These are the border
 * thickness, corner radii and brush for a solid border, the settings for a separate dashed outline
 * shape, and a layered fill brush. Most properties are recomputed from the style on every read,
 * but the border brush and the fill brush are built once and cached. The fill depends on Width and
 * Height, so the view calls UpdateSize with the control's size; that clears the cached fill and
 * raises a change for BackgroundFill. Building an image fill that is drawn once can enlarge Width
 * or Height and raise RequestUpdateSize so the host can resize and call back.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Intuit.Dalvevik.Map.ViewModel;
using Intuit.Dalvevik.Wte.Service.Interview.Interview.XamlPainter;

namespace Intuit.Dalvevik.Wte.Service.Interview.Interview.ViewModel
{
    public class BackgroundUCViewModel : ViewModelBase
    {
        /// <summary>
        /// Every getter below reads from this style; replacing it through Style does not clear the
        /// two cached brushes.
        /// </summary>
        private BackgroundStyle myStyle;
        /// <summary>
        /// Cache for BackgroundBorderColor, filled on its first read and never cleared.
        /// </summary>
        private Brush myBackgroundBorderColor;
        /// <summary>
        /// Cache for BackgroundFill; stays null until it is built with a positive size, and
        /// UpdateSize sets it back to null.
        /// </summary>
        private Brush myBackgroundFill;

        /// <summary>
        /// Raised from BackgroundFill when an image plus its padding needs more room than Width or
        /// Height allow. Starting with an empty delegate lets it be raised without a null check.
        /// </summary>
        public event EventHandler RequestUpdateSize = delegate { };

        #region Constructors

        public BackgroundUCViewModel(BackgroundStyle style)
            : base()
        {
            this.Style = style;
        }

        #endregion Constructor

        #region Properties

        public BackgroundStyle Style
        {
            get { return myStyle; } 
            set 
            {
                myStyle = value;
            }
        }

        public Thickness BackgroundPadding 
        {
            get { return this.myStyle.Padding; }            
        }

        public HorizontalAlignment BackgroundHorizontalAlignment
        {
            get { return myStyle.HorizontalContentAlignment; }
        }

        public VerticalAlignment BackgroundVerticalAlignment
        {
            get { return myStyle.VerticalContentAlignment; }
        }

        /// <summary>
        /// Gives the solid border one stroke height on each edge named in Frame.Edges, and zero on
        /// the other edges.
        /// </summary>
        public Thickness BackgroundBorderThickness
        {
            get
            {
                // handle edges without stroke; specify 1 pixel
                if (this.myStyle.Frame.Edges != FrameSpec.EdgeTypes.None && this.myStyle.Frame.Stroke.Height == 0)
                {
                    // Reading this property writes 1 back into the shared style, so
                    // DashedBorderThickness also reports 1 after this getter has run.
                    this.myStyle.Frame.Stroke.Height = 1;
                }
                
                // Starts with the stroke height on all four sides, then zeroes each side whose
                // flag is missing; height 2 with only Top and Bottom set gives Left 0, Top 2,
                // Right 0, Bottom 2.
                Thickness thickness = new Thickness(this.myStyle.Frame.Stroke.Height);
                if ((this.myStyle.Frame.Edges & FrameSpec.EdgeTypes.Left) == FrameSpec.EdgeTypes.None)
                {
                    thickness.Left = 0;
                }

                if ((this.myStyle.Frame.Edges & FrameSpec.EdgeTypes.Top) == FrameSpec.EdgeTypes.None)
                {
                    thickness.Top = 0;
                }

                if ((this.myStyle.Frame.Edges & FrameSpec.EdgeTypes.Right) == FrameSpec.EdgeTypes.None)
                {
                    thickness.Right = 0;
                }

                if ((this.myStyle.Frame.Edges & FrameSpec.EdgeTypes.Bottom) == FrameSpec.EdgeTypes.None)
                {
                    thickness.Bottom = 0;

                }

                // Handle dash border style; If using Shape we can keep normal border too
                if (this.myStyle.Frame.Stroke.Kind != Stroke.KindTypes.Solid)
                {
                    // Any stroke other than Solid is drawn by the dashed outline, so the regular
                    // border gets no width at all.
                    thickness = new Thickness(0);
                }

                return thickness;
            }
        }

        /// <summary>
        /// Visible exactly when BackgroundBorderThickness and BackgroundCornerRadius are zeroed, so
        /// only one of the two borders shows.
        /// </summary>
        public Visibility DashedBorderVisibility
        {
            get 
            {
                var result = Visibility.Collapsed;

                if (this.myStyle.Frame.Stroke.Kind != Stroke.KindTypes.Solid)
                {
                    result = Visibility.Visible;
                }

                return result;
            }
        }

        /// <summary>
        /// Dots get round caps, so their zero-length dashes render as round dots; Dashes and Solid
        /// keep the flat default.
        /// </summary>
        public PenLineCap DashedBorderCap
        {
            get 
            {
                var result = PenLineCap.Flat; 

                switch(this.myStyle.Frame.Stroke.Kind)
                {
                    case Stroke.KindTypes.Dots:
                        result = PenLineCap.Round; break;
                    case Stroke.KindTypes.Dashes:
                        result = PenLineCap.Flat; break;
                    case Stroke.KindTypes.Solid:
                        break;
                }

                return result;
            }
        }

        /// <summary>
        /// WPF measures dash array entries in multiples of the stroke thickness, so Dashes at
        /// thickness 2 draws 6 units on and 4 off. Solid keeps {0, 0}, which has no effect because
        /// the outline is collapsed then.
        /// </summary>
        public DoubleCollection DashedBorderArray
        {
            get 
            {
                var result = new DoubleCollection() { 0, 0 };

                switch (this.myStyle.Frame.Stroke.Kind)
                {
                    case Stroke.KindTypes.Dots:
                        // A zero-length dash with round caps paints a dot one thickness wide, and
                        // the next dot starts two thicknesses later.
                        result = new DoubleCollection() { 0, 2 };    // (line length, space)
                        break;
                    case Stroke.KindTypes.Dashes:
                        result = new DoubleCollection() { 3, 2 }; break;
                    case Stroke.KindTypes.Solid:
                        break;
                }

                return result;
            }
        }

        public double DashedBorderThickness
        {
            get { return this.myStyle.Frame.Stroke.Height; }
        }

        /// <summary>
        /// A new brush is made on every read, unlike BackgroundBorderColor, which is cached.
        /// </summary>
        public Brush DashedBorderStroke
        {
            get { return new SolidColorBrush(this.myStyle.Frame.Stroke.Color); }
        }

        /// <summary>
        /// The outline's radius comes from the frame's top-left corner only.
        /// </summary>
        public double DashedBorderRadiusX
        {
            get { return this.myStyle.Frame.CornerRadius.TopLeft; }
        }

        public double DashedBorderRadiusY
        {
            get { return this.myStyle.Frame.CornerRadius.TopLeft; }
        }

        /// <summary>
        /// Cached on first read, so a later change to the stroke color is not picked up by this
        /// brush.
        /// </summary>
        public Brush BackgroundBorderColor
        {
            get
            {
                if (myBackgroundBorderColor == null)
                {
                    // Use innerColor as Background and outerColor as BorderBrush to get better anti-aliasing
                    myBackgroundBorderColor = new SolidColorBrush(this.myStyle.Frame.Stroke.Color);
                }

                return myBackgroundBorderColor;
            }
        }

        public CornerRadius BackgroundCornerRadius
        {
            get 
            { 
                var result = this.myStyle.Frame.CornerRadius;

                // Handle dash border style; If using Shape we can keep normal border too 
                if (this.myStyle.Frame.Stroke.Kind != Stroke.KindTypes.Solid)
                {
                    // With a dashed stroke, the outline shape draws the frame, so the solid border
                    // is squared off.
                    result = new CornerRadius(0);
                }

                return result; 
            }
        }

        /// <summary>
        /// Builds a VisualBrush over a Grid sized Width by Height, with one child Grid per entry in
        /// Frame.Fills. Children are added in list order, so later fills paint over earlier ones.
        /// The getter returns null while either dimension is zero or negative, and nothing is
        /// cached in that case.
        /// </summary>
        public Brush BackgroundFill
        {
            get
            {
                if (myBackgroundFill == null && this.Height > 0 && this.Width > 0)
                {
                    VisualBrush visualBrush = new VisualBrush();

                    Grid backgroundVisual = new Grid();

                    backgroundVisual.Height = this.Height;
                    backgroundVisual.Width = this.Width;

                    visualBrush.Visual = backgroundVisual;
                    // Fill stretches the grid over whatever area the brush paints, so a size
                    // mismatch scales the layers rather than cropping them.
                    visualBrush.Stretch = Stretch.Fill;

                    foreach (Fill fill in myStyle.Frame.Fills)
                    {
                        Grid tileVisual = new Grid();

                        switch (fill.Kind)
                        {
                            case Fill.FillTypes.Solid:
                                tileVisual.Background = new SolidColorBrush(fill.Color);
                                break;

                            case Fill.FillTypes.Gradient:

                                Brush gradientBrush;

                                // Radial is tested explicitly and every other gradient kind is
                                // built as linear.
                                if (fill.Gradient.Kind == GradientSpec.KindTypes.Radial)
                                {
                                     RadialGradientBrush radialGradientBrush = new RadialGradientBrush();
                                     // The radial brush takes only its origin from StartPoint;
                                     // EndPoint is used by the linear branch alone.
                                     radialGradientBrush.GradientOrigin = fill.Gradient.StartPoint;

                                     foreach (ColorStop colorStop in fill.Gradient.ColorStops)
                                     {
                                         // Each ColorStop becomes a GradientStop with the same
                                         // color and offset, added in list order.
                                         GradientStop gradientStop = new GradientStop(colorStop.Color, colorStop.Position);
                                         radialGradientBrush.GradientStops.Add(gradientStop);
                                     }

                                     radialGradientBrush.MappingMode = fill.Gradient.MappingMode;
                                     gradientBrush = radialGradientBrush;
                                }
                                else
                                {                                                        
                                     LinearGradientBrush linearGradientBrush = new LinearGradientBrush();
                                     linearGradientBrush.StartPoint = fill.Gradient.StartPoint;
                                     linearGradientBrush.EndPoint = fill.Gradient.EndPoint;

                                     foreach (ColorStop colorStop in fill.Gradient.ColorStops)
                                     {
                                         GradientStop gradientStop = new GradientStop(colorStop.Color, colorStop.Position);
                                         linearGradientBrush.GradientStops.Add(gradientStop);
                                     }

                                     linearGradientBrush.MappingMode = fill.Gradient.MappingMode;
                                     gradientBrush = linearGradientBrush;
                                }
                                                     
                                tileVisual.Background = gradientBrush;
                                
                                break;
                                
                            case Fill.FillTypes.Image:

                                var imageBrush = new ImageBrush();
                                var converter = new FindImageConverter();

                                // The image is resolved from its source through FindImageConverter
                                // and cast straight to ImageSource.
                                imageBrush.ImageSource = (ImageSource)converter.FindImage(fill.Image.Source);

                                // No tile, no alignment; let background images stretch out to fit
                                if (string.IsNullOrEmpty(fill.Image.Tile) && fill.Image.HorizontalAlignment == HorizontalAlignment.Stretch)
                                {
                                    // An ImageBrush stretches with Fill by default. An image
                                    // smaller than the background in either dimension switches to
                                    // UniformToFill, which keeps its aspect and crops the
                                    // overflow, while a large enough image keeps Fill.
                                    if (imageBrush.ImageSource.Width < Width || imageBrush.ImageSource.Height < Height)
                                    {
                                        imageBrush.Stretch = Stretch.UniformToFill;
                                    }
                                }
                                // specify overlap tiling or aligned once and don't stretch it
                                else
                                {
                                    // Tiled or aligned images are drawn at natural size; a Stretch
                                    // alignment matches no case below and leaves the brush's
                                    // default centering.
                                    imageBrush.Stretch = Stretch.None;
                                    switch (fill.Image.HorizontalAlignment)
                                    {
                                        case HorizontalAlignment.Left:      imageBrush.AlignmentX = AlignmentX.Left; break;
                                        case HorizontalAlignment.Right:     imageBrush.AlignmentX = AlignmentX.Right; break;
                                        case HorizontalAlignment.Center:    imageBrush.AlignmentX = AlignmentX.Center; break;
                                    }

                                    switch (fill.Image.VerticalAlignment)
                                    {
                                        case VerticalAlignment.Top:         imageBrush.AlignmentY = AlignmentY.Top; break;
                                        case VerticalAlignment.Bottom:      imageBrush.AlignmentY = AlignmentY.Bottom; break;
                                        case VerticalAlignment.Center:      imageBrush.AlignmentY = AlignmentY.Center; break;
                                    }

                                    switch (fill.Image.Tile)
                                    {
                                        case "x":
                                            // Tile "x" uses a viewport one image wide and the full
                                            // background high, so the image repeats across: a
                                            // 20-wide image on a 100-wide background gives 5
                                            // copies.
                                            imageBrush.Viewport = new Rect(0, 0, imageBrush.ImageSource.Width, backgroundVisual.Height);
                                            imageBrush.ViewportUnits = BrushMappingMode.Absolute;
                                            imageBrush.TileMode = TileMode.Tile;
                                            break;

                                        case "y":
                                            // Tile "y" mirrors this, using the full width and one
                                            // image height so copies stack downward.
                                            imageBrush.Viewport = new Rect(0, 0, backgroundVisual.Width, imageBrush.ImageSource.Height);
                                            imageBrush.ViewportUnits = BrushMappingMode.Absolute;
                                            imageBrush.TileMode = TileMode.Tile;
                                            break;

                                        case "both":
                                            // Tile "both" uses a viewport of exactly one image, so
                                            // copies repeat in both directions.
                                            imageBrush.Viewport = new Rect(0, 0, imageBrush.ImageSource.Width, imageBrush.ImageSource.Height);
                                            imageBrush.ViewportUnits = BrushMappingMode.Absolute;
                                            imageBrush.TileMode = TileMode.Tile;
                                            break;
                                        default:
                                            // Any other tile value, including an empty one with a
                                            // non-Stretch alignment, draws the image once and
                                            // grows the size to fit the image and its padding.
                                            bool sizeAdjusted = false;
                                            // For example, Width 50, an image 40 wide, and padding
                                            // 5 left and 10 right need 55, so Width becomes 55 and
                                            // sizeAdjusted is set.
                                            if (Width < (imageBrush.ImageSource.Width + fill.Image.Padding.Left + fill.Image.Padding.Right))
                                            {
                                                // increase the size for our image
                                                Width = imageBrush.ImageSource.Width + fill.Image.Padding.Left + fill.Image.Padding.Right;
                                                sizeAdjusted = true;
                                            }

                                            if (Height < (imageBrush.ImageSource.Height + fill.Image.Padding.Top + fill.Image.Padding.Bottom))
                                            {
                                                Height = imageBrush.ImageSource.Height + fill.Image.Padding.Top + fill.Image.Padding.Bottom;
                                                sizeAdjusted = true;
                                            }

                                            imageBrush.TileMode = TileMode.None;
                                            
                                            // The event is raised at most once per fill, after
                                            // both dimensions have been checked.
                                            if (sizeAdjusted)
                                            {
                                                // refresh the Size and Max values such as CalculatedHeight or CalculatedWidth
                                                // This triggers the Canvas and Initialize() of this class
                                                RequestUpdateSize(this, new EventArgs());
                                            }                                            
                                            break;
                                    }
                                }

                                // The same padding used in the size check also insets this tile
                                // inside the background grid.
                                tileVisual.Margin = fill.Image.Padding;
                                tileVisual.Background = imageBrush;

                                break;

                        }

                        backgroundVisual.Children.Add(tileVisual);
                    }

                    // The brush is cached even after a size adjustment, and later reads return it
                    // until UpdateSize clears it.
                    this.myBackgroundFill = visualBrush;
                }

                return myBackgroundFill;
            }
        }

        /// <summary>
        /// Copies the frame's four corner radii as they are, whereas BackgroundCornerRadius zeroes
        /// them for dashed strokes.
        /// </summary>
        public CornerRadius MaskCornerRadius
        {
            get
            {
                var strokeScale = 0;
                return new CornerRadius(this.myStyle.Frame.CornerRadius.TopLeft + strokeScale, 
                                        this.myStyle.Frame.CornerRadius.TopRight + strokeScale, 
                                        this.myStyle.Frame.CornerRadius.BottomRight + strokeScale, 
                                        this.myStyle.Frame.CornerRadius.BottomLeft + strokeScale);
            }
        }

        /// <summary>
        /// BackgroundFill uses these to size its grid and may enlarge them itself; assigning them
        /// directly does not clear the cached fill the way UpdateSize does.
        /// </summary>
        public double Width { get; set; }
        public double Height { get; set; }

        public void UpdateSize(double width, double height)
        {
            // Rebuilds when either dimension changes; an unchanged size keeps the cached fill.
            if (this.Width != width || this.Height != height)
            {
                this.Width = width;
                this.Height = height;
                // Clearing the cache before announcing BackgroundFill makes a bound view read it
                // again, and that read rebuilds the fill at the new size.
                myBackgroundFill = null;
                OnPropertyChanged("BackgroundFill");
            }
        }

        #endregion Properties
    }
}
