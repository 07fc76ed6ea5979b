/*
 * Cuts a horizontal sprite strip into equal-width frames and shows one of them as this Image's
 * Source. Assigning MasterImage runs Initialize. Initialize encodes the master image's source to
 * an in-memory BMP and loads it as a GDI+ image. It then copies ImagesCount slices, starting at
 * StartX, into WPF bitmap sources, stores them in ImageSources and shows frame 0. Changing
 * CurrentIndex afterwards swaps Source to the matching stored frame. StartX, IndiviualImageWidth
 * and ImagesCount are read only during slicing, so they must be set before MasterImage, and
 * changing them later does not re-slice.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Drawing;
using System.Windows.Interop;
using System.Runtime.InteropServices;
using System.Windows.Media;
using Image = System.Windows.Controls.Image;

namespace Intuit.Dalvevik.Map.UI.Wpf
{
    public class SpriteImage : Image
    {
        public Image MasterImage
        {
            get { return (Image)GetValue(MasterImageProperty); }
            set { SetValue(MasterImageProperty, value); }
        }
        // Using a DependencyProperty as the backing store for MasterImage.This enables animation, styling, binding, etc...
        public static readonly DependencyProperty MasterImageProperty =
            DependencyProperty.Register("MasterImage", typeof(Image), typeof(SpriteImage),
            new FrameworkPropertyMetadata(null,
            FrameworkPropertyMetadataOptions.AffectsRender,
            new PropertyChangedCallback(SpriteImage.OnMasterImageChanged))
            );

        /// <summary>
        /// Runs only when MasterImage changes to a different value; the new value, possibly null,
        /// goes straight to Initialize, and its result is ignored here.
        /// </summary>
        public static void OnMasterImageChanged(DependencyObject d,
            DependencyPropertyChangedEventArgs e)
        {
            Image spriteImage = e.NewValue as System.Windows.Controls.Image;
            SpriteImage spriteImageObj = d as SpriteImage;
            if (spriteImageObj != null)
            {
                spriteImageObj.Initialize(spriteImage);
            }
        }

        /// <summary>
        /// Width in pixels of each frame, and also the step between frame starts; it must be
        /// positive for slicing, since a zero-width Bitmap cannot be created.
        /// </summary>
        public int IndiviualImageWidth
        {
            get { return (int)GetValue(IndiviualImageWidthProperty); }
            set { SetValue(IndiviualImageWidthProperty, value); }
        }

        public static readonly DependencyProperty IndiviualImageWidthProperty =
            DependencyProperty.Register("IndiviualImageWidth", typeof(int), typeof(SpriteImage),
            new PropertyMetadata(0));

        /// <summary>
        /// Number of frames to cut; zero makes Initialize return false, and SetImageAtIndex also
        /// uses it as an upper bound.
        /// </summary>
        public int ImagesCount
        {
            get { return (int)GetValue(ImagesCountProperty); }
            set { SetValue(ImagesCountProperty, value); }
        }

        public static readonly DependencyProperty ImagesCountProperty =
            DependencyProperty.Register("ImagesCount", typeof(int), typeof(SpriteImage),
            new PropertyMetadata(0));

        /// <summary>
        /// Frames produced by the last successful Initialize; it starts as an empty array, so
        /// lookups before slicing find no frame.
        /// </summary>
        public ImageSource[] ImageSources
        {
            get { return (ImageSource[])GetValue(ImageSourcesProperty); }
            set { SetValue(ImageSourcesProperty, value); }
        }

        public static readonly DependencyProperty ImageSourcesProperty =
            DependencyProperty.Register("ImageSources", typeof(ImageSource[]), typeof(SpriteImage),
            new PropertyMetadata(new ImageSource[0]));

        /// <summary>
        /// Horizontal pixel offset of the first frame within the master image.
        /// </summary>
        public int StartX
        {
            get { return (int)GetValue(StartXProperty); }
            set { SetValue(StartXProperty, value); }
        }

        public static readonly DependencyProperty StartXProperty =
            DependencyProperty.Register("StartX", typeof(int), typeof(SpriteImage),
            new PropertyMetadata(0));

        public int CurrentIndex
        {
            get { return (int)GetValue(CurrentIndexProperty); }
            set { SetValue(CurrentIndexProperty, value); }
        }

        [DllImport("gdi32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        private static extern bool DeleteObject(IntPtr hObject);

        public static readonly DependencyProperty CurrentIndexProperty =
            DependencyProperty.Register("CurrentIndex", typeof(int), typeof(SpriteImage),
            new FrameworkPropertyMetadata(0,
            FrameworkPropertyMetadataOptions.AffectsRender,
            new PropertyChangedCallback(SpriteImage.OnCurrentIndexChanged))
            );

        /// <summary>
        /// Runs on every CurrentIndex change, including changes made before any frames exist; in
        /// that case SetImageAtIndex finds nothing and Source stays as it was.
        /// </summary>
        public static void OnCurrentIndexChanged(DependencyObject d,
            DependencyPropertyChangedEventArgs e)
        {
            int currentIndex = (int)e.NewValue;
            SpriteImage spriteImageObj = d as SpriteImage;
            if (spriteImageObj != null)
            {
                spriteImageObj.SetImageAtIndex(currentIndex);
            }
        }

        private void SetImageAtIndex(int index)
        {
            // An index must fall within both ImagesCount and the stored frames, otherwise Source
            // is left unchanged; for example, index 3 with ImagesCount 3 does nothing.
            if (index < 0 || index >= this.ImagesCount || index >= this.ImageSources.Length)
            {
                return;
            }

            this.Source = this.ImageSources[index];
        }

        /// <summary>
        /// Returns false and leaves the old frames in place when the master image is null or cannot
        /// be converted, or when ImagesCount is not yet set.
        /// </summary>
        public bool Initialize(Image spriteImage)
        {
            ImageSource[] imageSources = new ImageSource[this.ImagesCount];
            // Conversion runs before the count check, so a zero ImagesCount still encodes the
            // master image before returning false.
            System.Drawing.Image sourceImage = ConvertWpfImageToImage(spriteImage);

            if (sourceImage == null || imageSources.Length == 0)
            {
                return false;
            }

            int height = sourceImage.Height;
            // Each slice spans the full source height and only X moves; with StartX 10, width 32
            // and three frames, the slices read x 10-41, 42-73 and 74-105.
            var part = new System.Drawing.Rectangle(0, 0, this.IndiviualImageWidth, height);
            int startingPoint = this.StartX;

            for (int index = 0; index < this.ImagesCount; index++)
            {
                part.X = startingPoint;
                part.Y = 0;
                var target = new System.Drawing.Bitmap(part.Width, part.Height);
                using (Graphics g = Graphics.FromImage(target))
                {
                    // Copies the slice one-to-one, in pixel units, into the new bitmap at its
                    // origin.
                    g.DrawImage(sourceImage, new System.Drawing.Rectangle(0, 0, target.Width, target.Height),
                                     part, GraphicsUnit.Pixel);
                }

                // GetHbitmap creates a GDI handle that the caller owns; the WPF source copies its
                // pixels, so the handle is deleted and the GDI+ bitmap disposed right after, to
                // avoid leaking them for every frame.
                IntPtr hBitmap = target.GetHbitmap();
                System.Windows.Media.Imaging.BitmapSource source =
                    Imaging.CreateBitmapSourceFromHBitmap(
                    hBitmap,
                    System.IntPtr.Zero,
                    System.Windows.Int32Rect.Empty,
                    System.Windows.Media.Imaging.BitmapSizeOptions.FromWidthAndHeight(target.Width, target.Height));
                DeleteObject(hBitmap);
                target.Dispose();

                imageSources[index] = source;
                startingPoint += this.IndiviualImageWidth;
            }

            this.ImageSources = imageSources;
            // Initialize always shows the first frame regardless of CurrentIndex.
            this.Source = this.ImageSources[0];
            return true;
        }

        /// <summary>
        /// Round-trips the WPF image's source through a BMP-encoded memory stream to get a GDI+
        /// image. A null image, a Source that is not a BitmapSource, or any encode or decode
        /// failure yields null, and the error is logged.
        /// </summary>
        private System.Drawing.Image ConvertWpfImageToImage(Image sourceImage)
        {
            if (sourceImage == null)
            {
                return null;
            }

            System.Drawing.Image convertedImage = null;
            try
            {
                var encoder = new System.Windows.Media.Imaging.BmpBitmapEncoder();
                var memoryStream = new System.IO.MemoryStream();
                System.Windows.Media.Imaging.BitmapFrame s = System.Windows.Media.Imaging.BitmapFrame.Create((System.Windows.Media.Imaging.BitmapSource)sourceImage.Source);
                encoder.Frames.Add(s);
                encoder.Save(memoryStream);
                memoryStream.Position = 0;

                // The stream is rewound after Save; whatever FromStream raises is caught below
                // and null returned.
                convertedImage = System.Drawing.Image.FromStream(memoryStream);
            }
            catch (Exception e)
            {
                convertedImage = null;
                Logger.Instance().Error("SpriteImage: Failed to converted System.Control.Image to System.Drawing.Image");
                Logger.Instance().Error(e);
            }

            return convertedImage;
        }
    }
}
