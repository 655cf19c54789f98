/*
 * Writes a DataSet as XML to a named file or a stream; overloads without an encoding default to
 * Encoding.Unicode, and every path ends in the stream-and-encoding overload.
 */
using System.Data;
using System.IO;
using System.Text;
using System.Xml;

namespace ValnoVio.Shared
{
    public static class DataSetWriter
    {
        public static void WriteXml(DataSet dataSet, string filename, XmlWriteMode writeMode)
        {
            WriteXml(dataSet, filename, writeMode, Encoding.Unicode);
        }

        public static void WriteXml(DataSet dataSet, string filename, XmlWriteMode writeMode, Encoding encoding)
        {
            // FileMode.Create replaces any existing file, and the using block closes it after
            // writing.
            using (var fileStream = new FileStream(filename, FileMode.Create))
            {
                WriteXml(dataSet, fileStream, writeMode, encoding);
            }
        }

        public static void WriteXml(DataSet dataSet, Stream stream, XmlWriteMode writeMode)
        {
            WriteXml(dataSet, stream, writeMode, Encoding.Unicode);
        }

        public static void WriteXml(DataSet dataSet, Stream stream, XmlWriteMode writeMode, Encoding encoding)
        {
            // The encoding given here decides the bytes written to the caller's stream.
            var writer = new XmlTextWriter(stream, encoding);

            dataSet.WriteXml(writer, writeMode);
        }
    }
}
