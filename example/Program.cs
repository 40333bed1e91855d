/*
 * Builds a 25-row table whose rows each hold an id, a name and the same PNG image, gives it to a
 * PagedDataGrid set to 10 per page, and runs that grid in a WPF window.
 */
using System;
using System.Data;
using System.IO;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using PagedDataGridControls;

namespace PagedDataGridExample
{
    public static class Program
    {
        /// <summary>
        /// WPF requires the thread that creates the Application and Window to be single-threaded
        /// apartment.
        /// </summary>
        [STAThread]
        public static void Main()
        {
            // A 16x16 red square, encoded as PNG so the detail view shows it as a picture.
            var pixels = new byte[16 * 16 * 4];
            for (int i = 0; i < pixels.Length; i += 4)
            {
                // Bgr32 stores each pixel as blue, green, red and an unused byte, so offset 2 is
                // red.
                pixels[i + 2] = 255;
            }
            var encoder = new PngBitmapEncoder();
            encoder.Frames.Add(BitmapFrame.Create(
                BitmapSource.Create(16, 16, 96, 96, PixelFormats.Bgr32, null, pixels, 16 * 4)));
            var png = new MemoryStream();
            encoder.Save(png);

            var table = new DataTable();
            table.Columns.Add("Id", typeof(int));
            table.Columns.Add("Name", typeof(string));
            table.Columns.Add("Picture", typeof(byte[]));
            for (int i = 1; i <= 25; i++)
            {
                // ToArray returns a new array on each call, so every row gets its own copy of the
                // PNG bytes.
                table.Rows.Add(i, "Name " + i, png.ToArray());
            }

            var grid = new PagedDataGrid();
            grid.DataCountPerPage = 10;
            grid.MyDataSource = table;
            new Application().Run(new Window { Title = "PagedDataGrid example", Content = grid });
        }
    }
}
