/*
 * Tests a file stream that holds back its writes and puts them onto the target file only when
 * disposed, and a helper that turns parameter strings into SQL values. Each test instance works in
 * its own new temp directory, which the constructor creates and Dispose deletes with all its
 * contents, so file-count checks see only that test's files.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Text;
using Midetec.Core;
using Midetec.Core.Data.SqlClient;
using Midetec.Core.IO;
using Xunit;

namespace Tests.MidetecCoreTests
{
    public class IoAndSqlTests : IDisposable
    {
        /// <summary>
        /// The GUID in the name keeps separate test instances from sharing a directory.
        /// </summary>
        private readonly string m_dir = Path.Combine(Path.GetTempPath(), "tfs-" + Guid.NewGuid().ToString("N"));

        public IoAndSqlTests()
        {
            Directory.CreateDirectory(m_dir);
        }

        public void Dispose()
        {
            Directory.Delete(m_dir, true);
        }

        [Fact]
        public void TransactionalFileStreamReplacesTheTargetOnlyOnDispose()
        {
            string target = Path.Combine(m_dir, "Localization.DE.xml");
            File.WriteAllText(target, "alt");

            using (FileStream stream = new TransactionalFileStream(target, FileMode.Truncate, FileAccess.Write, FileShare.None))
            {
                byte[] data = Encoding.UTF8.GetBytes("neu");
                stream.Write(data, 0, data.Length);
                stream.Flush();
                // Even after Flush the target still holds the old text, so the written bytes reach
                // it only on Dispose.
                Assert.Equal("alt", File.ReadAllText(target));
            }

            Assert.Equal("neu", File.ReadAllText(target));
            // Exactly one file remains, so whatever side file the stream used is gone and only the
            // target is left.
            Assert.Single(Directory.GetFiles(m_dir));
        }

        [Fact]
        public void TransactionalFileStreamKeepsModeRules()
        {
            string missing = Path.Combine(m_dir, "fehlt.txt");
            // Truncate on a missing file must throw as a plain FileStream would, and must leave no
            // file behind.
            Assert.Throws<FileNotFoundException>(() => new TransactionalFileStream(missing, FileMode.Truncate, FileAccess.Write));
            Assert.Empty(Directory.GetFiles(m_dir));

            string target = Path.Combine(m_dir, "settings.bin");
            File.WriteAllText(target, "abc");
            using (FileStream stream = new TransactionalFileStream(target, FileMode.OpenOrCreate, FileAccess.Write))
                stream.WriteByte((byte)'X');
            // OpenOrCreate keeps the existing contents and writes from position 0, so one byte
            // over "abc" gives "Xbc".
            Assert.Equal("Xbc", File.ReadAllText(target));
        }

        [Fact]
        public void SafeConvertValueTurnsParameterStringsIntoSqlTypes()
        {
            Guid g = Guid.NewGuid();
            DateTime date = new DateTime(2026, 12, 13, 10, 30, 0);

            // For non-text types, empty or null input becomes DBNull, while NVarChar keeps the
            // empty string.
            Assert.Equal(DBNull.Value, SqlParameterUtils.SafeConvertValue(SqlDbType.Int, ""));
            Assert.Equal(DBNull.Value, SqlParameterUtils.SafeConvertValue(SqlDbType.UniqueIdentifier, null));
            Assert.Equal(true, SqlParameterUtils.SafeConvertValue(SqlDbType.Bit, "1"));
            Assert.Equal(g, SqlParameterUtils.SafeConvertValue(SqlDbType.UniqueIdentifier, g.ToString()));
            Assert.Equal(date, SqlParameterUtils.SafeConvertValue(SqlDbType.DateTime, date.ToDBSelString()));
            // The extension form takes the SQL type from the parameter itself.
            Assert.Equal(1.5m, new SqlParameter("@x", SqlDbType.Decimal).SafeConvertValue("1.5"));
            Assert.Equal("", SqlParameterUtils.SafeConvertValue(SqlDbType.NVarChar, ""));
            // Input that cannot be parsed throws instead of becoming DBNull.
            Assert.Throws<FormatException>(() => SqlParameterUtils.SafeConvertValue(SqlDbType.Int, "abc"));
        }
    }
}
