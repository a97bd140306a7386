/*
 * Builds the WPF elements of a printed report page: logo, title, a grouped batch data table, a
 * results table, print date, signature fields, and a footer rule with page-name and page-number
 * text. Every method is static and returns a newly created element. Each element is laid out with
 * fixed margins and widths for a content area 695 units wide in portrait or 1025 in landscape. The
 * batch and results tables take no orientation flag and are always 695 wide. The methods share no
 * fields. PrintResults alone reads the main window's data grid, its item list and its unit labels
 * through MainWindow.Instance, and moves the caller's start index forward so that repeated calls
 * print consecutive pages of rows.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using System.Windows.Media;
using System.Globalization;
using System.Reflection;
using System.Windows.Shapes;

namespace elvito
{
    public class PrintFunctions
    {
        /// <summary>
        /// Loads the logo from an image file next to the running executable and pins it to the
        /// top-left corner, 48 units in to line up with the other blocks. It is 40 units high; with
        /// the default uniform stretch, the width follows the image's aspect ratio.
        /// </summary>
        public static Image PrintLogo()
        {
            Image logo = new Image();
            string logoLocation = System.Reflection.Assembly.GetEntryAssembly().Location;
            // Cuts the entry assembly path after its last backslash, keeping the folder and its
            // trailing separator, then appends the file name, so C:\App\elvito.exe becomes
            // C:\App\logo_2_color.png.
            logoLocation = logoLocation.Remove(logoLocation.LastIndexOf('\\') + 1) + @"logo_2_color.png";
            // The Uri is built from that absolute path, so the image file has to be present in the
            // executable's folder when this runs.
            logo.Source = new BitmapImage(new Uri(logoLocation));
            logo.VerticalAlignment = VerticalAlignment.Top;
            logo.HorizontalAlignment = HorizontalAlignment.Left;
            logo.Height = 40;
            logo.Opacity = 0.7;
            logo.Margin = new Thickness(48, 25, 0, 0);
            return logo;
        }

        /// <summary>
        /// Draws a thin horizontal rule in the footer. It uses the same top margin and width as
        /// PrintBottomTexts, so the rule and the footer texts start at the same vertical offset.
        /// </summary>
        public static Rectangle PrintBottomLine(bool IsItLandscape)
        {
            Rectangle bottomLine = new Rectangle();
            if (!IsItLandscape)
            {
                // In portrait the rule is 48 + 695 + 48 = 791 units across, starting 1070 units
                // from the top.
                bottomLine.Margin = new Thickness(48, 1070, 48, 0);
                bottomLine.Width = 695;
            }
            else
            {
                // In landscape the rule is 48 + 1025 + 48 = 1121 units across, 740 units from the
                // top.
                bottomLine.Margin = new Thickness(48, 740, 48, 0);
                bottomLine.Width = 1025;
            }
            // At 0.7 units high and half opacity, the rule prints as a faint hairline rather than
            // a bar.
            bottomLine.Height = 0.7;
            bottomLine.Fill = Brushes.Black;
            bottomLine.Opacity = 0.5;
            return bottomLine;
        }

        /// <summary>
        /// Builds the footer with the page name on the left and the page counter on the right.
        /// currentpage and allpages are printed as given, with no check that one lies within the
        /// other.
        /// </summary>
        public static Grid PrintBottomTexts(string pagename, int currentpage, int allpages, bool IsItLandscape)
        {
            Grid bottomText = new Grid();

            if (!IsItLandscape)
            {
                bottomText.Margin = new Thickness(48, 1070, 48, 0);
                bottomText.Width = 695;
            }

            else
            {
                bottomText.Margin = new Thickness(48, 740, 48, 0);
                bottomText.Width = 1025;
            }

            bottomText.HorizontalAlignment = HorizontalAlignment.Center;
            bottomText.VerticalAlignment = VerticalAlignment.Top;
            bottomText.ShowGridLines = false;

            // The two column widths add up to the grid width: 300 + 395 = 695 in portrait and 630
            // + 395 = 1025 in landscape. This makes the right column end flush with the right
            // margin.
            ColumnDefinition columnpages = new ColumnDefinition();
            if (!IsItLandscape)
            {
                columnpages.Width = new GridLength(300);
            }
            else
            {
                columnpages.Width = new GridLength(630);
            }
            bottomText.ColumnDefinitions.Add(columnpages);

            ColumnDefinition columnpage = new ColumnDefinition();
            columnpage.Width = new GridLength(395);
            bottomText.ColumnDefinitions.Add(columnpage);

            TextBlock pages = new TextBlock();
            pages.FontSize = 11;
            pages.Text = pagename;
            pages.FontWeight = FontWeights.Bold;
            pages.Opacity = 0.7;
            pages.HorizontalAlignment = HorizontalAlignment.Left;
            pages.TextAlignment = TextAlignment.Left;
            // Column 0, left aligned, holds the caller's page name in bold 11-point text.
            Grid.SetColumn(pages, 0);
            bottomText.Children.Add(pages);

            pages = new TextBlock();
            pages.FontSize = 11;
            pages.Text = "Page number:  " + currentpage.ToString() + " / " + allpages.ToString();
            pages.FontWeight = FontWeights.Bold;
            pages.Opacity = 0.7;
            // Right alignment inside column 1 makes the counter end at the right margin. For page
            // 2 of 5 the text reads "Page number:  2 / 5", with two spaces after the colon.
            pages.HorizontalAlignment = HorizontalAlignment.Right;
            pages.TextAlignment = TextAlignment.Right;
            Grid.SetColumn(pages, 1);
            bottomText.Children.Add(pages);

            return bottomText;
        }

        /// <summary>
        /// Creates a centered title block holding bold 20-point black text in a single 40-unit row.
        /// Its width is 695 in portrait and 1025 in landscape, matching the other full-width
        /// blocks, and it has a 30-unit margin on every side.
        /// </summary>
        public static Grid PrintTitle(string Title, bool IsItLandscape)
        {
            Grid titleGrid = new Grid();
            titleGrid.Margin = new Thickness(30);
            if (!IsItLandscape)
            {
                titleGrid.Width = 695;
            }
            else
            {
                titleGrid.Width = 1025;
            }
            titleGrid.HorizontalAlignment = HorizontalAlignment.Center;
            titleGrid.VerticalAlignment = VerticalAlignment.Center;

            // A ColumnDefinition with no width set defaults to one star, so this column fills the
            // whole grid and TextAlignment.Center centers the title across the full width.
            ColumnDefinition column = new ColumnDefinition();
            titleGrid.ColumnDefinitions.Add(column);

            RowDefinition row = new RowDefinition();
            row.Height = new GridLength(40);
            titleGrid.RowDefinitions.Add(row);

            TextBlock text = new TextBlock();
            text.Text = Title;
            text.FontSize = 20;
            text.TextAlignment = TextAlignment.Center;
            text.Foreground = new System.Windows.Media.SolidColorBrush(Colors.Black);
            text.FontWeight = FontWeights.Bold;
            text.VerticalAlignment = VerticalAlignment.Center;
            Grid.SetRow(text, 0);
            Grid.SetColumn(text, 0);
            titleGrid.Children.Add(text);

            return titleGrid;
        }


        /// <summary>
        /// Lays out the batch data as label/value rows under group headers, in up to two
        /// side-by-side blocks, always at portrait width. A header is added whenever GroupName
        /// differs from the previous item's. A group name that comes back after another group
        /// therefore gets a second header and counts as a new group.
        /// </summary>
        public static Grid PrintBatchDataTable(List<SideListData> SideItems)
        {
            Grid batchDataTable = new Grid();
            batchDataTable.Margin = new Thickness(48, 90, 48, 0);
            batchDataTable.Width = 695;
            batchDataTable.HorizontalAlignment = HorizontalAlignment.Left;
            batchDataTable.VerticalAlignment = VerticalAlignment.Center;
            batchDataTable.ShowGridLines = false;

            // The nine columns total 695: a left block of 10 + 170 + 0 + 155 = 335, a 25-unit gap
            // in column 4, and a right block with the same widths in columns 5 to 8. The
            // zero-width columns 2 and 7 only give the value borders a starting column.
            ColumnDefinition c0 = new ColumnDefinition();
            c0.Width = new GridLength(10);
            ColumnDefinition c1 = new ColumnDefinition();
            c1.Width = new GridLength(170);
            ColumnDefinition c2 = new ColumnDefinition();
            c2.Width = new GridLength(0);
            ColumnDefinition c3 = new ColumnDefinition();
            c3.Width = new GridLength(155);
            ColumnDefinition c4 = new ColumnDefinition();
            c4.Width = new GridLength(25);
            ColumnDefinition c5 = new ColumnDefinition();
            c5.Width = new GridLength(10);
            ColumnDefinition c6 = new ColumnDefinition();
            c6.Width = new GridLength(170);
            ColumnDefinition c7 = new ColumnDefinition();
            c7.Width = new GridLength(0);
            ColumnDefinition c8 = new ColumnDefinition();
            c8.Width = new GridLength(155);

            batchDataTable.ColumnDefinitions.Add(c0);
            batchDataTable.ColumnDefinitions.Add(c1);
            batchDataTable.ColumnDefinitions.Add(c2);
            batchDataTable.ColumnDefinitions.Add(c3);
            batchDataTable.ColumnDefinitions.Add(c4);
            batchDataTable.ColumnDefinitions.Add(c5);
            batchDataTable.ColumnDefinitions.Add(c6);
            batchDataTable.ColumnDefinitions.Add(c7);
            batchDataTable.ColumnDefinitions.Add(c8);


            // currentGroup starts empty, so a first item whose GroupName is also empty gets no
            // header and stays in the left block with groupCount 0.
            string currentGroup = "";
            int groupCount = 0;
            int rowCounter = 0;
            // Example: groups A (2 items), B (1) and C (1) fill left rows 0 to 6 as header, items,
            // header, item, header, item. A fourth group D with 2 items then takes right rows 0 to
            // 2.
            foreach (SideListData item in SideItems)
            {

                // Equals is called on the item's GroupName, so an item whose GroupName is null
                // throws here.
                if (!item.GroupName.Equals(currentGroup))
                {
                    groupCount++;
                    // The fourth group switches to the right block and restarts at row 0. Every
                    // later group also stays in the right block, continuing down from there.
                    if (groupCount == 4)
                        rowCounter = 0;

                    currentGroup = item.GroupName;

                    var groupNameBorder = new Border();
                    groupNameBorder.BorderThickness = new Thickness(1);
                    groupNameBorder.BorderBrush = Brushes.Black;

                    var groupName = new TextBlock();
                    groupName.FontSize = 11;
                    groupName.FontWeight = FontWeights.Bold;
                    groupName.Foreground = new System.Windows.Media.SolidColorBrush(Colors.Black);
                    groupName.VerticalAlignment = VerticalAlignment.Center;
                    groupName.Text = currentGroup;

                    // Only the left block adds RowDefinitions. Right-block cells are placed into
                    // rows already created by the first three groups.
                    if (groupCount < 4)
                    {
                        RowDefinition row = new RowDefinition();
                        row.Height = new GridLength(16);
                        batchDataTable.RowDefinitions.Add(row);
                        // The header text starts in column 1 and spans through the value column,
                        // while its 1-unit border spans all four columns of the block, padding
                        // included.
                        Grid.SetRow(groupName, rowCounter);
                        Grid.SetRow(groupNameBorder, rowCounter);
                        Grid.SetColumn(groupName, 1);
                        Grid.SetColumnSpan(groupName, 3);
                        Grid.SetColumn(groupNameBorder, 0);
                        Grid.SetColumnSpan(groupNameBorder, 4);
                    }
                    else
                    {
                        Grid.SetRow(groupName, rowCounter);
                        Grid.SetRow(groupNameBorder, rowCounter);
                        Grid.SetColumn(groupName, 6);
                        Grid.SetColumnSpan(groupName, 3);
                        Grid.SetColumn(groupNameBorder, 5);
                        Grid.SetColumnSpan(groupNameBorder, 4);
                    }
                    batchDataTable.Children.Add(groupName);
                    batchDataTable.Children.Add(groupNameBorder);

                    rowCounter++;
                }

                // Each item adds two cells on the current row, each framed by its own 0.5-unit
                // border: the description, then the centered value.
                var border = new Border();
                border.BorderThickness = new Thickness(0.5);
                border.BorderBrush = Brushes.Black;

                var description = new TextBlock();
                description.FontSize = 11;
                description.Foreground = new System.Windows.Media.SolidColorBrush(Colors.Black);
                description.VerticalAlignment = VerticalAlignment.Center;
                description.Text = item.Description;
                if (groupCount < 4)
                {
                    RowDefinition row = new RowDefinition();
                    row.Height = new GridLength(16);
                    batchDataTable.RowDefinitions.Add(row);
                    Grid.SetRow(description, rowCounter);
                    Grid.SetRow(border, rowCounter);
                    // The description sits in column 1, but its border starts at the padding
                    // column 0 and spans 2, so the padding is framed with it.
                    Grid.SetColumn(description, 1);
                    Grid.SetColumn(border, 0);
                    Grid.SetColumnSpan(border, 2);
                }
                else
                {
                    Grid.SetRow(description, rowCounter);
                    Grid.SetRow(border, rowCounter);
                    Grid.SetColumn(description, 6);
                    Grid.SetColumn(border, 5);
                    Grid.SetColumnSpan(border, 2);
                }
                batchDataTable.Children.Add(description);
                batchDataTable.Children.Add(border);

                border = new Border();
                border.BorderThickness = new Thickness(0.5);
                border.BorderBrush = Brushes.Black;

                var valueText = new TextBlock();
                valueText.FontSize = 11;
                valueText.Foreground = new System.Windows.Media.SolidColorBrush(Colors.Black);
                valueText.VerticalAlignment = VerticalAlignment.Center;
                valueText.TextAlignment = TextAlignment.Center;
                valueText.Text = item.ValueText;
                Grid.SetRow(valueText, rowCounter);
                Grid.SetRow(border, rowCounter);
                if (groupCount < 4)
                {
                    // The value goes in column 3. Its border starts at the zero-width column 2 and
                    // spans 2, so in practice it frames only the value column.
                    Grid.SetColumn(valueText, 3);
                    Grid.SetColumn(border, 2);
                    Grid.SetColumnSpan(border, 2);
                }
                else
                {
                    Grid.SetColumn(valueText, 8);
                    Grid.SetColumn(border, 7);
                    Grid.SetColumnSpan(border, 2);
                }
                batchDataTable.Children.Add(valueText);
                batchDataTable.Children.Add(border);

                // Each item advances the row counter, so a group with n items uses n + 1 rows,
                // counting its header.
                rowCounter++;
            }

            return batchDataTable;
        }

        /// <summary>
        /// Builds the "Print date:" line with the local time taken when the method runs. In
        /// landscape it shares the 690 top offset of the signature grid, whose 380-unit first
        /// column leaves that left-hand space free. In portrait it sits at 950, above the signature
        /// fields at 1020.
        /// </summary>
        public static TextBlock PrintDate(bool IsItLandscape)
        {
            TextBlock dateText = new TextBlock();
            if (!IsItLandscape)
            {
                dateText.Margin = new Thickness(48, 950, 48, 0);
            }
            else
            {
                dateText.Margin = new Thickness(48, 690, 48, 0);
            }
            dateText.FontSize = 11;
            dateText.FontWeight = FontWeights.Bold;
            DateTime date = System.DateTime.Now;
            // The "G" format with the fr-FR culture gives day/month/year followed by 24-hour time
            // with seconds, whatever the machine's regional settings are. The tab separates the
            // value from the label.
            dateText.Text = "Print date:\t" + date.ToString("G", CultureInfo.CreateSpecificCulture("fr-FR"));
            dateText.VerticalAlignment = VerticalAlignment.Center;
            dateText.HorizontalAlignment = HorizontalAlignment.Left;
            dateText.TextAlignment = TextAlignment.Left;
            return dateText;
        }


        /// <summary>
        /// Builds two signature slots, each a dotted line above a caption, in a five-column grid
        /// with two 20-unit rows.
        /// </summary>
        public static Grid PrintSignatureFields(bool IsItLandscape)
        {
            Grid signatureGrid = new Grid();
            if (!IsItLandscape)
            {
                signatureGrid.Margin = new Thickness(48, 1020, 48, 0);
                signatureGrid.Width = 695;
            }
            else
            {
                signatureGrid.Margin = new Thickness(48, 690, 48, 0);
                signatureGrid.Width = 1025;
            }

            signatureGrid.HorizontalAlignment = HorizontalAlignment.Center;
            signatureGrid.VerticalAlignment = VerticalAlignment.Center;
            signatureGrid.ShowGridLines = false;

            // The column widths add up to the grid width: 50 + 250 + 95 + 250 + 50 = 695 in
            // portrait. In landscape the first column grows to 380, giving 1025 and pushing both
            // slots toward the right.
            ColumnDefinition column1 = new ColumnDefinition();
            if (!IsItLandscape)
            {
                column1.Width = new GridLength(50);
            }
            else
            {
                column1.Width = new GridLength(380);
            }

            signatureGrid.ColumnDefinitions.Add(column1);

            ColumnDefinition column2 = new ColumnDefinition();
            column2.Width = new GridLength(250);
            signatureGrid.ColumnDefinitions.Add(column2);

            ColumnDefinition column3 = new ColumnDefinition();
            column3.Width = new GridLength(95);

            signatureGrid.ColumnDefinitions.Add(column3);

            ColumnDefinition column4 = new ColumnDefinition();
            column4.Width = new GridLength(250);
            signatureGrid.ColumnDefinitions.Add(column4);

            ColumnDefinition column5 = new ColumnDefinition();
            column5.Width = new GridLength(50);
            signatureGrid.ColumnDefinitions.Add(column5);

            RowDefinition row1 = new RowDefinition();
            row1.Height = new GridLength(20);
            signatureGrid.RowDefinitions.Add(row1);

            RowDefinition row2 = new RowDefinition();
            row2.Height = new GridLength(20);
            signatureGrid.RowDefinitions.Add(row2);

            // The dotted lines go in row 0, in columns 1 and 3, and are bottom aligned so they sit
            // just above the captions in row 1.
            TextBlock dots = new TextBlock();
            dots.Margin = new Thickness(5);
            dots.FontSize = 11;
            dots.FontWeight = FontWeights.Bold;
            dots.Text = "..................................................";
            dots.VerticalAlignment = VerticalAlignment.Bottom;
            dots.HorizontalAlignment = HorizontalAlignment.Center;
            dots.TextAlignment = TextAlignment.Center;
            Grid.SetRow(dots, 0);
            Grid.SetColumn(dots, 1);
            signatureGrid.Children.Add(dots);

            dots = new TextBlock();
            dots.Margin = new Thickness(5);
            dots.FontSize = 11;
            dots.FontWeight = FontWeights.Bold;
            dots.Text = "..................................................";
            dots.VerticalAlignment = VerticalAlignment.Bottom;
            dots.HorizontalAlignment = HorizontalAlignment.Center;
            dots.TextAlignment = TextAlignment.Center;
            Grid.SetRow(dots, 0);
            Grid.SetColumn(dots, 3);
            signatureGrid.Children.Add(dots);

            TextBlock fields = new TextBlock();
            fields.FontSize = 11;
            fields.FontWeight = FontWeights.Bold;
            // The left caption depends on orientation: "Measured by" in portrait and "Printed by"
            // in landscape. The right caption is "Reviewed by" in both.
            fields.Text = "Measured by";
            if (IsItLandscape)
            {
                fields.Text = "Printed by";
            }
            fields.VerticalAlignment = VerticalAlignment.Top;
            fields.HorizontalAlignment = HorizontalAlignment.Center;
            fields.TextAlignment = TextAlignment.Center;
            Grid.SetRow(fields, 1);
            Grid.SetColumn(fields, 1);
            signatureGrid.Children.Add(fields);

            fields = new TextBlock();
            fields.FontSize = 11;
            fields.FontWeight = FontWeights.Bold;
            fields.Text = "Reviewed by";
            fields.VerticalAlignment = VerticalAlignment.Top;
            fields.HorizontalAlignment = HorizontalAlignment.Center;
            fields.TextAlignment = TextAlignment.Center;
            Grid.SetRow(fields, 1);
            Grid.SetColumn(fields, 3);
            signatureGrid.Children.Add(fields);

            return signatureGrid;
        }

        /// <summary>
        /// Builds one page of the results table from the main window's data grid. It has a header
        /// row copied from selected grid columns, then printlength checked data rows starting at
        /// list position startindex. AbsMargin comes from the caller and places the table; the
        /// width is fixed at 695.
        /// </summary>
        public static Grid PrintResults(Thickness AbsMargin, ref int startindex, int printlength)
        {
            Grid results = new Grid();
            results.Margin = AbsMargin;
            results.Width = 695;
            results.HorizontalAlignment = HorizontalAlignment.Left;
            results.VerticalAlignment = VerticalAlignment.Center;
            results.ShowGridLines = false;

            // These four Auto columns are sized by their content and hold the first four printed
            // headers. Columns for any further headers are added as those headers are met. Data
            // rows reuse the same columns for Id, Date, Comment, then the result values.
            ColumnDefinition c = new ColumnDefinition();
            c.Width = new GridLength(45, GridUnitType.Auto);
            results.ColumnDefinitions.Add(c);
            c = new ColumnDefinition();
            c.Width = new GridLength(95, GridUnitType.Auto);
            results.ColumnDefinitions.Add(c);
            c = new ColumnDefinition();
            c.Width = new GridLength(45, GridUnitType.Auto);
            results.ColumnDefinitions.Add(c);
            c = new ColumnDefinition();
            c.Width = new GridLength(150, GridUnitType.Auto);
            results.ColumnDefinitions.Add(c);

            // The 36-unit header row leaves room for a header name plus a second line showing the
            // unit.
            RowDefinition r = new RowDefinition();
            r.Height = new GridLength(36);
            results.RowDefinitions.Add(r);


            string headerText = "";
            int headColumnCounter = 0;
            int headRowCounter = 0;

            // Column 0 of the on-screen grid is skipped. Only grid columns 1 to 3 and 7 to 10
            // with a non-empty header are printed, in that order.
            for (int i = 1; i < MainWindow.Instance.dataGrid.Columns.Count; i++)
            {
                DataGridColumn gridcolumn = MainWindow.Instance.dataGrid.Columns[i];

                // Equals is called on the header object itself, so a grid column whose Header is
                // null throws here.
                if (!gridcolumn.Header.Equals("") && ((i < 4) || ((i > 6) && (i < 11))))
                {
                    headerText = gridcolumn.Header.ToString();

                    var headerBorder = new Border();
                    headerBorder.BorderThickness = new Thickness(1);
                    headerBorder.BorderBrush = Brushes.Black;

                    var header = new TextBlock();
                    header.FontSize = 10;
                    header.Foreground = new System.Windows.Media.SolidColorBrush(Colors.Black);
                    header.FontWeight = FontWeights.Bold;
                    header.VerticalAlignment = VerticalAlignment.Center;
                    header.TextAlignment = TextAlignment.Center;
                    header.Text = headerText;
                    // Grid columns 7 and 8 take the first unit and columns 9 and 10 take the
                    // second unit. The unit labels' current content is read at print time.
                    if( (i == 7) || (i == 8))
                    {
                        header.Text = header.Text + "\n" + "[" + MainWindow.Instance.label_unit1.Content + "]";
                    }
                    if ((i == 9) || (i == 10))
                    {
                        header.Text = header.Text + "\n" + "[" + MainWindow.Instance.label_unit2.Content + "]";
                    }
                    header.Margin = new Thickness(5);

                    // With all seven headers set, grid columns 1 to 3 and 7 fill columns 0 to 3,
                    // and grid column 8 (counter 4) always gets a new column. Grid columns 9 and
                    // 10 get columns 5 and 6 only when the second unit label is non-empty;
                    // otherwise those headers are dropped.
                    if (headColumnCounter == 4)
                    {
                        ColumnDefinition b = new ColumnDefinition();
                        b.Width = new GridLength(45, GridUnitType.Auto);
                        results.ColumnDefinitions.Add(b);
                        Grid.SetRow(header, headRowCounter);
                        Grid.SetRow(headerBorder, headRowCounter);
                        Grid.SetColumn(header, headColumnCounter);
                        Grid.SetColumn(headerBorder, headColumnCounter);
                        results.Children.Add(header);
                        results.Children.Add(headerBorder);
                        headColumnCounter++;
                    }
                    else if(headColumnCounter >= 5)
                    {
                        // This check applies only to headers. The data cells below are placed
                        // without looking at the unit label.
                        if (MainWindow.Instance.label_unit2.Content.ToString() != "")
                        {
                            ColumnDefinition b = new ColumnDefinition();
                            b.Width = new GridLength(45, GridUnitType.Auto);
                            results.ColumnDefinitions.Add(b);
                            Grid.SetRow(header, headRowCounter);
                            Grid.SetRow(headerBorder, headRowCounter);
                            Grid.SetColumn(header, headColumnCounter);
                            Grid.SetColumn(headerBorder, headColumnCounter);
                            results.Children.Add(header);
                            results.Children.Add(headerBorder);
                            headColumnCounter++;
                        }
                    }
                    else
                    {
                        Grid.SetRow(header, headRowCounter);
                        Grid.SetRow(headerBorder, headRowCounter);
                        Grid.SetColumn(header, headColumnCounter);
                        Grid.SetColumn(headerBorder, headColumnCounter);
                        results.Children.Add(header);
                        results.Children.Add(headerBorder);
                        headColumnCounter++;
                    }
                }
            }


            // Data rows start at grid row 1, below the header row.
            headRowCounter = 1;
            // ItemsSource is cast to the source list itself, so startindex indexes that list and
            // the order the grid displays is not consulted.
            var finalGrid = (List<gridList>)MainWindow.Instance.dataGrid.ItemsSource;

            // printlength counts only checked rows. An unchecked row shifts startindex on by one
            // without using up a slot. The list therefore needs at least printlength checked rows
            // from startindex onward, or indexing runs past its end. On return startindex is the
            // list position after the last printed row, where the next page starts.
            for (int k = 0; k < (printlength); k++)
            {
                // Example: with startindex 0, printlength 3 and rows checked, unchecked, checked,
                // checked, indices 0, 2 and 3 print. The skip raises startindex to 1, and the
                // final += 3 leaves it at 4.
                var dataRow = finalGrid[startindex + k];

                if (!dataRow.CheckBox)
                {
                    // Undoing the loop's k++ while raising startindex moves startindex + k on to
                    // the next list item without using up a printed slot.
                    k--;
                    startindex++;
                    continue;
                }
                // Each printed row fills columns from 0 again: Id, Date and Comment, then the
                // result values.
                headColumnCounter = 0;
                RowDefinition b = new RowDefinition();
                b.Height = new GridLength(16);
                results.RowDefinitions.Add(b);
                var dataIDBorder = new Border();
                dataIDBorder.BorderThickness = new Thickness(0.5);
                dataIDBorder.BorderBrush = Brushes.Black;
                // The Id cell is centered 10-point text with 5-unit side padding inside a 0.5-unit
                // border.
                var dataID = new TextBlock();
                dataID.FontSize = 10;
                dataID.Foreground = new System.Windows.Media.SolidColorBrush(Colors.Black);
                dataID.VerticalAlignment = VerticalAlignment.Center;
                dataID.Text = dataRow.Id;
                dataID.TextAlignment = TextAlignment.Center;
                dataID.Margin = new Thickness(5, 0, 5, 0);
                Grid.SetRow(dataID, headRowCounter);
                Grid.SetRow(dataIDBorder, headRowCounter);
                Grid.SetColumn(dataID, headColumnCounter);
                Grid.SetColumn(dataIDBorder, headColumnCounter);
                results.Children.Add(dataID);
                results.Children.Add(dataIDBorder);

                headColumnCounter++;

                dataIDBorder = new Border();
                dataIDBorder.BorderThickness = new Thickness(0.5);
                dataIDBorder.BorderBrush = Brushes.Black;
                dataID = new TextBlock();
                // Date and Comment use 9-point text, one point smaller than the Id. The comment
                // has no TextAlignment set, so it stays left aligned.
                dataID.FontSize = 9;
                dataID.Foreground = new System.Windows.Media.SolidColorBrush(Colors.Black);
                dataID.VerticalAlignment = VerticalAlignment.Center;
                dataID.Text = dataRow.Date;
                dataID.TextAlignment = TextAlignment.Center;
                dataID.Margin = new Thickness(5, 0, 5, 0);
                Grid.SetRow(dataID, headRowCounter);
                Grid.SetRow(dataIDBorder, headRowCounter);
                Grid.SetColumn(dataID, headColumnCounter);
                Grid.SetColumn(dataIDBorder, headColumnCounter);
                results.Children.Add(dataID);
                results.Children.Add(dataIDBorder);

                headColumnCounter++;

                dataIDBorder = new Border();
                dataIDBorder.BorderThickness = new Thickness(0.5);
                dataIDBorder.BorderBrush = Brushes.Black;
                dataID = new TextBlock();
                dataID.FontSize = 9;
                dataID.Foreground = new System.Windows.Media.SolidColorBrush(Colors.Black);
                dataID.VerticalAlignment = VerticalAlignment.Center;
                dataID.Text = dataRow.Comment;
                dataID.Margin = new Thickness(5, 0, 5, 0);
                Grid.SetRow(dataID, headRowCounter);
                Grid.SetRow(dataIDBorder, headRowCounter);
                Grid.SetColumn(dataID, headColumnCounter);
                Grid.SetColumn(dataIDBorder, headColumnCounter);
                results.Children.Add(dataID);
                results.Children.Add(dataIDBorder);

                headColumnCounter++;

                // Each Results entry other than the string "#" takes the next column, right
                // aligned at 11 points. A "#" leaves no empty cell, so the values after it move
                // one column to the left.
                foreach (string element in dataRow.Results)
                {
                    if (!element.Equals("#"))
                    {
                        dataIDBorder = new Border();
                        dataIDBorder.BorderThickness = new Thickness(0.5);
                        dataIDBorder.BorderBrush = Brushes.Black;
                        var dataElementId = new TextBlock();
                        dataElementId.FontSize = 11;
                        dataElementId.Foreground = new System.Windows.Media.SolidColorBrush(Colors.Black);
                        dataElementId.VerticalAlignment = VerticalAlignment.Center;
                        dataElementId.HorizontalAlignment = HorizontalAlignment.Right;
                        dataElementId.Margin = new Thickness(5, 0, 5, 0);
                        dataElementId.Text = element;
                        Grid.SetRow(dataElementId, headRowCounter);
                        Grid.SetRow(dataIDBorder, headRowCounter);
                        Grid.SetColumn(dataElementId, headColumnCounter);
                        Grid.SetColumn(dataIDBorder, headColumnCounter);
                        results.Children.Add(dataElementId);
                        results.Children.Add(dataIDBorder);

                        headColumnCounter++;

                    }
                }
                // headRowCounter counts only printed rows, so unchecked rows leave no gaps in the
                // table.
                headRowCounter++;
            }
            startindex += printlength;
            return results;
        }
    }
}
