/*
 * Moves document content between a local stream and the InspectionOrderLoader behind the runtime
 * service, either as one buffer or in chunks whose size the loader supplies. The chunked methods
 * resume from document.TransferPositionInDocument, advance it after each chunk and save the order
 * item through DocumentTaskSerializer each time, so the stored position follows the transfer. When
 * the loader throws StreamNotFoundException after the start of a document, both chunked methods
 * reset every position to 0 and begin again; at position 0 the exception propagates.
 */
using System;

using Ecert.Onsite.Core.Services;
using Ecert.Onsite.Core.InspectionOrderService;
using Ecert.Onsite.DocumentBase;
using System.IO;
using Ecert.Onsite.Core.Data;

namespace Ecert.Onsite.Document
{
    public class DocumentTransfer
    {
        public long ReceiveTransferPositionInDocument { get; private set; }

        public long SendTransferPositionInDocument { get; private set; }


        /// <summary>
        /// Receives a file of a particular range for the download (a specific range of a file in particular the File)
        /// </summary>
        /// <param name="document">Data object of the document to be read</param>
        /// <param name="stream">Content</param>
        /// <param name="orderItem"></param>
        public void ReceiveTransferInPeaces(DocumentBase.Document document, Stream stream, OrderItem orderItem)
        {
            IRuntimeService runtimeService = ServiceManager.Current.GetService<IRuntimeService>();

            // The request starts at the document's saved position, so a resumed download asks for
            // the next unread range.
            var documentInfo = new DocumentInfo();
            documentInfo.DocumentInfoTransferMode = DocumentInfoTransferMode.TransferInPeaces;
            documentInfo.DocumentServiceTransferProtocol = DocumentServiceTransferProtocol.Soap;
            documentInfo.Filelength = (int)document.Length;
            documentInfo.Filename = document.Name;
            documentInfo.HashCode = document.HashCode;
            documentInfo.PK_Document = document.Id;
            documentInfo.TransferPositionInDocument = (int)document.TransferPositionInDocument;

            var taskSerializer = new DocumentTaskSerializer();
            // oldTransferPositionInDocument holds the start offset of the chunk being fetched,
            // which is where that chunk is written into stream.
            var oldTransferPositionInDocument = documentInfo.TransferPositionInDocument;

            var newTransferPositionInDocument = documentInfo.TransferPositionInDocument;
            var documentPartLength = ((InspectionOrderLoader)runtimeService.Loader).DocumentPartLength();
            // Example with a part length of 65536 and a 150000 byte file: the position goes 0,
            // 65536, 131072, then is clamped to 150000, and the loop ends after three downloads.
            while (newTransferPositionInDocument < documentInfo.Filelength)
            {
                using (Stream streamObject = new MemoryStream())
                {
                    var include = false;
                    byte[] contentBuffer = null;
                    try
                    {
                        contentBuffer = ((InspectionOrderLoader)runtimeService.Loader).DownloadDocument(documentInfo);
                    }
                    catch (StreamNotFoundException)
                    {
                        // A missing stream at offset 0 means the document cannot be fetched at
                        // all, so the exception is rethrown; past offset 0 the download restarts
                        // from the beginning.
                        if (documentInfo.TransferPositionInDocument == 0)
                        {
                            throw;
                        }
                        include = true;
                    }
                    catch (System.Exception ex)
                    {
                        // Any other failure is wrapped with the same message, keeping the original
                        // as InnerException.
                        throw new System.Exception(ex.Message, ex);
                    }

                    // Resetting documentInfo and both local positions to 0 makes the next pass
                    // request the first chunk again and write it over stream from its start.
                    if (include)
                    {
                        newTransferPositionInDocument = 0;
                        document.TransferPositionInDocument = 0;
                        stream.Position = 0;
                        documentInfo.TransferPositionInDocument = 0;
                        document.Status = DocumentBase.Status.Downloaded;
                        orderItem.EndSynchronizing = true;
                        taskSerializer.Serialize(orderItem);
                    }
                    else
                    {
                        // The position advances by a whole part length and is clamped to the file
                        // length, so the loop ends once the last, possibly shorter, chunk is
                        // received.
                        newTransferPositionInDocument += documentPartLength;
                        if (newTransferPositionInDocument > documentInfo.Filelength)
                        {
                            newTransferPositionInDocument = documentInfo.Filelength;
                        }
                        
                        oldTransferPositionInDocument = documentInfo.TransferPositionInDocument;
                        documentInfo.TransferPositionInDocument = newTransferPositionInDocument;

                        // GenerateReceive copies the received bytes into the fresh MemoryStream,
                        // which is then read back into transferBuffer at its full length.
                        GenerateReceive(streamObject, contentBuffer, documentInfo, documentPartLength);

                        var transferBuffer = new byte[streamObject.Length];
                        streamObject.Position = 0;
                        streamObject.Read(transferBuffer, 0, transferBuffer.Length);

                        // The order item is saved with EndSynchronizing false before the chunk is
                        // written, and again with true after the document position advances, so
                        // the stored flag is false only while a chunk is being applied.
                        orderItem.StartSynchronizing = true;
                        orderItem.EndSynchronizing = false;
                        taskSerializer.Serialize(orderItem);

                        // Each chunk is written at its own start offset rather than appended,
                        // which needs a seekable stream.
                        stream.Position = oldTransferPositionInDocument;
                        stream.Write(transferBuffer, 0, transferBuffer.Length);
                        // The document position now equals the clamped end of this chunk, which is
                        // where a later call resumes.
                        document.TransferPositionInDocument = documentInfo.TransferPositionInDocument;
                        document.Status = DocumentBase.Status.Downloaded;
                        orderItem.EndSynchronizing = true;
                        taskSerializer.Serialize(orderItem);
                    }
                }
                stream.Flush();
            }
        }

