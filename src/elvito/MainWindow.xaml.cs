/*
 * Shows, compares, prints and exports test measurements in a WPF window with a LiveCharts plot.
 * _Measures holds the loaded measurements and _gridList the grid rows that getDevices builds from
 * them, matched by index, so every loop over one list indexes the other. With no row checked,
 * display draws the selected row alone. Checking rows through SelectRow or the header box overlays
 * them through display_stackedline and limits further checks to tests with the same setup.
 * NumOfSelectedCells counts the checked rows and decides which view, export and print path runs,
 * while the statistics report, CSV exports and print job all read the same shared lists.
 */
using System;
using System.Windows;
using LiveCharts;
using LiveCharts.Wpf;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.IO;
using System.Diagnostics;
using Microsoft.Win32;
using System.Collections.Generic;
using System.Globalization;
using System.ComponentModel;
using System.Windows.Input;
using System.Text.RegularExpressions;
using System.Windows.Shapes;
using LiveCharts.Geared;
using System.Text;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Markup;
using System.Linq;

namespace elvito
{
    /// <summary>
    /// Logika interakcji dla klasy MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window, INotifyPropertyChanged
    {
        /// <summary>
        /// Count of checked grid rows, raised by SelectRow and the header handler and lowered by
        /// MyCheckBoxHandler. Zero means the single-test view is active: dataGrid_SelectionChanged
        /// redraws only then, and display_stackedline draws nothing then.
        /// </summary>
        public int NumOfSelectedCells = 0;
        /// <summary>
        /// Full path of the last file chosen in the open dialog.
        /// </summary>
        public string _path = "";
        /// <summary>
        /// Text after the last backslash of _path; shown in status messages and in the footer of
        /// each printed page.
        /// </summary>
        public string VALVIVELFileNameOnly = "";
        /// <summary>
        /// Set to the window in the constructor, so other code can reach the running window through
        /// the class.
        /// </summary>
        public static MainWindow Instance;
        /// <summary>
        /// Result colours shared by the grid rows in getDevices and by the maximum label and limit
        /// lines in display: green within limits, red above the upper limit, blue below the lower
        /// limit.
        /// </summary>
        public Brush GreenColour = Brushes.Lime;
        public Brush RedColour = Brushes.Red;
        public Brush BlueColour = Brushes.DodgerBlue;
        /// <summary>
        /// Number format with a point as decimal separator and a space as group separator. It
        /// parses sample data and maxima and formats axis labels, whatever the machine's culture.
        /// </summary>
        NumberFormatInfo format;
        /// <summary>
        /// Same separators with two decimal places, which the "F" format in Xformat uses.
        /// </summary>
        NumberFormatInfo format2;
        /// <summary>
        /// Measurements in file order; entry i belongs to grid row _gridList[i].
        /// </summary>
        public List<ReadedData> _Measures;
        /// <summary>
        /// Grid rows for each measurement, holding check state, enabled flag and colour; getDevices
        /// rebuilds them.
        /// </summary>
        public List<gridList> _gridList;
        /// <summary>
        /// Row checked first in a selection; SelectRow compares the setup fields of every other row
        /// against it.
        /// </summary>
        public gridList FirstSelectedMeasurement;
        /// <summary>
        /// Index of the test shown in the single view; data-point export and the statistics
        /// fallback use it.
        /// </summary>
        public int _rowId;
        /// <summary>
        /// Number of rows getDevices builds. Selection handlers ignore grid indexes at or above it,
        /// so it must not exceed _Measures.Count.
        /// </summary>
        public int rowNumber;
        /// <summary>
        /// Path of the statistics report written by buttonStat_Click.
        /// </summary>
        public static string _tempFile;
        private List<int> _statFromList;
        private List<int> _statToList;
        /// <summary>
        /// Statistics inputs and results shared by buttonStat_Click, calcStat and
        /// printCalculatedRep; each report run overwrites them.
        /// </summary>
        public static int _statFromId;
        public static int _statToId;
        public static double _statLsl;
        public static double _statUsl;
        public static string _statDev;
        public static string _statMode;
        public static bool _statCh2Selected;
        public static int _statIn;
        public static int _statOver;
        public static int _statUnder;
        public static double _statAverage;
        public static double _statDeviation;
        public static double _statCpk;
        LiveCharts.Wpf.CartesianChart cart;
        ZoomingOptions _zoomingMode;
        bool _hover = false;
        string _fademessage = "";

        Microsoft.Win32.OpenFileDialog openFileDialog1;
        SaveFileDialog saveFileDialog;

        /// <summary>
        /// Property rows of the test last shown by display, grouped under a device heading and a
        /// test setup heading; PrintBatch prints them.
        /// </summary>
        public List<SideListData> SideItems;
        /// <summary>
        /// Unit names appended to axis labels by Yformat1 and Yformat2; display sets them.
        /// </summary>
        private string Unit1_text;
        private string Unit2_text;

        #region Printing        

        /// <summary>
        /// Prints the checked tests as a report. The first page carries the title, property table,
        /// chart snapshot and up to 20 result rows, and later pages up to 50 rows each. With
        /// nothing checked, the grid's selected row (or row 0) is checked through SelectRow and
        /// printed.
        /// </summary>
        private void PrintBatch(PrintDialog pd)
        {
            //Checking number of selected items:
            int NumberOfBatchItems = 0;
            // Counts checked rows among the grid's bound items, which are the _gridList rows once
            // a file is loaded.
            foreach (gridList item in dataGrid.ItemsSource)
            {
                if (item.CheckBox)
                {
                    ++NumberOfBatchItems;
                }
            }
            //If nothing to print than print selectetd one:
            if (NumberOfBatchItems == 0)
            {
                // An index of -1 means no row is selected, and row 0 is used instead.
                if (dataGrid.SelectedIndex < 0)
                {
                    dataGrid.SelectedIndex = 0;
                }
                // SelectRow checks the row and raises NumOfSelectedCells. As the first check, it
                // also disables rows with another setup. The row stays checked after printing.
                SelectRow(dataGrid.SelectedIndex, false);
                NumberOfBatchItems = 1;
            }

            // PrintedRows counts result rows placed so far; NumOfPages is printed in each footer.
            int PrintedRows = 0;
            int NumOfPages = 1;
            // The first page holds 20 rows and each later page 50, so the page count is (items -
            // 20) / 50 + 1, rounded up. With 95 items, 75 / 50 + 1 = 2.5 gives 3 pages of 20, 50
            // and 25 rows; 70 items give exactly 2; 20 or fewer stay at 1.
            double tempCalc = ((double)NumberOfBatchItems - 20) / 50 + 1;
            if (tempCalc > 1)
            {
                // Adding 0.9999 before truncating moves any fraction of 0.0001 or more up to the
                // next whole page, e.g. 21 items give 1.02 and so 2 pages.
                NumOfPages = (int)(tempCalc + 0.9999);
            }

            // Current page number for the footer, starting at 1.
            int Idx = 1;
            FixedDocument fixedDocument = new FixedDocument();

            // A4 size:
            fixedDocument.DocumentPaginator.PageSize = new Size(792, 1122);

            // Adding web-like header
            FixedPage firstFixedPage = new FixedPage();
            // Pages take the paginator size, 792 by 1122 device-independent units of 1/96 inch,
            // about 8.25 by 11.69 inches.
            firstFixedPage.Width = fixedDocument.DocumentPaginator.PageSize.Width;
            firstFixedPage.Height = fixedDocument.DocumentPaginator.PageSize.Height;

            // Logo initialization
            Image image = PrintFunctions.PrintLogo();

            //Bottom line initialization
            Rectangle rectangle = PrintFunctions.PrintBottomLine(false);

            //Bottom texts initialization
            Grid BottomTextGrid = PrintFunctions.PrintBottomTexts(VALVIVELFileNameOnly, Idx, NumOfPages, false);

            //Date in the corner initialization
            TextBlock date = PrintFunctions.PrintDate(false);

            //Signature fields initialization
            Grid signatureGrid = PrintFunctions.PrintSignatureFields(false);

            //First page
            firstFixedPage.Children.Add(image);
            firstFixedPage.Children.Add(rectangle);
            firstFixedPage.Children.Add(BottomTextGrid);

            //Page header
            Grid title = PrintFunctions.PrintTitle("VALVIVEL Test report", false);
            firstFixedPage.Children.Add(title);

            // Stacks the property table, the chart image and the result table in the three rows of
            // one grid.
            Grid data1 = new Grid();
            //3 rows defined.
            data1.RowDefinitions.Add(new RowDefinition() { });
            data1.RowDefinitions.Add(new RowDefinition() { });
            data1.RowDefinitions.Add(new RowDefinition() { });


            //Print left property table
            Grid DeviceDataTable = PrintFunctions.PrintBatchDataTable(SideItems);
            Grid.SetRow(DeviceDataTable, 0);
            data1.Children.Add(DeviceDataTable);
            Grid.SetRow(DeviceDataTable, 0);

            //Make chart image.
            // The chart width leaves 48 units on each side, matching the image margin.
            Image img = ConvertUIElementToImage(chartGrid, firstFixedPage.Width - 96);

            //Add image
            img.Margin = new Thickness(48, 20, 48, 0);
            // The chart image sits in row 1, under the property table.
            Grid.SetRow(img, 1);
            data1.Children.Add(img);

            // PrintedRows counts result rows placed so far. NextRow is the list
            // position where the next page's rows start.
            Grid ResultTable;
            int NextRow = 0;
            // With more than 20 results, the first page takes 20 and the rest go to later pages.
            if (NumberOfBatchItems > 20)
            {
                ResultTable = PrintFunctions.PrintResults(new Thickness(48, 20, 48, 0), ref NextRow, 20);
                PrintedRows = 20;
            }
            else
            {
                ResultTable = PrintFunctions.PrintResults(new Thickness(48, 20, 48, 0), ref NextRow, NumberOfBatchItems);
                PrintedRows = NumberOfBatchItems;
            }
            Grid.SetRow(ResultTable, 2);
            data1.Children.Add(ResultTable);
            // Measuring with unbounded space and then arranging at the desired size lays out the
            // grid at its natural size before it is placed on the page.
            data1.Measure(new System.Windows.Size(double.MaxValue, double.MaxValue));

            Size size = data1.DesiredSize;

            data1.Arrange(new Rect(new System.Windows.Point(0, 0), size));
            data1.UpdateLayout();

            firstFixedPage.Children.Add(data1);


            // Date and signature fields go only on the last page; when every row fits on the first
            // page, that page is the last.
            if (NumberOfBatchItems == PrintedRows)
            {
                firstFixedPage.Children.Add(date);
                firstFixedPage.Children.Add(signatureGrid);
            }

            //Adding my first page to Pagecontent class.
            PageContent pageContent1 = new PageContent();
            ((IAddChild)pageContent1).AddChild(firstFixedPage);
            //Adding my first page to document.
            fixedDocument.Pages.Add(pageContent1);

            // Each pass builds one more page of up to 50 rows, with a top margin of 90, and a
            // footer carrying the next page number. The pass that places the remaining rows also
            // adds the date and signature, so those single elements end up on exactly one page.
            while (NumberOfBatchItems > PrintedRows)
            {
                FixedPage nextFixedPage = new FixedPage();

                nextFixedPage.Width = fixedDocument.DocumentPaginator.PageSize.Width;
                nextFixedPage.Height = fixedDocument.DocumentPaginator.PageSize.Height;

                ++Idx;

                // Logo initialization
                image = PrintFunctions.PrintLogo();

                //Bottom line initialization
                rectangle = PrintFunctions.PrintBottomLine(false);
                //Bottom texts initialization
                BottomTextGrid = PrintFunctions.PrintBottomTexts(VALVIVELFileNameOnly, Idx, NumOfPages, false);

                //Next page
                nextFixedPage.Children.Add(image);
                nextFixedPage.Children.Add(rectangle);
                nextFixedPage.Children.Add(BottomTextGrid);


                // With more than 50 rows left, this page is full and another pass follows.
                // Example: 95 items leave 75 after page 1, so page 2 takes 50 and page 3 the last
                // 25.
                if ((NumberOfBatchItems - PrintedRows) > 50)
                {
                    ResultTable = PrintFunctions.PrintResults(new Thickness(48, 90, 48, 0), ref NextRow, 50);
                    PrintedRows = PrintedRows + 50;
                    nextFixedPage.Children.Add(ResultTable);
                }
                else
                {
                    ResultTable = PrintFunctions.PrintResults(new Thickness(48, 90, 48, 0), ref NextRow, NumberOfBatchItems - PrintedRows);
                    PrintedRows = NumberOfBatchItems;

                    nextFixedPage.Children.Add(ResultTable);
                    nextFixedPage.Children.Add(date);
                    nextFixedPage.Children.Add(signatureGrid);
                }

                //Adding this page to Pagecontent class.
                PageContent pageContent2 = new PageContent();
                ((IAddChild)pageContent2).AddChild(nextFixedPage);
                //Adding this page to document.
                fixedDocument.Pages.Add(pageContent2);
            }
            // Sends the whole document as one print job named VALVIVEL_Test_Report.
            pd.PrintDocument(fixedDocument.DocumentPaginator, "VALVIVEL_Test_Report");
        }

        
        // Converting to the PNG image.
        public static Image ConvertUIElementToImage(FrameworkElement element, double pageWidth)
        {
            //Get original w/h propotion:		            
            double OriginalWidth = element.ActualWidth;
            // Renders an already laid-out element into a bitmap that displays pageWidth wide with
            // the element's aspect ratio. ActualWidth and ActualHeight must be non-zero, because
            // their ratio scales every size below.
            double OriginalHeight = element.ActualHeight;

            //Calc propotion:
            double Propotion = OriginalWidth / OriginalHeight;

            // The bitmap is Propotion * pageWidth by pageWidth pixels (the second expression
            // reduces to pageWidth) at Propotion * 96 dpi. It therefore displays at pageWidth by
            // pageWidth / Propotion units, at Propotion times screen resolution. Example: an 800
            // by 400 chart with pageWidth 696 gives Propotion 2 and 1392 by 696 pixels at 192 dpi,
            // shown as 696 by 348.
            RenderTargetBitmap bmp = new RenderTargetBitmap((int)System.Math.Round(Propotion * pageWidth), (int)System.Math.Round(Propotion * (pageWidth / (OriginalWidth / OriginalHeight))), Propotion * 96, Propotion * 96, PixelFormats.Default);

            DrawingVisual dv = new DrawingVisual();

            using (DrawingContext dc = dv.RenderOpen())
            {
                // A VisualBrush paints the element's current look, scaled into a rectangle of
                // pageWidth by pageWidth / Propotion, which fills the bitmap's display size.
                VisualBrush vb = new VisualBrush(element);
                dc.DrawRectangle(vb, null,
                    new Rect(new System.Windows.Point(), new Size(pageWidth, pageWidth / (OriginalWidth / OriginalHeight))));
            }

            // Rendering copies the drawing into the bitmap once, so later changes to the chart do
            // not reach the image.
            bmp.Render(dv);

            Image image = new Image();
            image.Source = bmp;

            return image;
        }
        #endregion

        /// <summary>
        /// Sets up the lists, dialogs and number formats, then leaves the chart hidden and the grid
        /// disabled until a file is loaded.
        /// </summary>
        public MainWindow()
        {
            // InitializeComponent creates the named XAML controls, so it must come before any use
            // of Chart, dataGrid or the menu items below.
            InitializeComponent();
            Instance = this;
            _Measures = new List<ReadedData>();
            // The series collection stays empty until display or display_stackedline fills it.
            SeriesCollection = new SeriesCollection();
            cart = new LiveCharts.Wpf.CartesianChart();
            openFileDialog1 = new OpenFileDialog();
            saveFileDialog = new SaveFileDialog();

            _rowId = 0;
            rowNumber = 0;
            // Parsing with these explicit separators keeps point-decimal data readable on machines
            // whose culture uses a comma.
            format = new NumberFormatInfo();
            format.NegativeSign = "-";
            format.NumberDecimalSeparator = ".";
            format.NumberGroupSeparator = " ";

            format2 = new NumberFormatInfo();
            format2.NegativeSign = "-";
            format2.NumberDecimalSeparator = ".";
            format2.NumberGroupSeparator = " ";
            format2.NumberDecimalDigits = 2;
            _statFromList = new List<int>();
            _statToList = new List<int>();
            // The chart becomes visible in display, and the grid is enabled in enableControlls.
            Chart.Visibility = System.Windows.Visibility.Hidden;
            dataGrid.IsEnabled = false;

            startUp();
        }
        /// <summary>
        /// Export and print stay disabled until enableControlls runs; zoom starts checked, which
        /// ZoomHandle maps to zooming on both axes.
        /// </summary>
        void startUp()
        {
            menuExp.IsEnabled = false;
            btnPrint.IsEnabled = false;
            ZoomCheckBox.IsChecked = true;
        }
        /// <summary>
        /// Opens an export file chosen by the user, hands it to LoadfromXMl and reports the outcome
        /// in the status bar.
        /// </summary>
        private void button_Click(object sender, RoutedEventArgs e)
        {
            // The filter accepts both .xml and .stslc files.
            openFileDialog1.Filter = "VALVIVEL export file|*.xml;*.stslc";
            openFileDialog1.Title = "Select an export File";

            if (openFileDialog1.ShowDialog() == true)                       // Display OpenFileDialog by calling ShowDialog method 

            {
                _path = openFileDialog1.FileName;
                // Keeps the text after the last backslash, e.g. "data\run.xml" gives "run.xml".
                // With no backslash, LastIndexOf returns -1 and the whole path is kept.
                VALVIVELFileNameOnly = _path.Substring(_path.LastIndexOf('\\') + 1);

                LoadfromXMl loadXML = new LoadfromXMl();
                bool success = loadXML.Load(_path);
                // The check count is reset whatever the load result, matching the unchecked rows
                // getDevices builds.
                NumOfSelectedCells = 0;
                if (success == true)
                {
                    UpdateStatusBar(new MyStatusBar(VALVIVELFileNameOnly + " opened successfully", Brushes.LightGreen));
                }
                else
                {
                    UpdateStatusBar(new MyStatusBar(VALVIVELFileNameOnly + " open error", Brushes.LightYellow));
                }
            }
        }

        /// <summary>
        /// Exports every loaded test as CSV rows.
        /// </summary>
        private void buttonExp_Click(object sender, RoutedEventArgs e)
        {
            saveFileDialog.Filter = "csv file (*.csv)|*.csv";

            if(saveFileDialog.ShowDialog() == true)
            {
                exportData(saveFileDialog, false);
            }
        }
        /// <summary>
        /// Exports only checked tests; with none checked, exportData checks the selected row first.
        /// </summary>
        private void buttonExpSelected_Click(object sender, RoutedEventArgs e)
        {
            saveFileDialog.Filter = "csv file (*.csv)|*.csv";

            if (saveFileDialog.ShowDialog() == true)
            {
                exportData(saveFileDialog, true);
            }
        }
        /// <summary>
        /// Exports the sample points of the test in the single view (_rowId), not of the checked
        /// tests.
        /// </summary>
        private void buttonExpData_Click(object sender, RoutedEventArgs e)
        {
            saveFileDialog.Filter = "csv file (*.csv)|*.csv";

            if (saveFileDialog.ShowDialog() == true)
            {
                exportDataPoints(_Measures[_rowId],saveFileDialog);
            }
        }
        /// <summary>
        /// Writes the statistics report of the checked tests, or of the test shown when none is
        /// checked, to a new temporary file and opens it. The setup filter keeps the checked tests
        /// to one device, mode, unit and set of limits, so the first one gives them.
        /// </summary>
        private void buttonStat_Click(object sender, RoutedEventArgs e)
        {
            List<ReadedData> list = new List<ReadedData>();
            // Loops by _Measures index and reads the check box of the matching _gridList row.
            for (int i = 0; i < _Measures.Count; ++i)
            {
                if (_gridList[i].CheckBox)
                    list.Add(_Measures[i]);
            }
            // With no test checked, the report covers only the test in the single view.
            if (list.Count == 0)
                list.Add(_Measures[_rowId]);

            // A limit that fails to parse counts as 0, as in display().
            double.TryParse(list[0].lower, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out _statLsl);
            double.TryParse(list[0].upper, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out _statUsl);
            // Device, mode and channel choice come from the first test. A ch2selected value of "1"
            // makes every statistic use channel 2 maxima.
            _statDev = list[0].device;
            _statMode = list[0].mode;
            _statCh2Selected = list[0].ch2selected == "1";

            // GetTempFileName creates an empty file, which printCalculatedRep then appends to.
            _tempFile = CreateTmpFile();
            // calcStat must run first, because the report prints the counts, average, deviation
            // and Cpk that it stores in the static fields.
            calcStat(list);
            printCalculatedRep(_tempFile, list);
            try
            {
                // A temporary file's extension has no program of its own.
                Process.Start("notepad.exe", _tempFile);
            }
            catch { }
        }
        /// <summary>
        /// Shows the print dialog and prints only when it returns true; a null result counts as
        /// cancel.
        /// </summary>
        private void buttonPrnt_Click(object sender, RoutedEventArgs e)
        {
            PrintDialog pd = new PrintDialog();

            if ((pd.ShowDialog().GetValueOrDefault()))
            {
                PrintBatch(pd);
            }
        }
        private void Zoom_Checked(object sender, RoutedEventArgs e)
        {
            ZoomHandle(sender as CheckBox);
        }

        private void Zoom_Unchecked(object sender, RoutedEventArgs e)
        {
            ZoomHandle(sender as CheckBox);
        }
        /// <summary>
        /// Checked allows zooming on both axes; unchecked allows zooming only along the time axis.
        /// </summary>
        private void ZoomHandle(CheckBox checkBox)
        {
            var value = checkBox.IsChecked.Value;
            if (value)
                Chart.Zoom = LiveCharts.ZoomingOptions.Xy;
            else
                Chart.Zoom = LiveCharts.ZoomingOptions.X;
        }

        private void Hover_Checked(object sender, RoutedEventArgs e)
        {
            HoverHandle(sender as CheckBox);
        }

        private void Hover_Unchecked(object sender, RoutedEventArgs e)
        {
            HoverHandle(sender as CheckBox);
        }

        /// <summary>
        /// Turns hover highlighting and the data tooltip on or off together.
        /// </summary>
        private void HoverHandle(CheckBox checkBox)
        {
            var value = checkBox.IsChecked.Value;

            Chart.Hoverable = value;

            if (value)
                Chart.DataTooltip.Visibility = System.Windows.Visibility.Visible;
            else
                Chart.DataTooltip.Visibility = System.Windows.Visibility.Hidden;
        }

        /// <summary>
        /// Shows the double-clicked row alone, even while rows are checked. Indexes outside 0 to
        /// rowNumber - 1, such as -1 for no selection, are ignored.
        /// </summary>
        private void datagrid_row_doubleClicked(object sender, EventArgs e)
        {
            if (dataGrid.SelectedIndex >= rowNumber || dataGrid.SelectedIndex < 0)
                return;

            _rowId = dataGrid.SelectedIndex;
            display(dataGrid.SelectedIndex);
        }
        /// <summary>
        /// Dispatches the header check box click by its new state.
        /// </summary>
        private void MyCheckBoxHeaderHandler(object sender, EventArgs e)
        {
            if (HeaderCheckBox.IsChecked.Value)
            {
                MyCheckBoxHeaderHandlerChecked(sender, e);
            }
            else
            {

                MyCheckBoxHeaderHandlerUnChecked(sender, e);
            }

        }
        private void MyCheckBoxHeaderHandlerChecked(object sender, EventArgs e)
        {
            //Only selected items (up to 50)

            if (NumOfSelectedCells > 0)
            {
                // With some rows already checked, further enabled rows are checked in grid order.
                // The count is tested after each row, so the loop stops once the count reaches 50
                // or more.
                foreach (gridList item in _gridList)
                {
                    if (item.IsRowEnabled && !item.CheckBox)
                    {

                        item.CheckBox = true;
                        NumOfSelectedCells++;
                    }
                    if (NumOfSelectedCells >= 50)
                        break;
                }
            }
            else
            {
                // With nothing checked yet, SelectRow checks row 0 first. That also disables rows
                // whose setup differs from row 0, so the fill below adds only matching rows.
                // Example: 120 matching rows give row 0 plus the next 49.
                SelectRow(0, false);
                foreach (gridList item in _gridList)
                {
                    if (item.IsRowEnabled && !item.CheckBox)
                    {

                        item.CheckBox = true;
                        NumOfSelectedCells++;
                    }
                    if (NumOfSelectedCells >= 50)
                        break;
                }
            };
            // Setting ItemsSource to null and back makes the grid rebuild its rows, so the changed
            // check, visibility and enabled values appear.
            dataGrid.ItemsSource = null;
            dataGrid.ItemsSource = _gridList;

            // Redraws the chart as an overlay of all checked tests.
            display_stackedline();
        }
        /// <summary>
        /// Clears every check, re-enables every row and returns to the single view of row 0.
        /// </summary>
        private void MyCheckBoxHeaderHandlerUnChecked(object sender, EventArgs e)
        {
            foreach (gridList item in _gridList)
            {
                item.CheckBox = false;
                item.CheckBoxVisibility = Visibility.Visible;
                item.IsRowEnabled = true;
            }

            NumOfSelectedCells = 0;
            dataGrid.ItemsSource = null;
            dataGrid.ItemsSource = _gridList;
            _rowId = 0;
            display(_rowId);
        }
        private void MyCheckBoxHandler(object sender, EventArgs e)
        {
            // Row index of the clicked check box; stays 0 if no row Id matches.
            int selected_rowId = 0;
            bool SelectMore;

            try
            {
                // Finds the row by the Id of the check box's bound row, because the clicked check
                // box need not be in the grid's selected row. A sender that is not a check box
                // bound to a gridList throws here, and the grid selection is used instead.
                CheckBox currentCheckBox = (CheckBox)sender;
                gridList gr = (gridList)currentCheckBox.DataContext;
                for (int i = 0; i < _gridList.Count; ++i)
                {
                    if (_gridList[i].Id == gr.Id)
                    {
                        selected_rowId = i;
                        break;
                    }
                }
            }
            catch
            {
                selected_rowId = dataGrid.SelectedIndex;

            }

            SelectMore = false;
            // Holding either Shift key makes this a range selection.
            if (Keyboard.IsKeyDown(Key.LeftShift) || Keyboard.IsKeyDown(Key.RightShift))
            {
                SelectMore = true;
            }
            // Clicking a checked row unchecks it.
            if (_gridList[selected_rowId].CheckBox)
            {
                _gridList[selected_rowId].CheckBox = false;
                NumOfSelectedCells--;
                // When the last check is removed, the header box clears, every row is enabled
                // again and the chart returns to the single view of this row.
                if (NumOfSelectedCells == 0)
                {
                    HeaderCheckBox.IsChecked = false;
                    foreach (gridList item in _gridList)
                    {
                        item.CheckBoxVisibility = Visibility.Visible;
                        item.IsRowEnabled = true;
                    }
                    dataGrid.ItemsSource = null;
                    dataGrid.ItemsSource = _gridList;
                    display(selected_rowId);
                }
            }
            else
            {
                // Clicking an unchecked row checks it, as a range when Shift is held.
                SelectRow(selected_rowId, SelectMore);
            }

            // With rows still checked this redraws the overlay; with none it draws nothing, and
            // the single view from display stays.
            display_stackedline();
        }
        /// <summary>
        /// Checks one row and keeps NumOfSelectedCells in step. The first check sets the setup
        /// filter; later checks may extend a Shift range.
        /// </summary>
        private void SelectRow(int selected_rowId, bool SelectMore)
        {
            _gridList[selected_rowId].CheckBox = true;
            NumOfSelectedCells++;
            // The header box shows checked once two or more rows are checked.
            if (NumOfSelectedCells > 1)
            {
                HeaderCheckBox.IsChecked = true;
            }
            // On the first check, every row whose calibration dates, device, frequency, mode,
            // units or limit strings differ from this row is hidden and disabled. Later checks
            // therefore stay within one setup; the row always matches itself.
            if (NumOfSelectedCells == 1)
            {
                FirstSelectedMeasurement = _gridList[selected_rowId];
                foreach (gridList item in _gridList)
                {
                    //If measured object parameters mismatch - disable selection
                    if (item.CalDate != FirstSelectedMeasurement.CalDate ||
                        item.Device != FirstSelectedMeasurement.Device ||
                        item.Freq != FirstSelectedMeasurement.Freq ||
                        item.SetDate != FirstSelectedMeasurement.SetDate ||
                        item.Test_mode != FirstSelectedMeasurement.Test_mode ||
                        item.Unit1 != FirstSelectedMeasurement.Unit1 ||
                        item.Unit1_2 != FirstSelectedMeasurement.Unit1_2 ||
                        item.Unit2 != FirstSelectedMeasurement.Unit2 ||
                        item.Unit2_2 != FirstSelectedMeasurement.Unit2_2 ||
                        item.Lower != FirstSelectedMeasurement.Lower ||
                        item.Upper != FirstSelectedMeasurement.Upper)
                    {
                        item.CheckBoxVisibility = Visibility.Hidden;
                        item.IsRowEnabled = false;
                    }
                }
                // Rebinding makes the hidden check boxes and disabled rows appear.
                dataGrid.ItemsSource = null;
                dataGrid.ItemsSource = _gridList;
            }
            else
            {
                // Without Shift, only the clicked row is added.
                if (SelectMore)
                {
                    bool select_started = false;
                    bool select_started2 = false;
                    // Walking up from the bottom, the lowest checked row starts the range, and
                    // every unchecked row above it that the setup filter left enabled is checked
                    // until the next checked row. With row 3 checked, a shift-click on row 7 checks
                    // rows 6, 5 and 4 and raises the count by 3.
                    for (int i = _gridList.Count - 1; i >= 0; --i)
                    {
                        if (!select_started)
                        {
                            if (_gridList[i].CheckBox)
                            {
                                select_started = true;
                            }
                        }
                        else
                        {
                            if (!_gridList[i].CheckBox)
                            {
                                if (_gridList[i].IsRowEnabled)
                                {
                                    _gridList[i].CheckBox = true;
                                    NumOfSelectedCells++;
                                }
                            }
                            else
                            {
                                break;
                            }
                        }
                    }
                    for (int i = _gridList.Count - 1; i >= 0; --i)
                    {
                        if (!select_started2)
                        {
                            if (_gridList[i].CheckBox)
                            {
                                select_started2 = true;
                            }
                        }
                        else
                        {
                            if (!_gridList[i].CheckBox)
                            {
                                if (_gridList[i].IsRowEnabled)
                                {
                                    _gridList[i].CheckBox = true;
                                    NumOfSelectedCells++;
                                }
                            }
                            else
                            {
                                break;
                            }
                        }
                    }

                    // Rebinding shows the rows checked by the range.
                    dataGrid.ItemsSource = null;
                    dataGrid.ItemsSource = _gridList;
                }
            }
        }
        /// <summary>
        /// Overlays all checked tests on the chart: one CH1 series per test, plus a faint CH2
        /// series for two-channel tests. Both Y axes are sized to fit the largest of them. Does
        /// nothing while no row is checked.
        /// </summary>
        private void display_stackedline()
        {
            if (NumOfSelectedCells > 0)
            {
                // The single-test labels are cleared, since they describe one test only.
                labelid.Content = "";
                labelcomment.Content = "";
                labeldate.Content = "";

                SeriesCollection.Clear();

                // Set custom parameters when the commandTest not selected
                ZoomingMode = LiveCharts.ZoomingOptions.X;
                hover = false;
                // NaN returns these axis limits to automatic scaling; axis1 and axis2 are set
                // again below.
                Chart.AxisX[0].MinValue = double.NaN;
                Chart.AxisX[0].MaxValue = double.NaN;
                Chart.AxisY[0].MinValue = double.NaN;
                Chart.AxisY[0].MaxValue = double.NaN;
                Chart.AxisY[1].MinValue = double.NaN;
                Chart.AxisY[1].MaxValue = double.NaN;
                label_max1_1.Content = "";
                label_max1_1.Background = Brushes.Transparent;
                label_max2_1.Content = "";
                label_max2_1.Background = Brushes.Transparent;

                // Starting at 0, axis1.MaxValue and axis2.MaxValue act as running maxima over the
                // checked tests.
                axis1.MaxValue = 0.0;
                axis2.MaxValue = 0.0;

                ((DefaultTooltip)Chart.DataTooltip).SelectionMode = LiveCharts.TooltipSelectionMode.OnlySender;

                for (int i = 0; i < _Measures.Count; ++i)
                {
                    // Only checked rows are drawn; _gridList[i] belongs to _Measures[i].
                    if (_gridList[i].CheckBox)
                    {
                        string[] splitted;

                        // Sample data is a bracketed comma list. Removing the brackets and
                        // splitting gives one string per sample, e.g. "[1.5,2,3]" gives "1.5", "2"
                        // and "3".
                        splitted = _Measures[i].data.Replace("[", "").Replace("]", "").Split(',');
                        GearedValues<double> val;
                        val = new GearedValues<double>();

                        // Parsing parameters
                        for (int j = 0; j < splitted.Length; ++j)
                        {
                            // Each sample passes through LoadfromXMl.CutNumber with the format
                            // string for the test's unit, then is parsed with the point-decimal
                            // format.
                            splitted[j] = LoadfromXMl.CutNumber(splitted[j], LoadfromXMl.GetFormatString(_Measures[i].unit), format);
                            val.Add(double.Parse(splitted[j], format));
                        }

                        // Configuring channel 1
                        SeriesCollection.Add(new LineSeries                         // predefined class
                        {
                            Title = "ID " + _Measures[i]._id + " - CH1",
                            Values = val,
                            LineSmoothness = 0, // 0: Straight lines, 1: really smooth lines
                            StrokeThickness = 1,
                            Fill = Brushes.Transparent,
                            PointGeometry = null,
                        });
                        // series1 keeps this test's CH1 series so that its CH2 series can take the
                        // same stroke.
                        series1 = SeriesCollection[SeriesCollection.Count - 1] as LineSeries;

                        // Configuring Y1 range
                        double max1 = 0;
                        // The Y1 bound uses the larger absolute value of the two CH1 peaks; an
                        // empty second peak counts as 0.
                        double temp1 = double.Parse(_Measures[i].max1_CH1, format);
                        double temp2 = !_Measures[i].max2_CH1.Equals("") ? double.Parse(_Measures[i].max2_CH1, format) : 0;

                        if (Math.Abs(temp1) > Math.Abs(temp2))
                        { max1 = Math.Abs(temp1); }
                        else
                        { max1 = Math.Abs(temp2); }

                        double ymaxTemp1 = 0;
                        // A positive stored ymax becomes the bound, rounded to two places.
                        // Otherwise the peak, rounded to two places, is scaled by 1.1f, a float
                        // factor slightly above 1.1. Example: peaks -3.456 and 2.1 with ymax 0
                        // give about 3.46 * 1.1 = 3.806.
                        if (double.Parse(_Measures[i].ymax, System.Globalization.CultureInfo.InvariantCulture) > 0)
                        {
                            ymaxTemp1 = Math.Round(double.Parse(_Measures[i].ymax, System.Globalization.CultureInfo.InvariantCulture), 2);
                        }
                        else
                        {
                            ymaxTemp1 = Math.Round(max1, 2) * 1.1f;
                        }
                        if (ymaxTemp1 > axis1.MaxValue)
                            axis1.MaxValue = ymaxTemp1;
                        // A positive upper limit replaces the candidate bound, so the axis also
                        // reaches the limit. An upper limit that does not parse stays 0 and is
                        // ignored.
                        double upperTemp1 = 0;
                        try
                        {
                            upperTemp1 = double.Parse(_Measures[i].upper, System.Globalization.CultureInfo.InvariantCulture);
                        }
                        catch { }
                        if (upperTemp1 > 0)
                        {
                            ymaxTemp1 = upperTemp1;
                        }
                        if (ymaxTemp1 > axis1.MaxValue)
                            axis1.MaxValue = ymaxTemp1;
                        // The axis is symmetric around zero because peaks can be negative.
                        axis1.MinValue = -axis1.MaxValue;

                        // Channel "2" marks a two-channel test, whose data2 samples are drawn
                        // against the second Y axis.
                        if (_Measures[i].channel.Equals("2"))
                        {
                            label_max1_2.Content = "";
                            label_max2_2.Content = "";

                            splitted = _Measures[i].data2.Replace("[", "").Replace("]", "").Split(',');
                            val = new GearedValues<double>();
                            for (int j = 0; j < splitted.Length; ++j)
                            {
                                splitted[j] = LoadfromXMl.CutNumber(splitted[j], LoadfromXMl.GetFormatString(_Measures[i].unit2), format);
                                val.Add(double.Parse(splitted[j], format));
                            }

                            // Opacity 0.2 draws CH2 faintly in its test's CH1 colour; ScalesYAt =
                            // 1 ties it to the second Y axis.
                            SeriesCollection.Add(new LineSeries                         // predefined class
                            {
                                Title = "ID " + _Measures[i]._id + " - CH2",
                                Values = val,
                                LineSmoothness = 0, // 0: Straight lines
                                StrokeThickness = 1,
                                Stroke = series1.Stroke,
                                Opacity = 0.2,
                                Fill = Brushes.Transparent,
                                ScalesYAt = 1,
                                PointGeometry = null,
                            });
                            series2 = SeriesCollection[SeriesCollection.Count - 1] as LineSeries;

                            // Configuring Y2 range
                            double max2 = 0;
                            // The Y2 bound follows the Y1 rule, using the CH2 peaks and ymax2, but
                            // without the upper-limit step.
                            double temp3 = double.Parse(_Measures[i].max1_CH2, format);
                            double temp4 = !_Measures[i].max2_CH2.Equals("") ? double.Parse(_Measures[i].max2_CH2, format) : 0;
                            if (Math.Abs(temp3) > Math.Abs(temp4))
                            { max2 = Math.Abs(temp3); }
                            else
                            { max2 = Math.Abs(temp4); }
                            double ymaxTemp2 = 0;
                            if (double.Parse(_Measures[i].ymax2, System.Globalization.CultureInfo.InvariantCulture) > 0)
                            {
                                ymaxTemp2 = Math.Round(double.Parse(_Measures[i].ymax2, System.Globalization.CultureInfo.InvariantCulture), 2);
                            }
                            else
                            {
                                ymaxTemp2 = Math.Round(max2, 2) * 1.1f;
                            }
                            if (ymaxTemp2 > axis2.MaxValue)
                                axis2.MaxValue = ymaxTemp2;
                            axis2.MinValue = -axis2.MaxValue;
                        }
                    }
                }
                // Called without a name, OnPropertyChanged passes null, which tells WPF bindings
                // that every property of the window changed.
                OnPropertyChanged();           // this will update the bindings
                // The window is its own binding source.
                this.DataContext = this;
            }
        }
        /// <summary>
        /// Chart series filled by display and display_stackedline; each clears it before adding.
        /// </summary>
        public SeriesCollection SeriesCollection { get; set; }
        /// <summary>
        /// Most recently added CH1 series; display_stackedline reads its stroke for the matching
        /// CH2 series.
        /// </summary>
        public LiveCharts.Wpf.LineSeries series1 { get; set; }
        /// <summary>
        /// Most recently added CH2 series.
        /// </summary>
        public LiveCharts.Wpf.LineSeries series2 { get; set; }
        public LiveCharts.Wpf.LineSeries series3 { get; set; }
        public LiveCharts.Wpf.LineSeries series4 { get; set; }
        public LiveCharts.Wpf.LineSeries series5 { get; set; }
        public LiveCharts.Wpf.LineSeries series6 { get; set; }
        public LiveCharts.Wpf.LineSeries series7 { get; set; }
        public LiveCharts.Wpf.LineSeries seriesSum { get; set; }
        public string[] Labels { get; set; }
        public Func<double, string> Formatter { get; set; }
        public string YTitle { get; set; }
        public string YTitle2 { get; set; }
        public Func<double, string> YFormatter1 { get; set; }
        public Func<double, string> YFormatter2 { get; set; }
        /// <summary>
        /// Label formatter for the time axis, set to Xformat in display.
        /// </summary>
        public Func<double, string> XaxisFormatter { get; set; }
        public int FromN { get; set; }
        public int ToN { get; set; }
        /// <summary>
        /// Seconds per sample, 1 / frequency, set by display; Xformat multiplies sample indexes by
        /// it.
        /// </summary>
        public double X_ax_Res { get; set; }



        /// <summary>
        /// Formats a Y1 label with "G" and a point decimal, then adds a space and the channel 1
        /// unit; 2.5 becomes "2.5" followed by the unit.
        /// </summary>
        private string Yformat1(double value)
        {
            string formatValue = value.ToString("G", format);

            return formatValue + " " + Unit1_text;
        }
        private string Yformat2(double value)
        {
            string formatValue = value.ToString("G", format);

            return formatValue + " " + Unit2_text;
        }
        /// <summary>
        /// Turns a sample index into seconds with two decimals. At 100 Hz X_ax_Res is 0.01, so
        /// index 250 becomes "2.50 sec".
        /// </summary>
        private string Xformat(double value)
        {
            string formatValue = (value * X_ax_Res).ToString("F", format2);

            return formatValue + " sec";
        }
        #region PropertyChanged
        public event PropertyChangedEventHandler PropertyChanged;

        #endregion


        #region INotifyPropertyChanged implementation

        /// <summary>
        /// Setting raises a change for every property, because OnPropertyChanged is called without
        /// a name.
        /// </summary>
        public ZoomingOptions ZoomingMode
        {
            get { return _zoomingMode; }
            set
            {
                _zoomingMode = value;
                OnPropertyChanged();
            }
        }

        public bool hover
        {
            get { return _hover; }
            set
            {
                _hover = value;
                OnPropertyChanged();
            }
        }
        public object Tooltip { get; set; }

        /// <summary>
        /// Unlike the other setters, this one raises a change for FadeMessage only.
        /// </summary>
        public string FadeMessage
        {
            get { return _fademessage; }
            set
            {
                _fademessage = value;
                OnPropertyChanged("FadeMessage");
            }
        }
        public Visibility Invisible { get; private set; }

        /// <summary>
        /// Raises PropertyChanged only when a handler is attached; a null name means all
        /// properties.
        /// </summary>
        protected virtual void OnPropertyChanged(string propertyName = null)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Same as OnPropertyChanged, except that the name is required.
        /// </summary>
        private void RaisePropertyChanged(string propertyName)
        {
            if (PropertyChanged != null) PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion

        /// <summary>
        /// Creates an empty temporary file marked with the Temporary attribute and returns its full
        /// path.
        /// </summary>
        private static string CreateTmpFile()
        {
            // Returned when creation fails; the leading backslash places stat.txt at the root of
            // the current drive.
            String textFile = "\\stat.txt";
            try
            {
                // Get the full name of the newly created Temporary file. 
                // Note that the GetTempFileName() method actually creates
                // a 0-byte file (unless an Exception is thrown in which
                // case no file is created). The full filename (i.e. path + file)
                // is returned from the method and can then be used as with
                // other files that you work with.
                textFile = System.IO.Path.GetTempFileName();

                // Create a FileInfo object to set the file's attributes
                FileInfo fileInfo = new FileInfo(textFile);

                // Set the Attribute property of this file to Temporary. 
                fileInfo.Attributes = FileAttributes.Temporary;

                // Write the name of the new Temporary file to the Console
                System.Console.WriteLine("TEMP file created at: " + textFile);

            }
            catch (Exception ex)
            {
                System.Console.WriteLine("Unable to create TEMP file or set its attributes: " + ex.Message);
            }
            return textFile;
        }
        /// <summary>
        /// Counts the first-peak maxima of the chosen channel that fall inside, above or below the
        /// limits. It also computes their mean, standard deviation and Cpk into the static fields.
        /// The list needs at least one test, since Average throws on an empty sequence.
        /// </summary>
        public void calcStat(System.Collections.Generic.List<ReadedData> measures)
        {
            double currentVal = 0;
            double currentVal2 = 0;

            _statIn = 0;
            _statOver = 0;
            _statUnder = 0;
            List<double> values = new List<double>();
            foreach (ReadedData Measure in measures)
            {
                if (_statCh2Selected)
                {
                    currentVal = double.Parse(Measure.max1_CH2, format);
                    currentVal2 = !Measure.max2_CH2.Equals("") ? double.Parse(Measure.max2_CH2, format) : 0;
                }
                else
                {
                    currentVal = double.Parse(Measure.max1_CH1, format);
                    currentVal2 = !Measure.max2_CH1.Equals("") ? double.Parse(Measure.max2_CH1, format) : 0;
                }
                // Uses the signed first peak, whereas getDevices and display compare the absolute
                // value. A value equal to a limit counts as in range. Example: limits 10 and 20
                // with values 9, 15 and 25 give one under, one in and one over.
                if (currentVal >= _statLsl & currentVal <= _statUsl)
                {
                    _statIn++;
                }
                else
                {
                    if (currentVal < _statLsl)
                    {
                        _statUnder++;
                    }
                    else
                    {
                        _statOver++;
                    }
                }
                values.Add(currentVal);
            }
            // The mean is rounded to three places before it serves as the centre of the deviation.
            _statAverage = Math.Round(values.Average(), 3);
            double sumOfSquaresOfDifferences = values.Select(val => (val - _statAverage) * (val - _statAverage)).Sum();
            // Population deviation: the sum of squares is divided by the count, not by the count
            // minus one. For 9, 15 and 25, the mean 16.333 gives squares summing to about 130.667;
            // divided by 3 and rooted, that is 6.600.
            _statDeviation = Math.Round(Math.Sqrt(sumOfSquaresOfDifferences / values.Count()), 3);
            // Cpk is the distance from the mean to the nearer limit over three deviations: min(20
            // - 16.333, 16.333 - 10) / 19.8 ≈ 0.1852 in the example. A zero deviation divides by
            // zero, which for doubles gives infinity or NaN instead of an exception.
            _statCpk = Math.Round(Math.Min((_statUsl - _statAverage) / (3 * _statDeviation), (_statAverage - _statLsl) / (3 * _statDeviation)), 6);

        }
        /// <summary>
        /// Appends the statistics report to tmpFile: a heading, the first and last test,
        /// parameters, statistics, one maximum line per test and a results table. It reads the
        /// values calcStat stored, so it must run after calcStat.
        /// </summary>
        public void printCalculatedRep(string tmpFile, System.Collections.Generic.List<ReadedData> measures)
        {
            StreamWriter outFile = null;
            try
            {
                // AppendText opens the existing file, here the empty temporary file, for appending
                // as UTF-8.
                outFile = File.AppendText(tmpFile);
                outFile.WriteLine("SmartLoadCell Test Report");
                // The embedded \n plus WriteLine's own line end leaves a blank line after the
                // device name.
                outFile.WriteLine(_statDev+"\n");
                outFile.WriteLine("Calibration date:\t" + measures[0].cal_date);
                // First and last test follow list order, which is grid order.
                outFile.WriteLine("First test: \t" + measures[0].date + "\t[" + measures[0]._id + "]");
                outFile.WriteLine("Last test: \t" + measures[measures.Count() - 1].date + "\t[" + measures[measures.Count() - 1]._id + "]" + "\n");

                outFile.WriteLine("PARAMETERS:");
                outFile.WriteLine("Test mode:\t" + _statMode);
                if (_statCh2Selected)
                {
                    outFile.WriteLine("Channel:\t\t2");
                    outFile.WriteLine("Unit:\t\t" + measures[0].unit2 + "\n");
                }
                else
                {
                    outFile.WriteLine("Channel:\t\t1");
                    outFile.WriteLine("Unit:\t\t" + measures[0].unit + "\n");
                }
                outFile.WriteLine("STATISTICS:");
                outFile.WriteLine("Total samples:\t" + measures.Count().ToString());
                // ToString uses the current culture, so commas are replaced to print a point
                // decimal on any culture.
                outFile.WriteLine("Range:\t\t" + _statLsl.ToString().Replace(',', '.') + " - " + _statUsl.ToString().Replace(',', '.'));
                outFile.WriteLine("In range:\t\t" + _statIn.ToString());
                outFile.WriteLine("Over range:\t" + _statOver.ToString());
                outFile.WriteLine("Under range:\t" + _statUnder.ToString());
                foreach (ReadedData Measure in measures)
                {
                    // One maximum line per test, rounded to three places.
                    if (_statCh2Selected)
                    {
                        outFile.WriteLine("Maximum:\t" + Math.Round(double.Parse(Measure.max1_CH2, format), 3).ToString().Replace(',', '.'));
                    }
                    else
                    {
                        outFile.WriteLine("Maximum:\t" + Math.Round(double.Parse(Measure.max1_CH1, format), 3).ToString().Replace(',', '.'));
                    }
                }
                outFile.WriteLine("Average:\t\t" + _statAverage.ToString().Replace(',', '.'));
                outFile.WriteLine("Deviation:\t" + _statDeviation.ToString().Replace(',', '.'));
                outFile.WriteLine("Cpk:\t\t" + _statCpk.ToString().Replace(',', '.') + "\n");

                outFile.WriteLine("RESULTS:");
                int num = 1;
                foreach (ReadedData Measure in measures)
                {
                    if (_statCh2Selected)
                    {
                        // Each result row holds a running number, the test Id and the first and
                        // second peak of the chosen channel with three decimals; an empty second
                        // peak prints 0.000.
                        outFile.WriteLine("  " + num.ToString() + ":" + "\t" + Measure._id + "\t" + string.Format("{0:0.000}", Math.Round(double.Parse(Measure.max1_CH2, format), 3)).Replace(',', '.') + "\t" + string.Format("{0:0.000}", Math.Round(!Measure.max2_CH2.Equals("") ? double.Parse(Measure.max2_CH2, format) : 0, 3)).Replace(',', '.'));
                        num++;
                    }
                    else
                    {
                        outFile.WriteLine("  " + num.ToString() + ":" + "\t" + Measure._id + "\t" + string.Format("{0:0.000}", Math.Round(double.Parse(Measure.max1_CH1, format), 3)).Replace(',', '.') + "\t" + string.Format("{0:0.000}", Math.Round(!Measure.max2_CH1.Equals("") ? double.Parse(Measure.max2_CH1, format) : 0, 3)).Replace(',', '.'));
                        num++;
                    }
                }

                outFile.Flush();
                System.Console.WriteLine("TEMP file updated.");
            }
            catch (Exception ex)
            {
                System.Console.WriteLine("Error writing to TEMP file: " + ex.Message);
            }
            finally
            {
                // The file is closed also when writing fails part-way.
                if (outFile != null)
                    outFile.Close();
            }
        }
        private void CheckBox_Checked(object sender, RoutedEventArgs e)
        {

        }

        /// <summary>
        /// Typed text is allowed only when it is digits, optionally followed by a point and one or
        /// two digits; setting Handled blocks anything else. The pattern is checked against each
        /// piece of typed text, not the whole box, so "5" passes while "." or "a" is blocked.
        /// </summary>
        private void DecimalValidationTextBox(object sender, TextCompositionEventArgs e)
        {
            Regex regex = new Regex("^[0-9]+([.][0-9]{1,2})?$");
            e.Handled = !regex.IsMatch(e.Text);
        }

        /// <summary>
        /// Choosing this option clears the channel 2 flag; buttonStat_Click sets it again from the
        /// first test.
        /// </summary>
        private void RadioButton_Checked(object sender, RoutedEventArgs e)
        {
            _statCh2Selected = false;
        }

        /// <summary>
        /// Builds a grid row for each of the first rowNumber measurements, binds the grid and
        /// selects row 0. Returns false when a limit or maximum fails to parse, in which case the
        /// row is still added, uncoloured. Also returns false when any other step throws, and then
        /// the grid keeps its previous binding.
        /// </summary>
        public bool getDevices(List<ReadedData> Measures)
        {
            _gridList = new List<gridList>();
            bool success = false;

            // Export, print and the grid are enabled before building, whatever the outcome.
            enableControlls();
            _Measures = Measures;

            success = true;

            // Get data to datagrid from xml file
            try
            {
                // rowNumber sets how many rows are built; a value above the list count throws, and
                // the outer catch ends the loop.
                for (int i = 0; i < rowNumber; ++i)
                {
                    string res = _Measures[i].max1_CH1;
                    string res2 = "";
                    string unit1_2 = "";
                    // A second CH1 peak is shown only in Double Peaks mode.
                    if (_Measures[i].mode.Equals("Double Peaks"))
                    {
                        try
                        {
                            res2 = _Measures[i].max2_CH1;
                            unit1_2 = _Measures[i].unit;
                        }
                        catch { }
                    }
                    string res3 = "";
                    string unit2_1 = "";
                    // Channel "2" adds the CH2 first peak; the CH2 second peak needs both channel
                    // 2 and Double Peaks.
                    if (_Measures[i].channel.Equals("2"))
                    {
                        res3 = _Measures[i].max1_CH2;
                        unit2_1 = _Measures[i].unit2;
                    }
                    string res4 = "";
                    string unit2_2 = "";
                    if (_Measures[i].channel.Equals("2") && _Measures[i].mode.Equals("Double Peaks"))
                    {
                        res4 = _Measures[i].max2_CH2;
                        unit2_2 = _Measures[i].unit2;
                    }

                    // Get color from upper, lower limits
                    Brush color = Brushes.Transparent;
                    // A row is coloured only when both limits are positive, using the absolute CH1
                    // first peak: red above the upper limit, blue below the lower, green
                    // otherwise. Example: limits 5 and 10 with peak -12 give 12 > 10, so red.
                    double lower = 0;
                    double upper = 0;
                    double max1 = 0;

                    try
                    {
                        lower = double.Parse(_Measures[i].lower, System.Globalization.CultureInfo.InvariantCulture);
                        upper = double.Parse(_Measures[i].upper, System.Globalization.CultureInfo.InvariantCulture);
                        max1 = double.Parse(_Measures[i].max1_CH1, System.Globalization.CultureInfo.InvariantCulture);
                        if (lower > 0 && upper > 0)
                        {
                            if (Math.Abs(max1) > upper)
                            {

                                color = RedColour;
                            }
                            else
                            {
                                if (Math.Abs(max1) < lower)
                                {                                    
                                    color = BlueColour;
                                }
                                else
                                {                                    
                                    color = GreenColour;
                                }
                            }

                        }
                    }
                    catch
                    {
                        // A parse failure leaves the row transparent and makes the result false,
                        // but the row is still added.
                        success = false;
                    }

                    // Results holds CH1 peak 1, CH1 peak 2, CH2 peak 1 and CH2 peak 2 in that
                    // order, empty where not shown.
                    string[] resultsTemp = new string[4];
                    resultsTemp[0] = res;
                    resultsTemp[1] = res2;
                    resultsTemp[2] = res3;
                    resultsTemp[3] = res4;



                    // Unit2 carries the CH1 second-peak unit and Unit1_2 the CH2 unit; SelectRow
                    // compares both along with the other setup fields.
                    gridList input = new gridList()
                    {
                        Id = _Measures[i]._id,
                        CheckBox = false,
                        IsRowEnabled = true,
                        CheckBoxVisibility = Visibility.Visible,
                        Date = _Measures[i].date,
                        Comment = _Measures[i].comment,
                        Device = _Measures[i].device,
                        Test_mode = _Measures[i].mode,
                        Freq = _Measures[i].freq + " Hz",
                        Max1_CH1 = res,
                        Max2_CH1 = res2,
                        Max1_CH2 = res3,
                        Max2_CH2 = res4,
                        Unit1 = _Measures[i].unit,
                        Unit2 = unit1_2,
                        Unit1_2 = unit2_1,
                        Unit2_2 = unit2_2,
                        CalDate = _Measures[i].cal_date,
                        SetDate = _Measures[i].set_date,
                        Result1_CH1 = "  " + res + " " + _Measures[i].unit,
                        Result2_CH1 = "  " + res2 + " " + _Measures[i].unit,
                        Result1_CH2 = "  " + res3 + " " + _Measures[i].unit2,
                        Result2_CH2 = "  " + res4 + " " + _Measures[i].unit2,
                        BackGroundColor = color,
                        Upper = _Measures[i].upper,
                        Lower = _Measures[i].lower,
                        Results = resultsTemp
                    };
                    // An empty peak blanks its result text, so the unit does not appear alone.
                    if (res2 == "") { input.Result2_CH1 = ""; };
                    if (res3 == "") { input.Result1_CH2 = ""; };
                    if (res4 == "") { input.Result2_CH2 = ""; };

                    _gridList.Add(input);
                }
                // Binds the rows; _rowId and the grid selection then point at the first test.
                dataGrid.ItemsSource = _gridList;
                _rowId = 0;
                dataGrid.SelectedIndex = 0;
            }
            catch
            {
                success = false;
            }

            return success;
        }
        /// <summary>
        /// Enables export, print and the grid; getDevices calls it before building rows.
        /// </summary>
        public void enableControlls()
        {
            menuExp.IsEnabled = true;
            btnPrint.IsEnabled = true;
            dataGrid.IsEnabled = true;
        }
        /// <summary>
        /// Shows a status message on its own background colour.
        /// </summary>
        public void UpdateStatusBar(MyStatusBar Status)
        {
            StatusBar.Background = Status.BackGround;
            StatusText.Text = Status.Text;
        }
        /// <summary>
        /// Draws one test alone. It fills the side property list and labels, plots CH1 and, for
        /// two-channel tests, CH2 on the second axis. It then sizes both Y axes and draws the limit
        /// lines. rowid must be a valid _Measures index.
        /// </summary>
        public void display(int rowid)
        {
            // SideItems is rebuilt for each shown test, so PrintBatch prints the last test shown.
            SideItems = new List<SideListData>();

            String deviceType_heading = "Device data";
            SideItems.Add(new SideListData("Device:", _Measures[rowid].device, deviceType_heading));
            SideItems.Add(new SideListData("Calibration adjusted:", _Measures[rowid].set_date, deviceType_heading));
            SideItems.Add(new SideListData("Calibration verified:", _Measures[rowid].cal_date, deviceType_heading));
            deviceType_heading = "Test setup";
            SideItems.Add(new SideListData("Test mode:", _Measures[rowid].mode, deviceType_heading));
            SideItems.Add(new SideListData("High limit:", _Measures[rowid].upper, deviceType_heading));
            SideItems.Add(new SideListData("Low limit:", _Measures[rowid].lower, deviceType_heading));
            SideItems.Add(new SideListData("Frequency:", _Measures[rowid].freq, deviceType_heading));


            labelid.Content = "ID:  " + _Measures[rowid]._id;
            labeldate.Content = _Measures[rowid].date.ToString();
            labelcomment.Content = "Comment:  " + _Measures[rowid].comment;
            labelmode.Content = "Mode:  " + _Measures[rowid].mode;
            labeldevice.Content = _Measures[rowid].device;
            labelcaldate_text.Content = _Measures[rowid].cal_date;
            labelsetdate_text.Content = _Measures[rowid].set_date;
            try { SeriesCollection.Clear(); } catch { }

            // Set custom parameters when the commandTest not selected
            ZoomingMode = LiveCharts.ZoomingOptions.X;
            hover = false;
            ((DefaultTooltip)Chart.DataTooltip).SelectionMode = LiveCharts.TooltipSelectionMode.SharedXValues;
            // NaN returns these axis limits to automatic scaling before axis1 and axis2 are set
            // below.
            Chart.AxisX[0].MinValue = double.NaN;
            Chart.AxisX[0].MaxValue = double.NaN;
            Chart.AxisY[0].MinValue = double.NaN;
            Chart.AxisY[0].MaxValue = double.NaN;
            Chart.AxisY[1].MinValue = double.NaN;
            Chart.AxisY[1].MaxValue = double.NaN;

            //Configuring labels according selected measurement:

            //Remove extra units for single channel
            maxesGrid.Children.Remove(label_unit1);
            // The single-channel layout comes first: each label is removed, given a two-column
            // span and added back. The channel 2 branch below narrows them again.
            Grid.SetColumnSpan(label_unit1, 2);
            maxesGrid.Children.Add(label_unit1);

            maxesGrid.Children.Remove(label_max1_1);
            Grid.SetColumnSpan(label_max1_1, 2);
            maxesGrid.Children.Add(label_max1_1);

            maxesGrid.Children.Remove(label_max2_1);
            Grid.SetColumnSpan(label_max2_1, 2);
            maxesGrid.Children.Add(label_max2_1);
            label_unit1.Content = _Measures[rowid].unit;
            label_max1_1.Content = _Measures[rowid].max1_CH1;
            label_max1_1.Background = Brushes.Transparent;
            label_max2_1.Content = _Measures[rowid].max2_CH1;
            label_max2_1.Background = Brushes.Transparent;
            //Cheking limits:
            double lower = 0;
            // A limit that fails to parse stays 0, which turns off the colouring and its limit
            // lines.
            try
            {
                lower = double.Parse(_Measures[rowid].lower, System.Globalization.CultureInfo.InvariantCulture);
            }
            catch
            {                
            }
            double upper = 0;
            try
            {
                upper = double.Parse(_Measures[rowid].upper, System.Globalization.CultureInfo.InvariantCulture);
            }
            catch
            {               
            }
            // Same colouring rule as getDevices, applied to the absolute CH1 first peak.
            if (upper > 0 && lower > 0)
            {
                double max1 = double.Parse(_Measures[rowid].max1_CH1, System.Globalization.CultureInfo.InvariantCulture);
                if (Math.Abs(max1) > upper)
                {
                    label_max1_1.Background = RedColour;
                }
                else
                {
                    if (Math.Abs(max1) < lower)
                    {
                        label_max1_1.Background = BlueColour;
                    }
                    else
                    {
                        label_max1_1.Background = GreenColour;
                    }
                }

            }
            // Parse string to double
            string[] splitted;

            // Same sample parsing as display_stackedline.
            splitted = _Measures[rowid].data.Replace("[", "").Replace("]","").Split(',');

            GearedValues<double> val;
            val = new GearedValues<double>();

            // Parsing parameters
            for (int i = 0; i < splitted.Length; ++i)
            {
                splitted[i] = LoadfromXMl.CutNumber(splitted[i], LoadfromXMl.GetFormatString(_Measures[rowid].unit), format);
                val.Add(double.Parse(splitted[i], format));
            }

            // Configuring channel 1
            SeriesCollection.Add(new LineSeries                         // predefined class
            {
                Title = "Channel 1",
                Values = val,
                LineSmoothness = 0, // 0: Straight lines, 1: really smooth lines
                StrokeThickness = 2,
                Stroke = Brushes.Blue,
                Fill = Brushes.Transparent,
                PointGeometry = null,
            });
            series1 = SeriesCollection[SeriesCollection.Count - 1] as LineSeries;
            // Y1 labels carry the test's unit through Yformat1.
            Unit1_text = _Measures[rowid].unit;
            axis1.LabelFormatter = Yformat1;
            axis1.Title = "Channel 1";
            axis2.Title = "";
            X_ax_Res = 1;
            // Seconds per sample come from the frequency; if the frequency does not parse,
            // X_ax_Res stays 1 and the labels show sample indexes. Example: 200 Hz gives 0.005 s.
            try { X_ax_Res = ((1.0) / double.Parse(_Measures[rowid].freq, System.Globalization.CultureInfo.InvariantCulture)); }
            catch { }
            XaxisFormatter = Xformat;

            // Configuring Y1 range
            double max1y = 0;
            // The Y1 bound follows the rule in display_stackedline, a positive ymax or else 1.1
            // times the larger absolute peak, but here the upper limit is not included.
            double temp1y = double.Parse(_Measures[rowid].max1_CH1, format);
            double temp2y = !_Measures[rowid].max2_CH1.Equals("") ? double.Parse(_Measures[rowid].max2_CH1, format) : 0;

            if (Math.Abs(temp1y) > Math.Abs(temp2y))
            { max1y = Math.Abs(temp1y); }
            else
            { max1y = Math.Abs(temp2y); }

            if (double.Parse(_Measures[rowid].ymax,System.Globalization.CultureInfo.InvariantCulture) > 0)
            {
                axis1.MaxValue = Math.Round(double.Parse(_Measures[rowid].ymax, System.Globalization.CultureInfo.InvariantCulture), 2);
            }
            else
            {
                axis1.MaxValue = Math.Round(max1y, 2) * 1.1f;
            }
            axis1.MinValue = -axis1.MaxValue;

            try
            {
                // Old limit lines are removed before the new ones are added.
                axis1.Sections.Clear();
            }
            catch
            {
            }
            // A thick black line marks zero. Blue lines at plus and minus the lower limit and red
            // lines at plus and minus the upper limit follow when that limit is positive. Example:
            // limits 5 and 10 give lines at 0, ±5 and ±10.
            axis1.Sections.Add(
                new AxisSection
                {
                    Value = 0.0f,
                    StrokeThickness = 3,
                    Stroke = Brushes.Black
                });
            if (lower>0)
            {
                axis1.Sections.Add(
                    new AxisSection
                    {
                        Value = lower,
                        StrokeThickness = 1,
                        Stroke = BlueColour
                    });
                axis1.Sections.Add(
                    new AxisSection
                    {
                        Value = -lower,
                        StrokeThickness = 1,
                        Stroke = BlueColour
                    });
            }
            if (upper>0)
            {
                axis1.Sections.Add(
                    new AxisSection
                    {
                        Value = upper,
                        StrokeThickness = 1,
                        Stroke = RedColour
                    });
                axis1.Sections.Add(
                    new AxisSection
                    {
                        Value = -upper,
                        StrokeThickness = 1,
                        Stroke = RedColour
                    });
            }
            // Configuring second channel
            if (_Measures[rowid].channel.Equals("2"))
            {                
                // For a two-channel test, the CH2 axis labels carry its own unit through Yformat2.
                Unit2_text = _Measures[rowid].unit2;
                axis2.LabelFormatter = Yformat2;

                //Set 2 units shown in both channels
                maxesGrid.Children.Remove(label_unit1);
                // The unit and maximum labels shrink to one column, leaving the column beside them
                // for the CH2 values.
                Grid.SetColumnSpan(label_unit1, 1);
                maxesGrid.Children.Add(label_unit1);

                maxesGrid.Children.Remove(label_max1_1);
                Grid.SetColumnSpan(label_max1_1, 1);
                maxesGrid.Children.Add(label_max1_1);

                maxesGrid.Children.Remove(label_max2_1);
                Grid.SetColumnSpan(label_max2_1, 1);
                maxesGrid.Children.Add(label_max2_1);
                label_unit2.Content = _Measures[rowid].unit2;
                Unit2_text = _Measures[rowid].unit2;
                label_max1_2.Content = _Measures[rowid].max1_CH2;
                label_max2_2.Content = _Measures[rowid].max2_CH2;
                // Parse string to double
                splitted = _Measures[rowid].data2.Replace("[", "").Replace("]","").Split(',');

                // CH2 samples are parsed with the format for unit2.
                val = new GearedValues<double>();
                for (int i = 0; i < splitted.Length; ++i)
                {
                    splitted[i] = LoadfromXMl.CutNumber(splitted[i], LoadfromXMl.GetFormatString(_Measures[rowid].unit2), format);
                    val.Add(double.Parse(splitted[i], format));
                }

                // CH2 is drawn in green on the second Y axis (ScalesYAt = 1), and that axis's
                // labels turn green to match.
                SeriesCollection.Add(new LineSeries                         // predefined class
                {
                    Title = "Channel 2",
                    Values = val,
                    LineSmoothness = 0, // 0: Straight lines,
                    StrokeThickness = 2,
                    Stroke = Brushes.Green,
                    Fill = Brushes.Transparent,
                    ScalesYAt = 1,
                    PointGeometry = null,
                });
                series2 = SeriesCollection[SeriesCollection.Count - 1] as LineSeries;
                axis2.ShowLabels = true;
                axis2.Foreground = Brushes.Green;

                // Configuring Y2 range
                double max2y = 0;
                // The Y2 bound uses the same rule, from the CH2 peaks and ymax2.
                double temp3 = double.Parse(_Measures[rowid].max1_CH2, format);
                double temp4 = !_Measures[rowid].max2_CH2.Equals("") ? double.Parse(_Measures[rowid].max2_CH2, format) : 0;

                if (Math.Abs(temp3) > Math.Abs(temp4))
                { max2y = Math.Abs(temp3); }
                else
                { max2y = Math.Abs(temp4); }

                if (double.Parse(_Measures[rowid].ymax2, System.Globalization.CultureInfo.InvariantCulture) > 0)
                {
                    axis2.MaxValue = Math.Round(double.Parse(_Measures[rowid].ymax2, System.Globalization.CultureInfo.InvariantCulture), 2);
                }
                else
                {
                    axis2.MaxValue = Math.Round(max2y, 2) * 1.1f;
                }
                axis2.MinValue = -axis2.MaxValue;

                // Marking worst channel 2;
                if (_Measures[rowid].ch2selected.Equals("1"))
                {
                    // The black border marks the channel whose result counts: column 2 when
                    // ch2selected is "1", otherwise column 1.
                    maxesGrid.Children.Remove(selectedBorder);
                    Grid.SetColumn(selectedBorder, 2);
                    selectedBorder.BorderBrush = Brushes.Black;
                    maxesGrid.Children.Add(selectedBorder);
                }
                else
                {
                    maxesGrid.Children.Remove(selectedBorder);
                    Grid.SetColumn(selectedBorder, 1);
                    selectedBorder.BorderBrush = Brushes.Black;
                    maxesGrid.Children.Add(selectedBorder);
                }
                axis2.Title = "Channel 2";

            }
            else
            {
                // For a single channel, the border and CH2 labels are removed, and the second axis
                // hides its labels and turns its foreground white.
                maxesGrid.Children.Remove(selectedBorder);
                label_unit2.Content = "";
                label_max1_2.Content = "";
                label_max2_2.Content = "";
                axis2.ShowLabels = false;
                axis2.Foreground = Brushes.White;
            }

            // Only Double Peaks tests show the second-peak row; other modes collapse its labels
            // and give row2 zero height.
            if (!(_Measures[rowid].mode.Equals("Double Peaks")))
            {
                label_max2.Visibility = Visibility.Collapsed;
                label_max2_1.Visibility = Visibility.Collapsed;
                label_max2_2.Visibility = Visibility.Collapsed;
                row2.Height = new GridLength(0);
            }
            else
            {
                label_max2.Visibility = Visibility.Visible;
                label_max2_1.Visibility = Visibility.Visible;
                label_max2_2.Visibility = Visibility.Visible;
                row2.Height = new GridLength(1, GridUnitType.Star);
            }

            // The chart becomes visible on the first display after loading.
            Chart.Visibility = System.Windows.Visibility.Visible;

            OnPropertyChanged(null);           // this will update the bindings
            this.DataContext = this;
        }

        /// <summary>
        /// Writes a semicolon-separated file and opens it. The file holds a header line, then one
        /// line per test, or only per checked test when SelectionOnly is true.
        /// </summary>
        public void exportData(SaveFileDialog saveFileDialog, bool SelectionOnly)
        {

            //if no measurement selected, select firts one.
            if (SelectionOnly && NumOfSelectedCells == 0)
            {
                // With nothing checked, the selected row (or row 0) is checked through SelectRow
                // so that the selection export has one row; it stays checked afterwards.
                if (dataGrid.SelectedIndex < 0)
                {
                    dataGrid.SelectedIndex = 0;
                }
                SelectRow(dataGrid.SelectedIndex, false);
            }
            string txt;
            // Thirteen column names; each data line below has the same thirteen fields in this
            // order.
            string init = "Id;Date;Comment;Device name;Test mode;Frequency;Max1(1);Max2(1);Unit(1);Max1(2);Max2(2);Unit(2);Calibration Date\r\n";
            Encoding utf8 = Encoding.UTF8;
            try
            {
                // WriteAllText creates or replaces the file with just the header; on failure an
                // error box is shown and no rows are written.
                File.WriteAllText(saveFileDialog.FileName, init, utf8);
            }
            catch
            {
                System.Windows.MessageBox.Show("File acces error!", "ERROR", MessageBoxButton.OK, MessageBoxImage.Hand);
                return;
            }
            for (int i = 0; i < _Measures.Count; ++i)
            {
                // Rows follow _Measures order, and values go out as the stored strings, unchanged.
                if (!SelectionOnly || _gridList[i].CheckBox)
                {

                    // Every field is followed by a semicolon, the last one included, before the
                    // CRLF.
                    txt = _Measures[i]._id
                            + ";"
                            + _Measures[i].date
                            + ";"
                            + _Measures[i].comment
                            + ";"
                            + _Measures[i].device
                            + ";"
                            + _Measures[i].mode
                            + ";"
                            + _Measures[i].freq
                            + ";"
                            + _Measures[i].max1_CH1
                            + ";"
                            + _Measures[i].max2_CH1
                            + ";"
                            + _Measures[i].unit
                            + ";"
                            + _Measures[i].max1_CH2
                            + ";"
                            + _Measures[i].max2_CH2
                            + ";"
                            + _Measures[i].unit2
                            + ";"
                            + _Measures[i].cal_date
                            + ";"
                            + "\r\n";
                    // Each row is appended to the file separately.
                    File.AppendAllText(saveFileDialog.FileName, txt, utf8);
                }
            }
            MessageBox.Show("Exported", "Export");
            try
            {
                // Opens the file with the program associated with its extension; a failure is
                // ignored.
                Process.Start(saveFileDialog.FileName);
            }
            catch { }
        }
        /// <summary>
        /// Writes one test's samples as semicolon-separated lines in the Windows-1250 code page.
        /// The file holds a header block, device and calibration lines, then one line per sample
        /// with its time in seconds.
        /// </summary>
        private void exportDataPoints(ReadedData dev, SaveFileDialog saveFileDialog)
        {
            string txt;
            string[] splitted, splitted2;
            Encoding win1250 = Encoding.GetEncoding(1250);

            // Header block of Id, date, comment, both units, frequency and channel.
            txt = "Id;" + dev._id
                + "\r\n"
                + "Date;" + dev.date
                + "\r\n"
                + "Comment;" + dev.comment
                + "\r\n"
                + "Unit;" + dev.unit + ";" + dev.unit2
                + "\r\n"
                + "Frequency;" + dev.freq
                + "\r\n"
                + "Channel;" + dev.channel
                + "\r\n";
            try
            {
                File.WriteAllText(saveFileDialog.FileName, txt, win1250);
            }
            catch
            {
                System.Windows.MessageBox.Show("File acces error!", "ERROR", MessageBoxButton.OK, MessageBoxImage.Hand);
                return;
            }
            string tempString = "";
            // Two-channel tests pair sample i of data with sample i of data2 on one line.
            if (dev.channel.Equals("2"))
            {
                splitted = dev.data.Replace("[", "").Replace("]", "").Split(',');
                splitted2 = dev.data2.Replace("[", "").Replace("]", "").Split(',');
                // Warns before large exports; for two channels the threshold is 5000 samples.
                if (splitted.Length > 5000)
                {
                    string msg = "Selected measurement contains more than 10 000 point.\n\rExporting might take a while.";
                    MessageBox.Show(msg, "Export");
                }
                txt = "Device;"+ dev.device
                + "\r\n";
                File.AppendAllText(saveFileDialog.FileName, txt, win1250);
                txt = "Calibration date;" + dev.cal_date
                + "\r\n" +"\r\n";
                File.AppendAllText(saveFileDialog.FileName, txt, win1250);
                txt = "Diagram datas;"
                + "\r\n"
                + "sec;value;value(2)"
                + "\r\n";
                File.AppendAllText(saveFileDialog.FileName, txt, win1250);
                // The frequency is parsed with the point-decimal format; sample i is at time i /
                // freq, e.g. sample 3 at 50 Hz is at 0.06 s.
                double freq = double.Parse(dev.freq, format);
                int lx = int.Parse(dev.lastX);
                // All two-channel lines are gathered into one string and written with a single
                // append.
                for (int i = 0; i < splitted.Length; ++i)
                {
                    string val1 = (i / freq).ToString(format);
                    txt = val1 + ";" + splitted[i] + ";" + splitted2[i] + "\r\n";
                    tempString = tempString + txt;
                }
                File.AppendAllText(saveFileDialog.FileName, tempString, win1250);
            }
            else
            {
                // A single-channel test writes one value column.
                splitted = dev.data.Replace("[", "").Replace("]", "").Split(',');
                if (splitted.Length > 10000)
                {
                    string msg = "Selected measurement contains more than 10 000 point.\n\rExporting might take a while.";
                    MessageBox.Show(msg, "Export");
                }
                txt = "Device;"+ dev.device
                + "\r\n";
                File.AppendAllText(saveFileDialog.FileName, txt, win1250);
                txt = "Calibration date;" + dev.cal_date
                + "\r\n" + "\r\n";
                File.AppendAllText(saveFileDialog.FileName, txt, win1250);
                txt = "Diagram datas;"
                + "\r\n"
                + "sec;value"
                + "\r\n";
                File.AppendAllText(saveFileDialog.FileName, txt, win1250);
                double freq = double.Parse(dev.freq, format);
                int lx = int.Parse(dev.lastX);
                int PointsCollected = 0;
                // Lines are written in batches of 100: after every hundredth line the buffer is
                // appended and cleared. Example: 250 samples go out as 100, 100 and a final 50.
                for (int i = 0; i < splitted.Length; ++i)
                {
                    string val1 = (i / freq).ToString(format);
                    txt = val1 + ";" + splitted[i] + "\r\n";
                    
                    tempString = tempString + txt;
                    ++PointsCollected;
                    if (PointsCollected >= 100)
                    {
                        File.AppendAllText(saveFileDialog.FileName, tempString, win1250);
                        PointsCollected = 0;
                        tempString = "";
                    }
                }
                // Writes the remainder, which may be empty.
                File.AppendAllText(saveFileDialog.FileName, tempString, win1250);
            }
            
            MessageBox.Show("Exported", "Export");
            try
            {
                Process.Start(saveFileDialog.FileName);
            }
            catch { }
        }

        /// <summary>
        /// Tracks the selected row in _rowId for any valid index but redraws only in the single
        /// view. While rows are checked, the overlay stays, yet _rowId still changes for data
        /// export and statistics.
        /// </summary>
        private void dataGrid_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            if (dataGrid.SelectedIndex >= rowNumber || dataGrid.SelectedIndex < 0)
                return;

            _rowId = dataGrid.SelectedIndex;
            if (NumOfSelectedCells == 0)
            {
                display(dataGrid.SelectedIndex);
            }
        }
    }
}
