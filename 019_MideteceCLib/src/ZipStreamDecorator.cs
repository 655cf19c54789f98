/*
 * GZip helpers. Write compresses a whole MemoryStream into a new one. Compress turns a string into
 * base64 text, made of a 4-byte length prefix followed by the gzip bytes of its UTF-8 form.
 * Decompress reverses Compress. Read returns the given stream unchanged.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace Midetec.eCLib
{
    public static class ZipStreamDecorator
    {
        public static MemoryStream Write(MemoryStream stream)
        {
            var ms = new MemoryStream();
            {
                // leaveOpen is true, so closing the gzip stream writes its remaining data without
                // disposing ms; the returned stream's position is at its end.
                using (var gzip = new GZipStream(ms, CompressionMode.Compress, true))
                {
                    Byte[] buffer = new byte[stream.Length];
                    // The whole input is read from position 0, whatever its position was on entry.
                    stream.Position = 0;
                    stream.Read(buffer, 0, buffer.Length);
                    gzip.Write(buffer, 0, buffer.Length);
                    gzip.Close();

                    return ms;
                }
            }
        }

        public static MemoryStream Read(MemoryStream stream, int length)
        {
            Byte[] buffer = new byte[length];
            // Returns the same stream instance without reading it or moving its position.
            return stream;
        }

        /// <summary>
        /// http://stackoverflow.com/questions/7343465/compression-decompression-string-with-c-sharp
        /// </summary>
        /// <param name="text"></param>
        /// <returns></returns>
        public static string Compress(string text)
        {
            using (var outputSream = new MemoryStream())
            {
                byte[] inputBytes = Encoding.UTF8.GetBytes(text);
                // The gzip stream is disposed before the output is read, so all compressed data,
                // including the gzip footer, is in the stream.
                using (var gzip = new GZipStream(outputSream, CompressionMode.Compress, true))
                {
                    gzip.Write(inputBytes, 0, inputBytes.Length);
                }
                outputSream.Position = 0;

                using (var memoryStream = new MemoryStream())
                {
                    Byte[] outputBytes = new byte[outputSream.Length];

                    outputSream.Read(outputBytes, 0, outputBytes.Length);

                    // The layout is 4 bytes of uncompressed length in machine byte order, then the
                    // gzip data; for "abc" the prefix holds 3.
                    var oBytes = new byte[outputBytes.Length + 4];
                    Buffer.BlockCopy(outputBytes, 0, oBytes, 4, outputBytes.Length);
                    Buffer.BlockCopy(BitConverter.GetBytes(inputBytes.Length), 0, oBytes, 0, 4);
                    return Convert.ToBase64String(oBytes);
                }
            }
        }

        public static string Decompress(string compressedText)
        {
            using (var outputSream = new MemoryStream())
            {

                byte[] bytes = Convert.FromBase64String(compressedText);
                // The length prefix sizes the output buffer, and the loop reads until the buffer
                // is full, because a gzip Read can return fewer bytes than asked.
                int iLength = BitConverter.ToInt32(bytes, 0);
                outputSream.Write(bytes, 4, bytes.Length - 4);
                byte[] outputBytes = new byte[iLength];
                outputSream.Position = 0;
                using (var gzip = new GZipStream(outputSream, CompressionMode.Decompress))
                {
                    int offset = 0, read;
                    while (offset < outputBytes.Length && (read = gzip.Read(outputBytes, offset, outputBytes.Length - offset)) > 0)
                        offset += read;
                }

                // If the data ends early, the unfilled bytes stay zero and are decoded as well.
                return Encoding.UTF8.GetString(outputBytes);
            }
        }

    }

}