        /// <summary>
        /// the document is loaded in whole
        /// </summary>
        /// <param name="document">Data object of the document to be read</param>
        /// <param name="stream">Content</param>
        /// <param name="orderItem"></param>
        public void ReceiveTransferInOne(DocumentBase.Document document, Stream stream, OrderItem orderItem)
        {
            IRuntimeService runtimeService = ServiceManager.Current.GetService<IRuntimeService>();
            var taskSerializer = new DocumentTaskSerializer();

            var documentInfo = new DocumentInfo();
            documentInfo.DocumentInfoTransferMode = DocumentInfoTransferMode.TransferInOne;
            documentInfo.DocumentServiceTransferProtocol = DocumentServiceTransferProtocol.Soap;
            documentInfo.Filelength = (int)document.Length;
            documentInfo.Filename = document.Name;
            documentInfo.HashCode = document.HashCode;
            documentInfo.PK_Document = document.Id;
            // The whole file is requested in one call from offset 0, whatever position the
            // document has saved.
            documentInfo.TransferPositionInDocument = 0;

            byte[] contentBuffer = ((InspectionOrderLoader)runtimeService.Loader).DownloadDocument(documentInfo);
            

            // The content goes straight into stream at position 0; the document's position and
            // status are left as they were.
            GenerateReceive(stream, contentBuffer, documentInfo, 0);
            taskSerializer.Serialize(orderItem);
        }

        /// <summary>
        /// Overwrites stream from position 0 with the whole buffer; an existing stream that is
        /// longer keeps its bytes past the buffer's end.
        /// </summary>
        private void GenerateReceive(Stream stream, byte[] contentBuffer, DocumentInfo documentInfo, int documentPartLength)
        {
            stream.Position = 0;
            stream.Write(contentBuffer, 0, contentBuffer.Length);
        }

