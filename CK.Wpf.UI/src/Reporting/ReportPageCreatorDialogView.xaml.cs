/*
 * Stacks as many of the given WPF elements as fit within one page of fixed pixel size, then
 * captures that page as an image once the window has been shown. The constructor builds the page
 * through BuildRenderContent, which re-parents each fitting element into a vertical stack, records
 * it in UsedControls and exposes the result through RenderContent. When ContentRendered fires, the
 * handler renders contentHost at 200 DPI, round-trips it through PNG into ResultImage, then sets
 * DialogResult and closes. The window must therefore be opened with ShowDialog.
 */
using Microsoft.IO;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Color = System.Windows.Media.Color;

namespace JALDATIX.Wpf.UI.Reporting
{
    /// <summary>
    /// Interaction logic for ReportPageCreatorDialogView.xaml
    /// </summary>
    public partial class ReportPageCreatorDialogView : Window
    {
        /// <summary>
        /// Stays null until the ContentRendered handler has finished capturing the page.
        /// </summary>
        public Bitmap ResultImage { get; private set; }

        /// <summary>
        /// Holds, in input order, the elements that fit on this page. The first element that did
        /// not fit, and every element after it, is left out.
        /// </summary>
        public List<FrameworkElement> UsedControls { get; private set; } = new List<FrameworkElement>();

        readonly IEnumerable<FrameworkElement> _unrenderedElements;

        /// <summary>
        /// Content to be rendered into image
        /// </summary>
        public object RenderContent { get { return _renderContent; } }
        readonly object _renderContent;

        public int PageWidth { get => _pageWidth; }
        readonly int _pageWidth;
        public int PageHeight { get => _pageHeight; }
        readonly int _pageHeight;
        readonly int? _pageNumber;
        readonly int _controlMargin;

        public ReportPageCreatorDialogView(IEnumerable<FrameworkElement> controls, int pageWidth, int pageHeight, int controlMargin = 0, int? pageNumber = null)
        {
            if (CultureInfo.DefaultThreadCurrentUICulture != null)
            {
                Language = XmlLanguage.GetLanguage(CultureInfo.DefaultThreadCurrentUICulture.IetfLanguageTag);
            }


            _unrenderedElements = controls;
            _pageWidth = pageWidth;
            _pageHeight = pageHeight;
            _pageNumber = pageNumber;
            _controlMargin = controlMargin;

            _renderContent = BuildRenderContent();

            ContentRendered += ReportPageCreatorDialogView_ContentRendered;
            InitializeComponent();
        }


        FrameworkElement BuildRenderContent()
        {
            // The negative top margin cancels the first element's top margin, so margins only
            // separate elements. With controlMargin 10, there is no gap at the top and a 10-pixel
            // gap between each pair.
            StackPanel panel = new StackPanel {
                Width = _pageWidth,
                Margin = new Thickness(0, -_controlMargin, 0, 0)
            };

            foreach (var unrenderedElement in _unrenderedElements)
            {
                // Overwrites the element's own margin and width so every element spans the full
                // page width.
                unrenderedElement.Margin = new Thickness(0, _controlMargin, 0, 0);
                unrenderedElement.Width = _pageWidth;
                panel.Children.Add(unrenderedElement);

                // Measuring with unbounded space gives the stack's natural height after each
                // addition. For example, with a 1000-pixel page, elements totalling 950 plus a
                // next element of 80 give 1030, so that element is removed.
                panel.Measure(new System.Windows.Size(Double.PositiveInfinity, Double.PositiveInfinity));
                panel.Arrange(new Rect(panel.DesiredSize));
                panel.UpdateLayout();

                if (panel.DesiredSize.Height > _pageHeight) //pr gr peste pagina
                {
                    if (panel.Children.Count == 1)
                    {
                        // A lone element taller than a page cannot be placed on any page, so the
                        // method throws instead of yielding an empty page.
                        throw new Exception(Localization.ReportPageCreatorDialogViewNoControlStacking);
                    }

                    panel.Children.RemoveAt(panel.Children.Count - 1);

                    // Stops at the first overflow, so later elements are not tried even if they
                    // are smaller.
                    break;
                }
                else
                {
                    UsedControls.Add(unrenderedElement);
                }

            }

            var grid = new Grid();
            // A white background keeps transparent areas from coming out transparent in the
            // captured image.
            grid.Background = new SolidColorBrush(Colors.White);
            grid.Children.Add(panel);
            // The page number shares the grid cell with the stack, so it can overlap content at
            // the bottom-right.
            if (_pageNumber.HasValue)
            {
                var pageNumberTextBlock = new TextBlock();
                pageNumberTextBlock.Text = _pageNumber.ToString();
                pageNumberTextBlock.HorizontalAlignment = HorizontalAlignment.Right;
                pageNumberTextBlock.VerticalAlignment = VerticalAlignment.Bottom;
                grid.Children.Add(pageNumberTextBlock);
            }

            return grid;
        }

        async void ReportPageCreatorDialogView_ContentRendered(object sender, EventArgs e)
        {
            await Task.Delay(100);
            var ctrl = contentHost;
            // Converts device-independent units (1/96 inch) to 200 DPI pixels. An 800-unit width
            // gives 800/96*200 ≈ 1666.7, which is truncated to 1666.
            RenderTargetBitmap rtb = new RenderTargetBitmap((int)(ctrl.ActualWidth / 96 * 200), (int)(ctrl.ActualHeight / 96 * 200), 200d, 200d, PixelFormats.Pbgra32);
            rtb.Render(ctrl);

            using (var stream = new RecyclableMemoryStream(new RecyclableMemoryStreamManager()))
            {
                PngBitmapEncoder encoder = new PngBitmapEncoder();
                encoder.Frames.Add(BitmapFrame.Create(rtb));
                encoder.Save(stream);

                // Rewinds the stream so the decoder reads the PNG from its start.
                stream.Position = 0;
                using (var decoded = new System.Drawing.Bitmap(stream))
                {
                    // Copying detaches the result from the stream, because a GDI+ bitmap built
                    // from a stream needs that stream to stay open for its lifetime.
                    ResultImage = new System.Drawing.Bitmap(decoded);
                }
            }

            this.DialogResult = true;
            this.Close();
        }
    }
}
