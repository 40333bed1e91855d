/*
 * Shows one data row as a vertical list of label and value pairs, one pair per column. SetMyData
 * clears detailPanel, then for each column adds a horizontal row holding a fixed-width header
 * TextBlock and either a read-only TextBox with the value's text or, for byte-array values, an
 * Image decoded from those bytes. Sizes come from the dependency properties below and the
 * control's ActualWidth, read at the moment SetMyData runs, so changing them later does not resize
 * rows already built.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Data;
using System.Windows.Media.Imaging;
using System.IO;
using System.Windows.Media;

namespace PagedDataGridControls
{
    /// <summary>
    /// DetailView.xaml 的交互逻辑
    /// </summary>
    public partial class DetailView : UserControl
    {
        /// <summary>
        /// Registered with DetailView as owner type, so each of these properties can be
        /// registered only once per owner and name; the defaults are device-independent pixels.
        /// </summary>
        public static readonly DependencyProperty DetailHeaderWidthProperty
           = DependencyProperty.Register("DetailHeaderWidth", typeof(int), typeof(DetailView),
              new UIPropertyMetadata(100));
        public static readonly DependencyProperty DetailContentWidthProperty
           = DependencyProperty.Register("DetailContentWidth", typeof(int), typeof(DetailView),
              new UIPropertyMetadata(150));
        public static readonly DependencyProperty DetailContentHeightProperty
           = DependencyProperty.Register("DetailContentHeight", typeof(int), typeof(DetailView),
              new UIPropertyMetadata(150));
        public static readonly DependencyProperty DetailImageWidthProperty
           = DependencyProperty.Register("DetailImageWidth", typeof(int), typeof(DetailView),
              new UIPropertyMetadata(480));
        public static readonly DependencyProperty DetailImageHeightProperty
           = DependencyProperty.Register("DetailImageHeight", typeof(int), typeof(DetailView),
              new UIPropertyMetadata(360));

        /// <summary>
        /// Plain CLR wrapper over the dependency property; XAML bindings, styles and animations
        /// read and write the property through GetValue and SetValue directly, so logic added to
        /// these accessors would be skipped by them.
        /// </summary>
        public int DetailHeaderWidth
        {
            get { return (int)GetValue(DetailHeaderWidthProperty); }
            set { SetValue(DetailHeaderWidthProperty, value); }
        }
        public int DetailContentWidth
        {
            get { return (int)GetValue(DetailContentWidthProperty); }
            set { SetValue(DetailContentWidthProperty, value); }
        }
        public int DetailContentHeight
        {
            get { return (int)GetValue(DetailContentHeightProperty); }
            set { SetValue(DetailContentHeightProperty, value); }
        }
        public int DetailImageWidth
        {
            get { return (int)GetValue(DetailImageWidthProperty); }
            set { SetValue(DetailImageWidthProperty, value); }
        }
        public int DetailImageHeight
        {
            get { return (int)GetValue(DetailImageHeightProperty); }
            set { SetValue(DetailImageHeightProperty, value); }
        }

        public DetailView()
        {
            InitializeComponent();
        }

        public void SetMyData(List<string> headerList, DataRowView view)
        {
            // Removing the previous rows first means each call shows only the newly passed row
            // instead of appending below the last one.
            if (this.detailPanel.Children.Count > 0)
            {
                this.detailPanel.Children.RemoveRange(0, this.detailPanel.Children.Count);
            }
            
            // One display row per column of the underlying DataRow, in column order, so the loop
            // index also selects the matching header.
            for (int i = 0; i < view.Row.ItemArray.Count(); i++)
            {
                StackPanel panelRow = new StackPanel();
                panelRow.Margin = new Thickness(2, 2, 0, 0);
                panelRow.Orientation = System.Windows.Controls.Orientation.Horizontal;
                TextBlock txtHeader = new TextBlock();
                // headerList must have at least as many entries as the row has items; a shorter
                // list throws ArgumentOutOfRangeException here, which propagates to the caller.
                txtHeader.Text = headerList[i];
                txtHeader.Width = DetailHeaderWidth;
                panelRow.Children.Add(txtHeader);
                // Only an exact byte[] value is treated as an encoded image; DBNull and every
                // other type take the text branch and are shown through ToString().
                if (view.Row.ItemArray[i].GetType() == typeof(System.Byte[]))
                {
                    var imageObj = view.Row.ItemArray[i] as System.Byte[];
                    if (imageObj != null)
                    {
                        MemoryStream stream = new MemoryStream(imageObj);
                        stream.Seek(0, System.IO.SeekOrigin.Begin);

                        BitmapImage imageSource = new BitmapImage();
                        // StreamSource may only be set between BeginInit and EndInit.
                        imageSource.BeginInit();
                        imageSource.StreamSource = stream;
                        imageSource.EndInit();

                        Image imgControl = new Image();
                        // Image width follows the panel's current rendered width less 120, so it
                        // is fixed at the size seen when the row was selected; a panel narrower
                        // than 120 gives a width of 0.
                        imgControl.Width = Math.Max(0, this.ActualWidth- 120);
                        // Stretch.Fill scales the picture to exactly this width and height,
                        // ignoring its aspect ratio.
                        imgControl.Height = DetailImageHeight;
                        imgControl.Stretch = Stretch.Fill;
                        imgControl.Source = imageSource;
                        panelRow.Children.Add(imgControl);
                    }
                }
                else
                {
                    // Read-only but still a TextBox, so the value can be selected and copied;
                    // wrapping keeps long text inside the fixed DetailContentWidth.
                    TextBox txtContent = new TextBox();
                    txtContent.Width = DetailContentWidth;
                    txtContent.Text = view.Row.ItemArray[i].ToString();
                    txtContent.TextWrapping = TextWrapping.Wrap;
                    txtContent.IsReadOnly = true;
                    panelRow.Children.Add(txtContent);
                }                
                // Dock.Top stacks the rows downward in column order; the attached value only takes
                // effect when detailPanel is a DockPanel.
                DockPanel.SetDock(panelRow, Dock.Top);
                this.detailPanel.Children.Add(panelRow);
            }
        }
    }
}
