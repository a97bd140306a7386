/*
 * Reads a database export through Xml2CSharp.Serializer, copies each row of the MEASURES table
 * into a ReadedData record, fills in defaults for dates and optional columns, and formats the
 * maximum readings to a number of decimals chosen by their unit. Load drives this: it
 * deserializes, fills Measures, writes the row count into MainWindow.Instance.rowNumber, then
 * passes Measures to MainWindow.Instance.getDevices, whose answer can turn the result false.
 * CutNumber and GetFormatString are static helpers Load calls per value. gridList is a separate
 * record for one grid row.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;

namespace elvito
{
    /// <summary>
    /// One display row of measurement data. All values are kept as strings, and Results holds four
    /// result slots.
    /// </summary>
    public class gridList
    {
        public bool CheckBox { get; set; }
        public bool IsRowEnabled { get; set; }
        public Visibility CheckBoxVisibility { get; set; }
        public string Id { get; set; }
        public string Date { get; set; }
        public string Comment { get; set; }
        public string Device { get; set; }
        public string Test_mode { get; set;}
        public string Freq { get; set; }
        public string Max1_CH1 { get; set; }
        public string Max2_CH1 { get; set; }
        public string Max1_CH2 { get; set; }
        public string Max2_CH2 { get; set; }
        public string[] Results { get; set; }
        public string Unit1 { get; set; }
        public string Unit2 { get; set; }
        public string Unit1_2 { get; set; }
        public string Unit2_2 { get; set; }
        public string CalDate { get; set; }
        public string SetDate { get; set; }
        public string Result1_CH1 { get; set; }
        public string Result2_CH1 { get; set; }
        public string Result1_CH2 { get; set; }
        public string Result2_CH2 { get; set; }
        public Brush BackGroundColor { get; set; }
        public string Upper { get; set; }
        public string Lower { get; set; }
        /// <summary>
        /// Starts with all four Results set to "#" and a transparent background, so a row shows
        /// placeholders until real results are written.
        /// </summary>
        public gridList()
        {
            Results = new string[4];
            for (var i = 0; i < Results.Length; i++) Results[i] = "#";
            BackGroundColor = Brushes.Transparent;
        }
    }
    public class LoadfromXMl
    {
        /// <summary>
        /// Load appends one ReadedData per MEASURES row here, and the whole list is what getDevices
        /// receives.
        /// </summary>
        public List<ReadedData> Measures = new List<ReadedData>();
        /// <summary>
        /// Each constructor call replaces this with the newest instance, so other code reaching
        /// Instance sees the last loader created.
        /// </summary>
        public static LoadfromXMl Instance = null;
        /// <summary>
        /// Built inside Load before any row is read, so CutNumber prints with "." as the decimal
        /// mark whatever the machine's culture.
        /// </summary>
        public System.Globalization.NumberFormatInfo format;
        public LoadfromXMl()
        {
            Instance = this;
        }
        /// <summary>
        /// Returns true only when the file deserializes, every table is named MEASURES and
        /// getDevices accepts the loaded list. A required column missing from a row makes First
        /// throw out of this method.
        /// </summary>
        public bool Load(string path)
        {
            bool result = false;
            Xml2CSharp.Exportdatabase exportdatabase = Xml2CSharp.Serializer.Deserialize(path);
            // A null result means the file could not be read as an export, so the method shows the
            // message box below and loads nothing.
            if (exportdatabase != null && exportdatabase.Table.Any())
            {
                format = new System.Globalization.NumberFormatInfo();
                format.NegativeSign = "-";
                format.NumberGroupSeparator = " ";
                format.NumberDecimalSeparator = ".";
                result = true;
                foreach (var table in exportdatabase.Table)
                {
                    // Only MEASURES rows are loaded; any other table leaves its rows unread but
                    // makes the whole result false, while loading of the other tables carries on.
                    if (table.Name.Equals( "MEASURES"))
                    {
                        // Set before the rows are read, so a table with no rows gives 0 and not
                        // the previous file's count.
                        MainWindow.Instance.rowNumber = table.Row.Count;
                        foreach (var row in table.Row)
                        {
                            var measure = new ReadedData();
                            // First throws when the named column is missing, so the columns read
                            // without a try block are required in every row.
                            measure._id = row.Col.First(x => x.Name == "_id").Text;
                            measure.channel = row.Col.First(x => x.Name == "channel").Text;
                            if (measure.channel == null) measure.channel = "";
                            measure.cal_date = row.Col.First(x => x.Name == "cal_date").Text;
                            // A null cal_date text makes Length throw, and the catch turns that
                            // into "N/A" as well; a text shorter than ten characters also becomes
                            // "N/A".
                            try
                            {
                                if (measure.cal_date.Length < 10)
                                {
                                    measure.cal_date = "N/A";
                                }
                            }
                            catch (Exception)
                            {
                                measure.cal_date = "N/A";
                            }
                            // The outer catch covers a row with no set_date column at all, and the
                            // inner one covers a column with null text; both give "N/A", like a
                            // short value.
                            try
                            {
                                measure.set_date = row.Col.First(x => x.Name == "set_date").Text;
                                try
                                {
                                    if (measure.set_date.Length < 10)
                                    {
                                        measure.set_date = "N/A";
                                    }
                                }
                                catch (Exception)
                                {
                                    measure.set_date = "N/A";
                                }
                            }
                            catch (Exception)
                            {
                                measure.set_date = "N/A";
                            }
                            measure.date = row.Col.First(x => x.Name == "date").Text;
                            measure.comment = row.Col.First(x => x.Name == "comment").Text;
                            if (measure.comment == null) measure.comment = "";
                            measure.mode = row.Col.First(x => x.Name == "mode").Text;

                            measure.device = row.Col.First(x => x.Name == "device").Text;
                            measure.ymax = row.Col.First(x => x.Name == "ymax").Text;
                            measure.ymax2 = row.Col.First(x => x.Name == "ymax2").Text;
                            measure.freq = row.Col.First(x => x.Name == "freq").Text;
                            measure.data_number = row.Col.First(x => x.Name == "data_number").Text;
                            measure.data_number2 = row.Col.First(x => x.Name == "data_number2").Text;
                            measure.max1_CH1 = row.Col.First(x => x.Name == "max1").Text;
                            // max2, max1_2, max2_2, unit2 and data2 are optional. A missing column
                            // or null text leaves "", which the formatting steps below then skip.
                            try
                            {
                                measure.max2_CH1 = row.Col.First(x => x.Name == "max2").Text;
                            }
                            catch (Exception)
                            {
                                measure.max2_CH1 = "";
                            }
                            if (measure.max2_CH1 == null) measure.max2_CH1 = "";
                            measure.unit = row.Col.First(x => x.Name == "unit").Text;
                            try
                            {
                                measure.max1_CH2 = row.Col.First(x => x.Name == "max1_2").Text;
                            }
                            catch (Exception)
                            {
                                measure.max1_CH2 = "";
                            }
                            if (measure.max1_CH2 == null) measure.max1_CH2 = "";
                            try
                            {
                                measure.max2_CH2 = row.Col.First(x => x.Name == "max2_2").Text;
                            }
                            catch (Exception)
                            {
                                measure.max2_CH2 = "";
                            }
                            if (measure.max2_CH2 == null) measure.max2_CH2 = "";
                            try
                            {
                                measure.unit2 = row.Col.First(x => x.Name == "unit2").Text;
                            }
                            catch (Exception)
                            {
                                measure.unit2 = "";
                            }
                            if (measure.unit2 == null) measure.unit2 = "";
                            measure.dispScale = row.Col.First(x => x.Name == "dispScale").Text;
                            measure.ch2selected = row.Col.First(x => x.Name == "ch2selected").Text;

                            measure.upper = row.Col.First(x => x.Name == "upper").Text;
                            measure.lower = row.Col.First(x => x.Name == "lower").Text;
                            measure.trigger = row.Col.First(x => x.Name == "trigger").Text;
                            measure.trigger2 = row.Col.First(x => x.Name == "trigger2").Text;
                            measure.lastX = row.Col.First(x => x.Name == "lastX").Text;
                            measure.natR1 = row.Col.First(x => x.Name == "natR1").Text;
                            measure.natR2 = row.Col.First(x => x.Name == "natR2").Text;
                            measure.dispConv = row.Col.First(x => x.Name == "dispConv").Text;
                            measure.dispConv2 = row.Col.First(x => x.Name == "dispConv2").Text;
                            measure.data = row.Col.First(x => x.Name == "data").Text;
                            try
                            {
                                measure.data2 = row.Col.First(x => x.Name == "data2").Text;
                            }
                            catch (Exception)
                            {
                                measure.data2 = "";
                            }
                            if (measure.data2 == null) measure.data2 = "";
                            // max1 is formatted without a check, since CutNumber already returns
                            // "" for "". With unit "Nm" the text "12.34567" becomes "12.346".
                            measure.max1_CH1 = LoadfromXMl.CutNumber(measure.max1_CH1, LoadfromXMl.GetFormatString(measure.unit), format);


                            // The second channel values take unit2's decimal count, while both
                            // first-channel maxima use unit.
                            if (measure.max2_CH1 != "") measure.max2_CH1 = LoadfromXMl.CutNumber(measure.max2_CH1, LoadfromXMl.GetFormatString(measure.unit), format);

                            if (measure.max1_CH2 != "") measure.max1_CH2 = LoadfromXMl.CutNumber(measure.max1_CH2, LoadfromXMl.GetFormatString(measure.unit2), format);

                            if (measure.max2_CH2 != "") measure.max2_CH2 = LoadfromXMl.CutNumber(measure.max2_CH2, LoadfromXMl.GetFormatString(measure.unit2), format);
                            Measures.Add(measure);
                        }
                    }
                    else
                    {
                        result = false;
                    }
                }
                // getDevices gets the full list, including records left from earlier calls, and a
                // false answer turns the whole load false.
                var check = MainWindow.Instance.getDevices(Measures);
                if (!check) result = false;
                return result;
            }
            else
            {
                // This path returns false without touching Measures or rowNumber.
                MessageBox.Show("Import xml failed. Wrong structure.", "Import");
                return false;
            }
        }
        /// <summary>
        /// Parses number with the invariant culture and re-prints it with formatstring and
        /// numformat. "" gives "", and text that is not a number is returned unchanged, so a bad
        /// value is shown as it was stored.
        /// </summary>
        public static string CutNumber(string number, string formatstring, System.Globalization.NumberFormatInfo numformat)
        {
            string result = "";
            if (number != "")
            {
                try
                {
                    result = double.Parse(number, System.Globalization.CultureInfo.InvariantCulture).ToString(formatstring, numformat);
                }
                catch (Exception)
                {
                    result = number;
                }
            }
            return result;
        }
        /// <summary>
        /// Maps a unit name to a fixed-point format string giving its number of decimals, e.g.
        /// "Tonn" gives F4, so 1.5 prints as "1.5000".
        /// </summary>
        public static string GetFormatString(string unit)
        {
            string result = "";
            switch (unit)
            {
                case "Nm":
                    result = "F3";
                    break;
                case "dNm":
                    result = "F2";
                    break;
                case "Ncm":
                    result = "F1";
                    break;
                case "Kgfcm":
                    result = "F2";
                    break;
                case "LbfIn":
                    result = "F2";
                    break;
                case "LbfFt":
                    result = "F3";
                    break;
                case "N":
                    result = "F2";
                    break;
                case "Kg":
                    result = "F3";
                    break;
                case "Lb":
                    result = "F2";
                    break;
                case "Tonn":
                    result = "F4";
                    break;
                case "mm":
                    result = "F2";
                    break;
                case "%":
                    result = "F2";
                    break;
                case "mV/V":
                    result = "F4";
                    break;
                // Unknown units and a null unit fall through to three decimals.
                default:
                    result = "F3";
                    break;
            }
            return result;
        }
    }
}
