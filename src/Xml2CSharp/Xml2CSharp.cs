/*
 * Maps an XML database export onto plain classes for XmlSerializer: an export-database root holds
 * tables, tables hold rows, and each row holds name-tagged col values. Serializer.Deserialize
 * reads a file into that tree.
 */
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
namespace Xml2CSharp
{
    [XmlRoot(ElementName = "col")]
    public class Col
    {
        [XmlAttribute(AttributeName = "name")]
        public string Name { get; set; }
        [XmlText]
        public string Text { get; set; }
    }

    [XmlRoot(ElementName = "row")]
    public class Row
    {
        [XmlElement(ElementName = "col")]
        public List<Col> Col { get; set; }
    }

    [XmlRoot(ElementName = "table")]
    public class Table
    {
        [XmlElement(ElementName = "row")]
        public List<Row> Row { get; set; }
        [XmlAttribute(AttributeName = "name")]
        public string Name { get; set; }
    }

    [XmlRoot(ElementName = "export-database")]
    public class Exportdatabase
    {
        [XmlElement(ElementName = "table")]
        public List<Table> Table { get; set; }
        [XmlAttribute(AttributeName = "name")]
        public string Name { get; set; }
    }
    public static class Serializer
    {
        public static Exportdatabase Deserialize(string path)
        {
            using (var stream = File.OpenRead(path))
            {
                var serializer = new XmlSerializer(typeof(Exportdatabase));
                using (TextReader reader = new StreamReader(stream))
                    try
                    {
                        // The as cast gives null for any other root type, and the catch turns
                        // malformed XML into null too, so callers only test for null. A file that
                        // cannot be opened still throws from File.OpenRead.
                        return serializer.Deserialize(reader) as Exportdatabase;
                    }
                    catch
                    {
                        return null;
                    }

            }
        }

    }
}
