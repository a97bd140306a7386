/*
 * Uses xUnit to check that Serializer.Deserialize reads the export file from the test run's base
 * directory into tables of rows with named columns. It also checks that Deserialize returns null
 * for XML with another root and throws for a missing path. LoadfromXMl.CutNumber is checked to
 * round numbers to the decimals that GetFormatString picks for a unit, writing a dot as the
 * separator under any culture.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using Xml2CSharp;
using Xunit;

namespace elvito.Tests
{
    public class ExportFileTests
    {
        static string DataFile(string name)
        {
            return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, name);
        }

        [Fact]
        public void Deserialize_reads_the_measures_table_into_rows_of_named_columns()
        {
            Exportdatabase export = Serializer.Deserialize(DataFile("export.stslc"));

            Table table = export.Table.Single();
            Assert.Equal("MEASURES", table.Name);
            Assert.Equal(2, table.Row.Count);
            Assert.Equal("Peak", table.Row[0].Col.First(c => c.Name == "mode").Text);
            // A column with no text reads as null.
            Assert.Null(table.Row[0].Col.First(c => c.Name == "max2").Text);
            Assert.Equal("Double Peaks", table.Row[1].Col.First(c => c.Name == "mode").Text);
            Assert.Equal("[0.0,3.14159,1.0,-2.5,0.0]", table.Row[1].Col.First(c => c.Name == "data2").Text);
        }

        [Fact]
        public void Deserialize_gives_null_for_xml_of_another_shape_and_throws_for_a_missing_file()
        {
            string other = Path.GetTempFileName();
            try
            {
                File.WriteAllText(other, "<settings><value>1</value></settings>");
                Assert.Null(Serializer.Deserialize(other));
            }
            finally
            {
                File.Delete(other);
            }
            Assert.Throws<FileNotFoundException>(() => Serializer.Deserialize(DataFile("missing.stslc")));
        }

        [Fact]
        public void CutNumber_rounds_to_the_units_decimals_with_a_dot_whatever_the_culture()
        {
            var format = new NumberFormatInfo { NegativeSign = "-", NumberGroupSeparator = " ", NumberDecimalSeparator = "." };
            CultureInfo before = Thread.CurrentThread.CurrentCulture;
            // Polish formatting uses a comma as the decimal separator, so a dot in each result
            // shows that CutNumber follows the passed format and not the thread culture.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("pl-PL");
            try
            {
                Assert.Equal("12.346", LoadfromXMl.CutNumber("12.3456", LoadfromXMl.GetFormatString("Nm"), format));
                Assert.Equal("-9.3", LoadfromXMl.CutNumber("-9.27", LoadfromXMl.GetFormatString("Ncm"), format));
                // An unknown unit still gives a format; the expected 1234.500 shows it keeps three
                // decimals.
                Assert.Equal("1234.500", LoadfromXMl.CutNumber("1234.5", LoadfromXMl.GetFormatString("unknown"), format));
                // Text that does not parse as a number comes back unchanged.
                Assert.Equal("n/a", LoadfromXMl.CutNumber("n/a", LoadfromXMl.GetFormatString("Nm"), format));
                Assert.Equal("", LoadfromXMl.CutNumber("", LoadfromXMl.GetFormatString("Nm"), format));
            }
            finally
            {
                // Restores the culture so that later tests on this thread are not affected.
                Thread.CurrentThread.CurrentCulture = before;
            }
        }
    }
}
