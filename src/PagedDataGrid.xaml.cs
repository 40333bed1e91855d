/*
 * Pages a DataTable through a grid, showing DataCountPerPage rows at a time. Assigning
 * MyDataSource computes the page count, fills the comboGoTo page picker with the numbers 1 to that
 * count and selects the first page. Every way of moving between pages (the first, previous, next
 * and last commands or picking a number) ends in a comboGoTo selection change. Its handler reads
 * the page number back from the picked item and has RefreshPage copy that slice of rows into an
 * empty clone of the table bound to the grid. Selecting a grid row sends the column headers and
 * the row to hostPanel's SetMyData.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Data;
using System.Collections.Generic;
using System.Windows.Input;


namespace PagedDataGridControls
{
    /// <summary>
    /// PagedDataGrid.xaml 的交互逻辑
    /// </summary>
    public partial class PagedDataGrid : UserControl
    {
        /// <summary>
        /// No default is given, so the integer property starts at 0 until a data source is
        /// assigned.
        /// </summary>
        public static readonly DependencyProperty AllRowCountProperty =
        DependencyProperty.Register("AllRowCount", typeof(int), typeof(PagedDataGrid),
                new UIPropertyMetadata());

        /// <summary>
        /// Used as a divisor when a data source is assigned, so a value of 0 makes that assignment
        /// throw DivideByZeroException.
        /// </summary>
        public static readonly DependencyProperty DataCountPerPageProperty =
        DependencyProperty.Register("DataCountPerPage", typeof(int), typeof(PagedDataGrid),
                new UIPropertyMetadata(1000));

        /// <summary>
        /// CurrentPosition is the 1-based page on display, or 0 when the table has no rows;
        /// AllPosition is the total page count.
        /// </summary>
        private int CurrentPosition { get; set; }
        private int AllPosition { get; set; }
        public int AllRowCount
        {
            get { return (int)this.GetValue(AllRowCountProperty); }
            set { this.SetValue(AllRowCountProperty, value); }
        }
        public int DataCountPerPage
        {
            get { return (int)this.GetValue(DataCountPerPageProperty); }
            set { this.SetValue(DataCountPerPageProperty, value); }
        }
        private DataTable MyDataContext { get; set; }
        /// <summary>
        /// Each read builds a new Clone: the same columns and constraints with no rows; it throws
        /// if no data source has been assigned yet.
        /// </summary>
        private DataTable MyTempContext => MyDataContext.Clone();
        public object MyDataSource
        {
            get { return this.MyDataContext; }
            set
            {
                // A value that is not a DataTable throws InvalidCastException here, and null fails
                // on the Rows access just below.
                this.MyDataContext = (DataTable)value;
                this.AllRowCount = MyDataContext.Rows.Count;
                // Ceiling division, for example 2500 rows at 1000 per page gives 2 full pages plus
                // a remainder of 500, so 3 pages, while exactly 2000 rows gives 2.
                this.AllPosition = AllRowCount / DataCountPerPage;
                if (MyDataContext.Rows.Count % DataCountPerPage > 0)
                {
                    AllPosition += 1;
                }
                this.txtPageCount.Text = AllPosition.ToString();
                // Clearing drops the old selection; the SelectionChanged raised by that carries no
                // added items, so comboGoTo_SelectionChanged ignores it.
                this.comboGoTo.Items.Clear();
                for (int i = 1; i <= AllPosition; i++)
                {
                    ComboBoxItem item = new ComboBoxItem();
                    item.Content = i;
                    this.comboGoTo.Items.Add(item);
                }
                // Selecting the first picker item raises comboGoTo_SelectionChanged, which loads
                // page 1; with no rows the grid shows the empty table and CurrentPosition is 0.
                if (AllRowCount > 0)
                {
                    this.CurrentPosition = 1;
                    // Because Clear removed the selection, setting index 0 is a real change and
                    // raises the event that loads page 1, even if page 1 was shown before.
                    this.comboGoTo.SelectedIndex = 0;
                }
                else
                {
                    this.CurrentPosition = 0;
                    this.dataGrid.DataContext = this.MyTempContext;
                }
            }
        }
        /// <summary>
        /// Only unbinds the grid; MyDataContext, the page numbers and the picker keep their state,
        /// so the navigation commands can still run.
        /// </summary>
        public void ResetMyDataSource() {
            this.dataGrid.DataContext = null;
        }
        private RoutedUICommand nextCmd = new RoutedUICommand();
        private RoutedUICommand previousCmd = new RoutedUICommand();
        private RoutedUICommand lastCmd = new RoutedUICommand();
        private RoutedUICommand firstCmd = new RoutedUICommand();
        public PagedDataGrid()
        {
            this.InitializeComponent();
            // The bindings live on the control itself, so the routed commands raised by its own
            // buttons reach these handlers.
            this.CommandBindings.Add(new CommandBinding(nextCmd, nextCmd_Executed, nextCmd_CanExecuted));
            this.CommandBindings.Add(new CommandBinding(previousCmd, previousCmd_Executed, previousCmd_CanExecuted));
            this.CommandBindings.Add(new CommandBinding(lastCmd, lastCmd_Executed, lastCmd_CanExecuted));
            this.CommandBindings.Add(new CommandBinding(firstCmd, firstCmd_Executed, firstCmd_CanExecuted));
            this.butFirst.Command = firstCmd;
            this.butNext.Command = nextCmd;
            this.butLast.Command = lastCmd;
            this.butPrevious.Command = previousCmd;
            // Registering the name makes hostPanel findable by name in this control's namescope,
            // for example through FindName.
            this.RegisterName("hostPanel",this.hostPanel);
        }
               
        private void firstCmd_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            this.CurrentPosition = 1;
            // The page loads only through the SelectionChanged this raises; if the picker already
            // shows that index, no event fires and no refresh happens.
            this.comboGoTo.SelectedIndex = this.CurrentPosition - 1;
        }
        private void RefreshPage()
        {
            var newtable = this.MyTempContext;
            // Covers indexes (page - 1) * size up to page * size - 1, for example page 3 at 1000
            // per page gives 2000 to 2999; stopping at AllRowCount ends the last, partial page, so
            // with 2500 rows page 3 copies 2000 to 2499.
            for (int Index = (CurrentPosition - 1) * DataCountPerPage; Index < CurrentPosition * DataCountPerPage; Index++)
            {
                if (Index == AllRowCount)
                {
                    break;
                }
                var newRow = newtable.NewRow();
                // The page holds copied rows, so edits made in the grid change this copy and not
                // MyDataContext.
                newRow.ItemArray = this.MyDataContext.Rows[Index].ItemArray;
                newtable.Rows.Add(newRow);
            }
            // Clearing first drops the previous page's bindings before the new table is bound.
            this.dataGrid.DataContext = null;
            this.dataGrid.DataContext = newtable;
        }
        private void firstCmd_CanExecuted(object sender, CanExecuteRoutedEventArgs e)
        {
            if (this.MyDataContext == null)
            {
                e.CanExecute = false;
                return;
            }
            // First and previous are enabled only past page 1, so with no rows (CurrentPosition 0)
            // both stay disabled.
            if (this.CurrentPosition > 1)
            {
                e.CanExecute = true;
            }
            else
            {
                e.CanExecute = false;
            }
        }

        private void lastCmd_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            this.CurrentPosition = this.AllPosition;
            this.comboGoTo.SelectedIndex = this.CurrentPosition - 1;
        }

        private void lastCmd_CanExecuted(object sender, CanExecuteRoutedEventArgs e)
        {
            if (this.MyDataContext == null)
            {
                e.CanExecute = false;
                return;
            }
            // With no rows CurrentPosition and AllPosition are both 0, so last and next are
            // disabled too.
            if (this.CurrentPosition == AllPosition)
            {
                e.CanExecute = false;
            }
            else
            {
                e.CanExecute = true;
            }
        }

        private void nextCmd_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // nextCmd_CanExecuted allows this only while CurrentPosition is below AllPosition, so
            // the new index stays within the picker's items.
            this.CurrentPosition += 1;
            this.comboGoTo.SelectedIndex = this.CurrentPosition - 1;
        }

        private void nextCmd_CanExecuted(object sender, CanExecuteRoutedEventArgs e)
        {
            if (this.MyDataContext == null)
            {
                e.CanExecute = false;
                return;
            }
            if (this.CurrentPosition == AllPosition)
            {
                e.CanExecute = false;
            }
            else
            {
                e.CanExecute = true;
            }
        }

        private void previousCmd_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // previousCmd_CanExecuted allows this only above page 1, so the resulting index is at
            // least 0.
            this.CurrentPosition -= 1;
            this.comboGoTo.SelectedIndex = this.CurrentPosition - 1;
        }

        private void previousCmd_CanExecuted(object sender, CanExecuteRoutedEventArgs e)
        {
            if (this.MyDataContext == null)
            {
                e.CanExecute = false;
                return;
            }
            if (this.CurrentPosition > 1)
            {
                e.CanExecute = true;
            }
            else
            {
                e.CanExecute = false;
            }
        }

        private void comboGoTo_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (e.AddedItems.Count > 0)
                {
                    ComboBoxItem item = e.AddedItems[0] as ComboBoxItem;
                    // Picker item i holds the number i, so the parsed value is the selected index
                    // plus one; a parse failure or any error in RefreshPage is shown in a message
                    // box.
                    this.CurrentPosition = Int32.Parse(item.Content.ToString());
                    RefreshPage();
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void dataGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.AddedItems.Count > 0)
            {
                try
                {
                    // SetMyData pairs header i with row item i, so this relies on the selected
                    // cells listing every column of the row in column order.
                    var celllistobj = this.dataGrid.SelectedCells;
                    var headerlist = new List<string>();
                    foreach (var li in celllistobj) {                        
                        headerlist.Add(li.Column.Header.ToString());
                    }
                    // A selected item that is not a DataRowView gives null, and the resulting
                    // failure inside SetMyData is caught below and shown in a message box.
                    var drv = e.AddedItems[0] as DataRowView;
                    this.hostPanel.SetMyData(headerlist, drv);
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message);
                }
            }
        }

        private void dataGrid_PreviewMouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Any double-click inside the grid sets column3 to 800 pixels, and no code in this
            // control sets it back.
            this.column3.Width = new GridLength(800);

        }
    }
}