        /// <summary>
        /// Sends a file of a particular range for the download (a specific area of a file in particular the File)
        /// </summary>
        /// <param name="document">Data object of the document to be sent</param>
        /// <param name="stream"></param>
        /// <param name="orderItem"></param>
        public void SendTransferInPeaces(DocumentBase.Document document, Stream stream, OrderItem orderItem)
        {
            IRuntimeService runtimeService = ServiceManager.Current.GetService<IRuntimeService>();

            var taskSerializer = new DocumentTaskSerializer();

            var documentInfo = new DocumentInfo();
            documentInfo.DocumentInfoTransferMode = DocumentInfoTransferMode.TransferInPeaces;
            documentInfo.DocumentServiceTransferProtocol = DocumentServiceTransferProtocol.Soap;
            documentInfo.Filelength = (int)document.Length;
            documentInfo.Filename = document.Name;
            documentInfo.HashCode = document.HashCode;
            documentInfo.PK_Document = document.Id;
            documentInfo.FK_DocumentHistory = document.FK_DocumentHistory;
            documentInfo.SystemFileArt = document.SystemFileArt;
            // The upload resumes at the saved position: both documentInfo and stream start there.
            documentInfo.TransferPositionInDocument = (int)document.TransferPositionInDocument;
            int newTransferPositionInDocument = (int)document.TransferPositionInDocument;
            var documentPartLength = ((InspectionOrderLoader)runtimeService.Loader).DocumentPartLength();
            stream.Position = document.TransferPositionInDocument;
            // The file length sent to the loader comes from stream, replacing the document's
            // stored length, so the loop bound matches the bytes actually available.
            documentInfo.Filelength = Convert.ToInt32(stream.Length);

            while (newTransferPositionInDocument < documentInfo.Filelength)
            {
                using (Stream streamObject = new MemoryStream())
                {
                    byte[] contentBuffer;
                    // Each chunk holds the smaller of the remaining bytes and the part length,
                    // e.g. 18928 bytes for the last chunk of a 150000 byte stream with parts of
                    // 65536.
                    if ((stream.Length - stream.Position) < documentPartLength)
                    {
                        contentBuffer = new byte[stream.Length - stream.Position];
                        stream.Read(contentBuffer, 0, contentBuffer.Length);
                    }
                    else
                    {
                        contentBuffer = new byte[documentPartLength];
                        stream.Read(contentBuffer, 0, contentBuffer.Length);
                    }

                     


                    GenerateSend(streamObject, contentBuffer, documentInfo);

                    var transferBuffer = new byte[streamObject.Length];
                    streamObject.Position = 0;
                    streamObject.Read(transferBuffer, 0, transferBuffer.Length);

            

                    // The first attempt always runs. A general exception sets upload and allows up
                    // to five attempts in all, and the fifth failure is rethrown wrapped; a
                    // successful call leaves upload false and ends the loop.
                    var upload = false;
                    var tryCount = 0;

                    var documentNotFound = false;
                    while ((upload && tryCount< 5) || tryCount==0)
                    {
                        tryCount++;
                        upload = false;

                        try
                        {
                            ((InspectionOrderLoader)runtimeService.Loader).UploadDocument(documentInfo, transferBuffer);
                        }
                        catch (StreamNotFoundException)
                        {
                            // As in the download, a missing stream at offset 0 is rethrown, while
                            // later it leaves the retries and restarts the upload.
                            if (documentInfo.TransferPositionInDocument == 0)
                            {
                                throw;
                            }
                            documentNotFound = true;
                            break;
                        }
                        catch (System.Exception ex)
                        {
                            upload = true;
                            if (tryCount == 5)
                            {
                                throw new System.Exception(ex.Message, ex);
                            }
                        }
                    }

                    if (documentNotFound)
                    {
                        // Because continue skips the position update, the next pass reads the
                        // first chunk from stream position 0 and uploads it with offset 0.
                        newTransferPositionInDocument = 0;
                        document.TransferPositionInDocument = 0;
                        stream.Position = 0;
                        documentInfo.TransferPositionInDocument = 0;
                        document.Status = DocumentBase.Status.UploadReady;
                        orderItem.EndSynchronizing = true;
                        taskSerializer.Serialize(orderItem);
                        continue;
                    }

                    // The loop counter advances by a full part length clamped to the file length,
                    // while the saved positions take stream.Position, the bytes actually consumed
                    // so far.
                    newTransferPositionInDocument += documentPartLength;
                    if (newTransferPositionInDocument > documentInfo.Filelength)
                    {
                        newTransferPositionInDocument = documentInfo.Filelength;
                    }
                    document.TransferPositionInDocument = stream.Position;
                    // During the upload, documentInfo held the chunk's start offset; it now moves
                    // to the next chunk's start.
                    documentInfo.TransferPositionInDocument = (int)stream.Position;
                    document.Status = DocumentBase.Status.UploadReady;
                    orderItem.EndSynchronizing = true;
                    // Saving after every chunk keeps the stored document position in step with the
                    // upload.
                    taskSerializer.Serialize(orderItem);
                }
            }
        }

        /// <summary>
        /// Sends the document in a whole
        /// </summary>
        /// <param name="document"></param>
        /// <param name="stream"></param>
        public void SendTransferInOne(DocumentBase.Document document, Stream stream, OrderItem orderItem)
        {
            IRuntimeService runtimeService = ServiceManager.Current.GetService<IRuntimeService>();

            var taskSerializer = new DocumentTaskSerializer();

            var documentInfo = new DocumentInfo();
            documentInfo.DocumentInfoTransferMode = DocumentInfoTransferMode.TransferInOne;
            documentInfo.DocumentServiceTransferProtocol = DocumentServiceTransferProtocol.Soap;
            documentInfo.Filelength = (int)document.Length;
            documentInfo.Filename = document.Name;
            documentInfo.HashCode = document.HashCode;
            documentInfo.PK_Document = document.Id;
            documentInfo.FK_DocumentHistory = document.FK_DocumentHistory;
            // A single upload starts at offset 0 and sends the document's stored length as
            // Filelength, whereas the chunked send uses the stream length.
            documentInfo.TransferPositionInDocument = 0;

            // The whole stream, from position 0, is read into one buffer of stream.Length bytes.
            var contentBuffer = new byte[stream.Length];
            stream.Position = 0;
            stream.Read(contentBuffer, 0, contentBuffer.Length);

            using (Stream streamObject = new MemoryStream())
            {
                GenerateSend(streamObject, contentBuffer, documentInfo);

                var transferBuffer = new byte[streamObject.Length];
                streamObject.Position = 0;
                streamObject.Read(transferBuffer, 0, transferBuffer.Length);

                ((InspectionOrderLoader)runtimeService.Loader).UploadDocument(documentInfo, transferBuffer);

                // A loader failure propagates before this save, so the order item is only saved
                // after a successful upload.
                taskSerializer.Serialize(orderItem);
            }
        }

        /// <summary>
        /// Overwrites stream from position 0 with the buffer; with the fresh MemoryStream used by
        /// both send methods, the result is exactly the buffer's bytes.
        /// </summary>
        public void GenerateSend(Stream stream, byte[] contentBuffer, DocumentInfo documentInfo)
        {
            stream.Position = 0;
            stream.Write(contentBuffer, 0, contentBuffer.Length);
        }

    }
}
