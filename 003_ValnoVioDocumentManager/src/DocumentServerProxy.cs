/*
 * Forwards document storage calls to a remote document server object held in one static field.
 * Every instance shares that connection, and the first constructor to find it null creates it from
 * settings read once from the DienstEinstellungen table. Save and Load move a whole document in
 * one call, while SaveBlock and LoadBlock move it in blocks of the standard package size. Each
 * path picks plain or compressed transfer from the item's CompressionMode_ and records progress in
 * PackageAttitude_.TransferPosition. Check, copy, delete, rename and history calls build server
 * filenames through FilenameGenerator.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Runtime.Remoting;
using DocumentDienst;
using ValnoVio.DocumentManager.DataLib;
using ValnoVio.DocumentManagerBase;
using DocumentServer;

namespace ValnoVio.DocumentManager
{
  public class DocumentServerProxy
  {
    /// <summary>
    /// Shared by all instances, and replaced only by InitializeDocumentServer and by CheckService
    /// after a failed liveness check.
    /// </summary>
    private static DocumentDienst.DocumentServer documentServer = null;

    private const string TRENNZEICHEN = "_";
    private const string TCP = "tcp://";
    private const char PUNKTSPLITTER = '.';
    private const char BACKSLASCHSPLITTER = '\\';

    /// <summary>
    /// This field is static, so the last constructor given a mode overwrites it for all instances.
    /// It reaches the server only when InitializeDocumentServer runs.
    /// </summary>
    private static IDataAccessLayerBase.DatabaseModeEnum databaseMode_;
    /// <summary>
    /// Starts true, so the first CheckService asks the existing proxy instead of recreating it. A
    /// failed or negative check sets it false, and the next CheckService then builds a new proxy
    /// first.
    /// </summary>
    private static bool ServiceAlive = true;
    /// <summary>
    /// Nullable because ServiceSettings is a struct, and null marks settings that are not loaded
    /// yet. After the first load the value is reused for the rest of the process.
    /// </summary>
    private static ServiceSettings? serviceSettings = null;

    public DocumentServerProxy()
    {
      // Connects only when no shared proxy exists yet, so later instances reuse the existing
      // connection.
      if (documentServer == null)
        InitializeDocumentServer();
    }

    public DocumentServerProxy(IDataAccessLayerBase.DatabaseModeEnum databaseMode)
    {
      databaseMode_ = databaseMode;
      // A mode passed after the connection exists is stored, but the connection is not rebuilt
      // with it.
      if (documentServer == null)
        InitializeDocumentServer();
    }

    public static bool ServiceAliveFlag
    {
      get { return ServiceAlive; }
    }

    /// <summary>
    /// Returns the server's IsAlive answer and stores it in ServiceAlive. Any exception, from the
    /// recreation or from the call, yields false. Example: after a failure ServiceAlive is false,
    /// so the next call first recreates the proxy and then asks it again.
    /// </summary>
    public bool CheckService()
    {
      try
      {
        if (!ServiceAlive)
        {
          documentServer = DocumentServerInitializer.ReCreateServerProxy();
        }
        return ServiceAlive = documentServer.IsAlive();
      }
      catch
      {
        ServiceAlive = false;
      }
      return ServiceAlive;
    }

    /// <summary>
    /// Any exception, such as an unreachable server, is reported as false, the same answer as a
    /// missing file.
    /// </summary>
    public bool CheckDocument(TransferItem transferItem)
    {
      try
      {
        return documentServer.CheckFile(transferItem.Document_.Serverfilename);
      }
      catch
      {
        return false;
      }
    }

    public bool CheckDocumentHistory(TransferItem transferItem)
    {
      try
      {
        string serverFilename = transferItem.Document_.Serverfilename;
        // After a content type change, the file is looked up under the name built from PK and the
        // original content type. History passes that same name first to SendToHistory.
        if (transferItem.Document_.ChangedContentType_)
        {
          serverFilename = FilenameGenerator.GenerateServerFilenameFromContentType(transferItem.Document_.PK, transferItem.Document_.OriginalContentType_);
        }
        return documentServer.CheckFile(serverFilename);
      }
      catch
      {
        return false;
      }
    }

    /// <summary>
    /// Whole-document upload. Only items in PackageMode.None are handled, and a compression mode
    /// other than None or Zip does nothing. On success TransferPosition equals the content length,
    /// e.g. 5000 for a 5000-byte document.
    /// </summary>
    public void Save(TransferItem transferItem)
    {
      if (transferItem.PackageAttitude_.PackageMode_ == PackageMode.None)
      {
        if (transferItem.CompressionMode_ == CompressionMode.None)
        {
          SaveCompressionModeNone(transferItem);
        }
        else if (transferItem.CompressionMode_ == CompressionMode.Zip)
        {
          SaveCompressionModeZip(transferItem);
        }
      }
    }

    private void SaveCompressionModeZip(TransferItem transferItem)
    {
      // The whole content is compressed in memory before a single write call.
      CompressBinaryDocumentContent compressBinary = new CompressBinaryDocumentContent(transferItem.Document_.DocumentContent_.Data);
      documentServer.WriteCompressedFile(compressBinary.Data, transferItem.Document_.Serverfilename);
      // Progress counts uncompressed bytes, not the number of bytes sent.
      transferItem.PackageAttitude_.TransferPosition = transferItem.Document_.DocumentContent_.Data.Length;
    }

    private void SaveCompressionModeNone(TransferItem transferItem)
    {
      documentServer.WriteFile(transferItem.Document_.DocumentContent_.Data, transferItem.Document_.Serverfilename);
      transferItem.PackageAttitude_.TransferPosition = transferItem.Document_.DocumentContent_.Data.Length;
    }

    /// <summary>
    /// Block upload for PackageMode.Blocksize items. Other modes are ignored here, just as Save
    /// ignores block items.
    /// </summary>
    public void SaveBlock(TransferItem transferItem)
    {
      if (transferItem.PackageAttitude_.PackageMode_ == PackageMode.Blocksize)
      {
        if (transferItem.CompressionMode_ == CompressionMode.None)
          SaveBlockCompressionModeNone(transferItem);
        else if (transferItem.CompressionMode_ == CompressionMode.Zip)
          SaveBlockCompressionModeZip(transferItem);
      }
    }

    private void SaveBlockCompressionModeZip(TransferItem transferItem)
    {
      // The block size comes from the standard transfer settings, not from this item's own
      // PackageAttitude_. TransferSize, not the array length, bounds the loop, so it must describe
      // this content before the call. Example: TransferSize 2500 and packageSize 1024 give blocks
      // of 1024, 1024 and 452 bytes at offsets 0, 1024 and 2048.
      int packageSize = PackageSizeTranslator.Translate(StandardTransferSettings.StandardPackageAttitude.PackageSize_);
      int transferPosition = 0;
      using (MemoryStream memStream = new MemoryStream(transferItem.Document_.DocumentContent_.Data))
      {
        memStream.Position = 0;
        while (transferPosition < transferItem.PackageAttitude_.TransferSize)
        {
          byte[] data;
          // The final block is sized to the remaining bytes, so nothing past TransferSize is sent.
          if (transferItem.PackageAttitude_.TransferSize - transferPosition < packageSize)
            data = new byte[transferItem.PackageAttitude_.TransferSize - transferPosition];
          else
            data = new byte[packageSize];

          memStream.Read(data, 0, data.Length);

          // Each block is compressed on its own, so the server receives independently compressed
          // pieces.
          CompressBinaryDocumentContent compressBinary = new CompressBinaryDocumentContent(data);
          documentServer.WriteCompressedFile(transferItem.Document_.Serverfilename, transferPosition, compressBinary.Data);

          // The server writes the decompressed block at this offset, so it advances by the
          // uncompressed length, as the source stream does.
          transferPosition = transferPosition + data.Length;
          // Updated after every block, so if a later write throws it still holds the number of
          // bytes already sent.
          transferItem.PackageAttitude_.TransferPosition = transferPosition;
        }
      }
    }

    private void SaveBlockCompressionModeNone(TransferItem transferItem)
    {
      // Blocks are cut exactly as in the compressed variant. With packageSize 1024 and
      // TransferSize 2500, WriteFile is called at offsets 0, 1024 and 2048 with 1024, 1024 and 452
      // bytes.
      int packageSize = PackageSizeTranslator.Translate(StandardTransferSettings.StandardPackageAttitude.PackageSize_);
      int transferPosition = 0;
      using (MemoryStream memStream = new MemoryStream(transferItem.Document_.DocumentContent_.Data))
      {
        memStream.Position = 0;
        while (transferPosition < transferItem.PackageAttitude_.TransferSize)
        {
          byte[] data;
          if (transferItem.PackageAttitude_.TransferSize - transferPosition < packageSize)
            data = new byte[transferItem.PackageAttitude_.TransferSize - transferPosition];
          else
            data = new byte[packageSize];

          memStream.Read(data, 0, data.Length);
          documentServer.WriteFile(transferItem.Document_.Serverfilename, transferPosition, data);

          transferPosition = transferPosition + data.Length;
          transferItem.PackageAttitude_.TransferPosition = transferPosition;
        }
      }
    }

    /// <summary>
    /// Whole-document download and counterpart of Save. Only PackageMode.None items are handled.
    /// </summary>
    public void Load(TransferItem transferItem)
    {
      if (transferItem.PackageAttitude_.PackageMode_ == PackageMode.None)
      {
        if (transferItem.CompressionMode_ == CompressionMode.None)
        {
          LoadCompressionModeNone(transferItem);
        }
        else if (transferItem.CompressionMode_ == CompressionMode.Zip)
        {
          LoadCompressionModeZip(transferItem);
        }
      }
    }

    private void LoadCompressionModeZip(TransferItem transferItem)
    {
      // The compressed file is read in one call and decompressed into the document's content.
      // TransferPosition then holds the decompressed length.
      transferItem.Document_.DocumentContent_ = new DecompressBinaryDocumentContent(documentServer.ReadCompressedFile(transferItem.Document_.Serverfilename));
      transferItem.PackageAttitude_.TransferPosition = transferItem.Document_.DocumentContent_.Data.Length;
    }

    private void LoadCompressionModeNone(TransferItem transferItem)
    {
      byte[] readFile_Temp = documentServer.ReadFile(transferItem.Document_.Serverfilename);
      // A null read is turned into a FileNotFoundException that names the document, client and
      // server filenames.
      if (readFile_Temp == null)
        throw new FileNotFoundException(string.Format("The file: {0} (Clientfilename: {1}) was not found at Serverfilename: {2}", 
          transferItem.Document_.Filename, transferItem.Document_.Clientfilename, transferItem.Document_.Serverfilename));

      // Stored bytes that start with the two signature bytes are decompressed, and the result is
      // checked again. The loop stops when the signature is absent, or when decompression throws,
      // keeping the bytes from before that attempt; after five passes it gives up. isZip is set
      // true only to end the loop. Example: content compressed twice takes two passes, and the
      // third finds no signature.
      bool isZip = false;
      int decompressionCounter = 0;
      while (!isZip && decompressionCounter < 5)
      {
        decompressionCounter++;
        // The length test guards the two-byte index, so data of zero or one byte is kept as it is.
        if (((readFile_Temp.Length > 1) && (readFile_Temp[0] == 0x1f) && (readFile_Temp[1] == 0x8b)))    // ZIP Byte Codes werden verwendet
        {
          try
          {
            DecompressBinaryDocumentContent decompressedBinary = new DecompressBinaryDocumentContent(readFile_Temp);
            byte[] readFile = decompressedBinary.Data;
            readFile_Temp = readFile;
          }
          catch
          {
            isZip = true;
          }
        }
        else
          isZip = true;
      }

      // Whatever the loop ends with becomes the content, whether it was decompressed zero times or
      // up to five times.
      transferItem.Document_.DocumentContent_ = new BinaryDocumentContent(readFile_Temp);
      transferItem.PackageAttitude_.TransferPosition = transferItem.Document_.DocumentContent_.Data.Length;
    }

    /// <summary>
    /// Block download for PackageMode.Blocksize items and counterpart of SaveBlock.
    /// </summary>
    public void LoadBlock(TransferItem transferItem)
    {
      if (transferItem.PackageAttitude_.PackageMode_ == PackageMode.Blocksize)
      {
        if (transferItem.CompressionMode_ == CompressionMode.None)
        {
          LoadBlockCompressionModeNone(transferItem);
        }
        else if (transferItem.CompressionMode_ == CompressionMode.Zip)
        {
          LoadBlockCompressionModeZip(transferItem);
        }
      }
    }

    private void LoadBlockCompressionModeZip(TransferItem transferItem)
    {
      // Blocks are requested at increasing offsets and appended to memStream. Reading ends when
      // the server returns null or when a block decompresses to fewer than packageSize bytes.
      // Example with packageSize 1024: a 2500-byte file arrives as 1024, 1024 and 452 and stops
      // after the third read. A 2048-byte file needs a third read, because a full last block does
      // not end the loop.
      int packageSize = PackageSizeTranslator.Translate(StandardTransferSettings.StandardPackageAttitude.PackageSize_);
      int transferPosition = 0;
      using (MemoryStream memStream = new MemoryStream())
      {
        memStream.Position = 0;
        byte[] data_Temp;
        int blockLength;
        do
        {
          data_Temp = documentServer.ReadCompressedFile(transferItem.Document_.Serverfilename, transferPosition);
          if (data_Temp == null)
            break;

          // Each block is decompressed separately, matching SaveBlockCompressionModeZip, which
          // compresses every block on its own.
          DecompressBinaryDocumentContent decompressedBinary = new DecompressBinaryDocumentContent(data_Temp);
          memStream.Write(decompressedBinary.Data, 0, decompressedBinary.Data.Length);

          // The server reads the block at an offset into the uncompressed file, so the offset and
          // the end test count decompressed bytes.
          blockLength = decompressedBinary.Data.Length;
          transferPosition = transferPosition + blockLength;
          transferItem.PackageAttitude_.TransferPosition = transferPosition;
        } while (!(blockLength < packageSize));

        // The writes left memStream positioned at its end, so it is rewound before the collected
        // bytes are copied out.
        byte[] data = new byte[memStream.Length];
        memStream.Position = 0;
        memStream.Read(data, 0, data.Length);

        transferItem.Document_.DocumentContent_ = new BinaryDocumentContent(data);
        transferItem.PackageAttitude_.TransferPosition = transferItem.Document_.DocumentContent_.Data.Length;
      }
    }

    private void LoadBlockCompressionModeNone(TransferItem transferItem)
    {
      // Plain counterpart of LoadBlockCompressionModeZip with the same end rule: a null read or a
      // block shorter than packageSize, counted here in raw bytes.
      int packageSize = PackageSizeTranslator.Translate(StandardTransferSettings.StandardPackageAttitude.PackageSize_);
      int transferPosition = 0;
      using (MemoryStream memStream = new MemoryStream())
      {
        memStream.Position = 0;
        byte[] data_Temp;
        do
        {
          documentServer.DocumentParts(transferItem.Document_.Serverfilename);

          // The offset advances by the length actually returned, not by packageSize.
          data_Temp = documentServer.ReadFile(transferItem.Document_.Serverfilename, transferPosition);
          if (data_Temp == null)
            break;

          memStream.Write(data_Temp, 0, data_Temp.Length);

          transferPosition = transferPosition + data_Temp.Length;
          transferItem.PackageAttitude_.TransferPosition = transferPosition;
        } while (!(data_Temp.Length < packageSize));

        byte[] data = new byte[memStream.Length];
        memStream.Position = 0;
        memStream.Read(data, 0, data.Length);

        transferItem.Document_.DocumentContent_ = new BinaryDocumentContent(data);
        transferItem.PackageAttitude_.TransferPosition = transferItem.Document_.DocumentContent_.Data.Length;
      }
    }

    /// <summary>
    /// Asks the server for the stored file's hashcode, which HashcodePrequisit compares with the
    /// document. Exceptions are not caught here.
    /// </summary>
    public string Hashcode(TransferItem transferItem)
    {
      return documentServer.Hashcode(transferItem.Document_.Serverfilename);
    }

    /// <summary>
    /// Copies the current server file to the name built from keyItem.Key and the document's
    /// Filename.
    /// </summary>
    public void Copy<T>(TransferItem transferItem, T keyItem) where T : KeyItem
    {
      string serverDestinationFilename = FilenameGenerator.GenerateServerFilename(keyItem.Key, transferItem.Document_.Filename);
      documentServer.CopyFile(transferItem.Document_.Serverfilename, serverDestinationFilename);
    }

    public void Delete(TransferItem transferItem)
    {
      documentServer.DeleteFile(transferItem.Document_.Serverfilename);
    }

    /// <summary>
    /// A null keyItem falls back to the document's current Serverfilename. Otherwise the file named
    /// from the key and Filename is deleted.
    /// </summary>
    public void Delete<T>(TransferItem transferItem, T keyItem) where T : KeyItem
    {
      string serverFilename = (keyItem != null) ? FilenameGenerator.GenerateServerFilename(keyItem.Key, transferItem.Document_.Filename) : transferItem.Document_.Serverfilename;
      documentServer.DeleteFile(serverFilename);
    }

    /// <summary>
    /// With link set, the key-derived file is renamed onto Serverfilename and the server's answer
    /// is returned; keyItem must not be null there. Otherwise only a RenameItem triggers a rename,
    /// from the name built with RenameName, and only when that name differs from the one built with
    /// Filename. Every other case returns true without calling the server.
    /// </summary>
    public bool Rename<T>(TransferItem transferItem, T keyItem, bool link) where T : KeyItem
    {
      if (link)
      {
        string serverFrom = FilenameGenerator.GenerateServerFilename(keyItem.Key, transferItem.Document_.Filename);
        return documentServer.RenameFile(serverFrom, transferItem.Document_.Serverfilename);
      }
      else
      {
        RenameItem renameItem = keyItem as RenameItem;
        string serverFrom = string.Empty;
        if (renameItem != null)
        {
          string serverFilename = FilenameGenerator.GenerateServerFilename(keyItem.Key, transferItem.Document_.Filename);
          serverFrom = FilenameGenerator.GenerateServerFilename(keyItem.Key, renameItem.RenameName);
          if (serverFilename != serverFrom)
          {
            return documentServer.RenameFile(serverFrom, transferItem.Document_.Serverfilename);
          }
        }

        return true;
      }
    }

    /// <summary>
    /// Gives the server the current filename and the previous version's name, so keyItem must not
    /// be null. With a changed content type, both names come from the original content type: the
    /// current one is keyed by PK, matching what CheckDocumentHistory probes, and the previous one
    /// by keyItem.Key. Otherwise the previous name is built from keyItem.Key and Filename, and the
    /// current one is Serverfilename.
    /// </summary>
    public void History<T>(TransferItem transferItem, T keyItem) where T : KeyItem
    {
      string serverPreviousFilename;
      string serverFilename = transferItem.Document_.Serverfilename;

      if (transferItem.Document_.ChangedContentType_)
      {
        serverPreviousFilename = FilenameGenerator.GenerateServerFilenameFromContentType(keyItem.Key, transferItem.Document_.OriginalContentType_);
        serverFilename = FilenameGenerator.GenerateServerFilenameFromContentType(transferItem.Document_.PK, transferItem.Document_.OriginalContentType_);
      }
      else
      {
        serverPreviousFilename = FilenameGenerator.GenerateServerFilename(keyItem.Key, transferItem.Document_.Filename);
      }

      documentServer.SendToHistory(serverFilename, serverPreviousFilename);
    }

    /// <summary>
    /// Passes the name built from keyItem.Key and Filename first and Serverfilename second.
    /// </summary>
    public void HistoryReset<T>(TransferItem transferItem, T keyItem) where T : KeyItem
    {
      string serverFilename = FilenameGenerator.GenerateServerFilename(keyItem.Key, transferItem.Document_.Filename);
      documentServer.Zuruecksetzen(serverFilename, transferItem.Document_.Serverfilename);     
    }

    /// <summary>
    /// Settings are read from the database once per process. Each later call reuses them and only
    /// builds a new proxy, using the current static databaseMode_.
    /// </summary>
    public void InitializeDocumentServer()
    {
      if (!(serviceSettings != null)) serviceSettings = LoadServiceSettings();

      documentServer = DocumentServerInitializer.Initialize(serviceSettings.Value.Server, serviceSettings.Value.Port, serviceSettings.Value.Servicename, databaseMode_);
    }

    /// <summary>
    /// Each setting is taken only when exactly one row has that Name; a missing or duplicated entry
    /// leaves the property null, and that null is handed to DocumentServerInitializer.Initialize.
    /// All values, the port included, are read from the Wert column as strings.
    /// </summary>
    private ServiceSettings LoadServiceSettings()
    {
      ServiceSettings serviceSetting;
      serviceSetting = new ServiceSettings();

      DienstEinstellungen dlDienstEinstellungen = new DienstEinstellungen();
      dlDienstEinstellungen.GetDaten(new string[] { });
      DataTable dataTable = dlDienstEinstellungen.DsDaten.Tables["DienstEinstellungen"];

      DataRow[] dataRows = dataTable.Select(" Name = 'fileservicename'");
      if (dataRows.Length == 1)
      {
        serviceSetting.Servicename = Convert.ToString(dataRows[0]["Wert"]);
      }

      dataRows = dataTable.Select(" Name = 'fileport'");
      if (dataRows.Length == 1)
      {
        serviceSetting.Port = Convert.ToString(dataRows[0]["Wert"]);
      }

      dataRows = dataTable.Select(" Name = 'fileserver'");
      if (dataRows.Length == 1)
      {
        serviceSetting.Server = Convert.ToString(dataRows[0]["Wert"]);
      }

      return serviceSetting;
    }
  }

  /// <summary>
  /// Value type holding the connection settings as strings, all three null until set.
  /// </summary>
  internal struct ServiceSettings
  {
    private string servicename;
    private string server;
    private string port;

    public string Servicename
    {
      get { return servicename; }
      set { servicename = value; }
    }

    public string Server
    {
      get { return server; }
      set { server = value; }
    }

    public string Port
    {
      get { return port; }
      set { port = value; }
    }
  }
}
