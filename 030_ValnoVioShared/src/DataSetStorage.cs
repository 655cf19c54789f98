/*
 * Holds one DataSet that is loaded from and saved to a stream as XML carrying its own schema,
 * saving through DataSetWriter's default encoding, and disposes that DataSet along with itself.
 */
using System.Data;
using System.IO;

namespace ValnoVio.Shared
{
    public class DataSetStorage : DataStorageBase
    {
        private readonly DataSet m_data;

        public DataSetStorage()
            : this(new DataSet())
        {
        }

        internal DataSetStorage(DataSet initialData)
        {
            m_data = initialData;
        }

        public DataSet Data
        {
            get { return m_data; }
        }

        public override void Read(Stream stream)
        {
            // Clearing tables and schema first keeps the inline schema read next from merging with
            // earlier contents.
            Data.Reset();
            Data.ReadXml(stream, XmlReadMode.ReadSchema);
        }

        public override void Save(Stream stream)
        {
            DataSetWriter.WriteXml(Data, stream, XmlWriteMode.WriteSchema);
        }

        public override void Dispose()
        {
            if (m_data != null)
            {
                m_data.Dispose();
            }

            base.Dispose();
        }
    }
}
