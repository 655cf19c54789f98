/*
 * These tests cover the document content helpers. They check a gzip round trip through
 * CompressBinaryDocumentContent and DecompressBinaryDocumentContent. They check that a Document
 * built from a stream derives its client and server file names, MD5 hash, size and content. They
 * also check HashingComputer on a file, a null stream and a missing path, and
 * EnumeratorAggregations.Sum over ISummable items.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using ValnoVio.DocumentManagerBase;
using Xunit;

namespace Tests.DocumentManagerBaseTests
{
    public class DocumentContentTests
    {
        [Fact]
        public void CompressedContentDecompressesToTheOriginal()
        {
            // Larger than the 4098-byte read buffer and not very compressible, so several reads are needed.
            var data = new byte[100000];
            // The fixed seed makes the random bytes the same on every run.
            new Random(7).NextBytes(data);
            // Zeroing the first half gives the data enough redundancy that the compressed form is
            // shorter than the input.
            Array.Clear(data, 0, 50000);

            byte[] compressed = new CompressBinaryDocumentContent(data).Data;
            byte[] restored = new DecompressBinaryDocumentContent(compressed).Data;

            // The first two bytes 0x1f 0x8b are the gzip stream signature, so the output is a real
            // gzip stream and not raw deflate.
            Assert.Equal(new byte[] { 0x1f, 0x8b }, new[] { compressed[0], compressed[1] });
            Assert.True(compressed.Length < data.Length);
            Assert.Equal(data, restored);
        }

        [Fact]
        public void DocumentFromAStreamGetsItsNamesHashAndContent()
        {
            byte[] data = { 1, 2, 3, 4, 5 };
            var pk = new Guid("0f8fad5b-d9cb-469f-a165-70867728950e");

            using (var document = new Document(pk, "report.v2.pdf", 0, DateTime.Now, new MemoryStream(data), null))
            {
                // Only the last dot splits the name: "report.v2" keeps its inner dot, then "_",
                // the key and ".pdf" follow.
                Assert.Equal("report.v2_" + pk + ".pdf", document.Clientfilename);
                Assert.Equal(pk + ".pdf", document.Serverfilename);
                Assert.Equal(Convert.ToBase64String(MD5.Create().ComputeHash(data)), document.HashCode);
                Assert.Equal(5, document.Filesize);
                Assert.Equal(data, document.DocumentContent_.Data);
            }
        }

        [Fact]
        public void HashOfAFileIsTheBase64Md5OfItsContent()
        {
            byte[] data = { 1, 2, 3, 4, 5 };
            string path = Path.GetTempFileName();
            try
            {
                File.WriteAllBytes(path, data);
                Assert.Equal(Convert.ToBase64String(MD5.Create().ComputeHash(data)), HashingComputer.Compute(path));
            }
            finally
            {
                File.Delete(path);
            }
        }

        class Amount : ISummable<Amount>
        {
            public int Value;
            /// <summary>
            /// Add builds a new Amount and leaves both operands unchanged.
            /// </summary>
            public Amount Add(Amount other) { return new Amount { Value = Value + other.Value }; }
        }

        [Fact]
        public void SumOfObjectsAddsEveryItem()
        {
            // The sum is 2 + 3 + 4 = 9.
            Amount sum = new EnumeratorAggregations().Sum(new[] { new Amount { Value = 2 }, new Amount { Value = 3 }, new Amount { Value = 4 } });
            Assert.Equal(9, sum.Value);
        }

        [Fact]
        public void NoStreamOrNoFileGivesAnEmptyHash()
        {
            Assert.Equal(string.Empty, HashingComputer.Compute((Stream)null));
            // The temp path with a fresh Guid name cannot exist, so this is the missing-file case,
            // which returns an empty string rather than throwing.
            Assert.Equal(string.Empty, HashingComputer.Compute(Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".pdf")));
        }
    }
}
