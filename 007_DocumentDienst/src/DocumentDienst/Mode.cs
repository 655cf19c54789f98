/*
 * Reads and writes document files below a base directory for a concrete subclass that sets the
 * base path. Files are handled whole, in 64 KB parts, or gzip-compressed. Every file name from a
 * caller goes through ResolvePath, which joins it to the base directory and rejects results that
 * leave it. Each public read or write is reported to an IDocumentLogger, which is a no-op
 * DummyLogger unless the "Logging" setting enables the text logger. Partial reads and
 * GetPartsCount share dataPartLength, so a caller can count the parts and fetch each one by
 * offset.
 */
using System;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using DocumentServer;
using DocumentServer.Logger;

namespace DocumentDienst
{
	/// <summary>
	/// Zusammenfassung für Mode.
	/// </summary>
	public abstract class Mode
	{
		#region Membervariables
		/// <summary>
		/// Part size, 65536 bytes, for the offset-based reads and for GetPartsCount.
		/// </summary>
		public readonly int dataPartLength = 65536; //64 KB

		/// <summary>
		/// Base directory for most operations; ResolvePath appends names to it directly, so it is
		/// expected to end with a directory separator.
		/// </summary>
		protected string path;

		protected string productivePath = string.Empty;
		protected string releasePath = string.Empty;
		protected string testPath = string.Empty;
		/// <summary>
		/// Chunk size, 1 MB, for the loops in ReadFilePackage and WriteFilePackage.
		/// </summary>
		protected readonly int READWRITEPACKAGESIZE = 1024 * 1024;

		
		#endregion Membervariables

		#region Properties
		/// <summary>
		/// Starts as a no-op logger; ActivateLogging may replace it before any constructor body
		/// assigns Mode or the paths.
		/// </summary>
		private IDocumentLogger documentLogger = new DummyLogger();
		#endregion Properties

		#region Konstruktor

		/// <summary>
		/// ActivateLogging runs first, so the logger that is finally chosen is the one that
		/// receives Mode and the paths.
		/// </summary>
		public Mode()
		{
			this.ActivateLogging();
			this.documentLogger.Mode = this;
		}

		public Mode(string produktivPath)
			: this()
		{
			this.productivePath = produktivPath;
			this.documentLogger.ProductivePath = this.productivePath;
		}

		public Mode(string produktivPath, string releasePath)
			: this()
		{
			this.productivePath = produktivPath;
			this.releasePath = releasePath;

			this.documentLogger.ProductivePath = this.productivePath;
			this.documentLogger.ReleasePath = this.releasePath;
		}

		public Mode(string produktivPath, string releasePath, string testPath)
			: this()
		{
			this.productivePath = produktivPath;
			this.releasePath = releasePath;
			this.testPath = testPath;

			this.documentLogger.ProductivePath = this.productivePath;
			this.documentLogger.ReleasePath = this.releasePath;
		}
		#endregion Konstruktor

		#region Methoden

		/// <summary>
		/// A missing or non-boolean "Logging" value makes bool.Parse throw, and a failing factory
		/// call throws too; both are swallowed and the DummyLogger stays.
		/// </summary>
		private void ActivateLogging()
		{
			try
			{
				if (bool.Parse(ConfigurationManager.AppSettings.Get("Logging")))
				{
					this.documentLogger = IDocumentLoggerFactory.CreateInstance(DocumentLoggerType.TextDocumentLogger);
				}
			}
			catch
			{
			}
		}

		/// <summary>
		/// Vollständigen Pfad einer Datei unterhalb des Basisverzeichnisses ermitteln.
		/// </summary>
		private static string ResolvePath(string basePath, string filename)
		{
			// Plain concatenation: base "C:\Docs\" with "a\b.doc" gives "C:\Docs\a\b.doc".
			// GetFullPath collapses ".." segments before the check.
			string fullName = Path.GetFullPath(basePath + filename);
			if (!IsBelow(basePath, fullName))
			{
				// Example: "..\x.doc" under "C:\Docs\" resolves to "C:\x.doc", which lies outside
				// the root, so the name is refused.
				throw new UnauthorizedAccessException(filename);
			}
			return fullName;
		}

		private static bool IsBelow(string basePath, string fullName)
		{
			// Appending "_" and taking the directory name yields the base directory itself when
			// basePath ends with a separator: "C:\Docs\" becomes "C:\Docs\_" and so "C:\Docs".
			// Without a trailing separator, "C:\Docs" becomes "C:\Docs_" and the root becomes
			// "C:\".
			string root = Path.GetDirectoryName(Path.GetFullPath(basePath + "_"));
			if (!root.EndsWith(Path.DirectorySeparatorChar.ToString()))
			{
				root += Path.DirectorySeparatorChar;
			}
			// The appended separator keeps a sibling such as "C:\Docs2\x" from counting as below
			// "C:\Docs"; the comparison ignores case.
			return fullName.StartsWith(root, StringComparison.OrdinalIgnoreCase);
		}

		/// <summary>
		/// Prüfen ob Filename existiert
		/// </summary>
		public virtual bool CheckFile(string filename)
		{
			return new FileInfo(ResolvePath(this.path, filename)).Exists;
		}

		/// <summary>
		/// Moves a file by copying over any existing target and then deleting the source. Returns
		/// false when the source is missing or when the copy or delete throws. An oldname outside
		/// the base directory throws, while a newname outside it yields false.
		/// </summary>
		public virtual bool RenameFile(string newname, string oldname)
		{
			FileInfo fi = new FileInfo(ResolvePath(this.path, oldname));

			if (fi.Exists)
			{
				try
				{
					if (fi.CopyTo(ResolvePath(path, newname), true).Exists)
					{
						fi.Delete();
						return true;
					}
				}
				catch
				{
					return false;
				}
			}

			return false;
		}
		
		/// <summary>
		/// Copies the file to the history name, overwriting any existing file. Exceptions,
		/// including those for a name outside the base directory, reach the caller.
		/// </summary>
		public virtual bool SendToHistory(string guidFilename, string newguidFilename)
		{			
			FileInfo fi = new FileInfo(ResolvePath(path, guidFilename));
			
			if (fi.Exists)
			{
				fi.CopyTo(ResolvePath(path, newguidFilename), true);
				return true;
			}
			return false;
		}

		/// <summary>
		/// Performs the same copy but reports failure as the exception message; an empty string
		/// means success or a missing source.
		/// </summary>
		public virtual string SendToHistoryST(string guidFilename, string newguidFilename)
		{
			string message = string.Empty;
			try
			{
				FileInfo fi = new FileInfo(ResolvePath(path, guidFilename));
				if (fi.Exists)
				{
					fi.CopyTo(ResolvePath(path, newguidFilename), true);
				}
			}
			catch (Exception exc)
			{
				message = exc.Message;
				
			}
			return message;
		}

		/// <summary>
		/// The copy does not overwrite, so an existing destination throws and the method returns
		/// false. It returns true whenever nothing throws, which includes the case where the source
		/// exists in neither directory.
		/// </summary>
		public virtual bool CopyFile(string sourceguidFilename, string destinationguidFilename)
		{
			try
			{
				FileInfo fi = new FileInfo(ResolvePath(path, sourceguidFilename));
				if (fi.Exists)
				{
					fi.CopyTo(ResolvePath(path, destinationguidFilename));
				}
				else
				{
					//wenn eine neue Datei von release angelegt wird, befindet sich diese noch nicht auf dem release sondern nur auf dem Produktiv Path
					fi = new FileInfo(ResolvePath(this.productivePath, sourceguidFilename));

					if (fi.Exists)
					{
						fi.CopyTo(ResolvePath(path, destinationguidFilename));
					}
				}
			}
			catch (Exception ex)
			{
				string error = ex.Message;
				return false;
			}
			return true;
		}

		/// <summary>
		/// Restores a file by copying the history copy over the original. Returns the exception
		/// message on failure and an empty string otherwise, including when the history file is
		/// missing.
		/// </summary>
		public virtual string Zuruecksetzen(string originalguidfilename, string historyguidfilename)
		{
			try
			{
				FileInfo fi = new FileInfo(ResolvePath(path, historyguidfilename));

				if (fi.Exists)
				{
					fi.CopyTo(ResolvePath(path, originalguidfilename), true);
				}
				return string.Empty;
			}
			catch (Exception ex)
			{
				return ex.Message;
			}
		}
		
		public virtual void WriteFilePackage(byte[] file, string filename)
		{
			this.documentLogger.WriteEventLog(DocumentServiceEvents.WriteInfo, EventLogEntryType.Information, filename, ReadWrite.Write);
			string fullName = ResolvePath(this.path, filename);
			// Deleting first means OpenOrCreate always starts from an empty file, so no bytes from
			// a longer old version survive.
			File.Delete(fullName);
			using (FileStream f = File.Open(fullName, FileMode.OpenOrCreate, FileAccess.Write, FileShare.None))
			{
				int position = 0;
				// Writes 1 MB slices at matching offsets. Example: 2.5 MB in total gives writes of
				// 1 MB at 0, 1 MB at 1 MB and 0.5 MB at 2 MB; position then passes the length and
				// the loop ends.
				while (position <= file.Length)
				{
					int length;

					if ((file.Length - position) < this.READWRITEPACKAGESIZE)
					{
						length = file.Length - position;
					}
					else
					{
						length = this.READWRITEPACKAGESIZE;
					}

					f.Position = position;
					f.Write(file, position, length);
					position += this.READWRITEPACKAGESIZE;
				}
			}

			//Vorrätig gehaltene Daten löschen
			LimitedSteamContainer.CreateInstance().Remove(filename);
		}

		public virtual void WriteFile(byte[] file, string filename)
		{
			this.documentLogger.WriteEventLog(DocumentServiceEvents.WriteInfo, EventLogEntryType.Information, filename, ReadWrite.Write);
			string fullName = ResolvePath(this.path, filename);
			File.Delete(fullName);
			using (FileStream f = File.Open(fullName, FileMode.OpenOrCreate, FileAccess.Write, FileShare.None))
			{
				f.Write(file, 0, file.Length);
			}

			//Vorrätig gehaltene Daten löschen
			LimitedSteamContainer.CreateInstance().Remove(filename);
		}

		/// <summary>
		/// Chunked upload: a call at position 0 deletes the file so that a new upload starts empty,
		/// and each later call writes its bytes at the given offset. FileShare.ReadWrite lets other
		/// handles open the file meanwhile.
		/// </summary>
		public virtual void WriteFile(string filename, byte[] file, int position)
		{
			this.documentLogger.WriteEventLog(DocumentServiceEvents.WriteInfo, EventLogEntryType.Information, filename, ReadWrite.Write);
			string fullName = ResolvePath(this.path, filename);
			if (position == 0)
			{
				File.Delete(fullName);
			}

			using (FileStream f = File.Open(fullName, FileMode.OpenOrCreate, FileAccess.Write, FileShare.ReadWrite))
			{
				f.Position = position;
				f.Write(file, 0, file.Length);
			}
		}

		/// <summary>
		/// The input holds gzip data, and the decompressed bytes become the whole new file.
		/// </summary>
		public virtual void WriteCompressedFile(byte[] file, string filename)
		{
			this.documentLogger.WriteEventLog(DocumentServiceEvents.WriteInfo, EventLogEntryType.Information, filename, ReadWrite.Write);
			string fullName = ResolvePath(this.path, filename);
			File.Delete(fullName);
			using (FileStream f = File.Open(fullName, FileMode.OpenOrCreate, FileAccess.Write, FileShare.None))
			{
				using (MemoryStream m = new MemoryStream(file))
				{
					byte[] decompressed = this.Decompress(m);
					f.Write(decompressed, 0, decompressed.Length);
				}
			}
		}

		/// <summary>
		/// Position is an offset in the decompressed file, so each compressed chunk is unpacked
		/// before it is written there; position 0 starts the file over.
		/// </summary>
		public virtual void WriteCompressedFile(byte[] file, string filename, int position)
		{
			this.documentLogger.WriteEventLog(DocumentServiceEvents.WriteInfo, EventLogEntryType.Information, filename, ReadWrite.Write);
			string fullName = ResolvePath(this.path, filename);
			if (position == 0)
			{
				File.Delete(fullName);
			}
			using (FileStream f = File.Open(fullName, FileMode.OpenOrCreate, FileAccess.Write, FileShare.ReadWrite))
			{
				using (MemoryStream m = new MemoryStream(file))
				{
					byte[] decompressed = this.Decompress(m);
					f.Position = position;
					f.Write(decompressed, 0, decompressed.Length);
				}
			}
		}

		public virtual string Hashcode(string filename)
		{
			// Returns an empty string when the file is missing or cannot be hashed.
			return DocumentDienst.HashingComputer.Compute(ResolvePath(this.path, filename));
		}

		public virtual int GetPartsCount(string filename)
		{
			int fileLength = 0;

			using (FileStream f = File.Open(ResolvePath(this.path, filename), FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
			{
				fileLength = (int)f.Length;
			}

			// Ceiling division: 131073 bytes gives (131073 + 65535) / 65536 = 3 parts, and an
			// empty file gives 0 parts.
			return (fileLength + this.dataPartLength - 1) / this.dataPartLength;
		}

		/// <summary>
		/// Uses the name as a search pattern in the base directory and deletes only when it matches
		/// exactly one file below the base. Every failure, including zero or several matches, ends
		/// in the catch, so the call returns normally either way.
		/// </summary>
		public virtual void DeleteFile(string filename)
		{
			try
			{
				DirectoryInfo dirInfo = new DirectoryInfo(this.path);
				FileInfo[] fi = dirInfo.GetFiles(filename);

				if (fi.Length == 1 && IsBelow(this.path, fi[0].FullName))
				{
					fi[0].Delete();
				}
				else
				{
					throw new FileNotFoundException();
				}
			}
			catch (Exception ex)
			{
				string message = ex.Message;
			}
		}

		/// <summary>
		/// Allocates a buffer for the whole file, then fills it in 1 MB slices, opening the file
		/// anew for each slice; a missing file throws.
		/// </summary>
		public virtual byte[] ReadFilePackage(string filename)
		{
			this.documentLogger.WriteEventLog(DocumentServiceEvents.ReadInfo, EventLogEntryType.Information, filename, ReadWrite.Read);
			byte[] filecontent = null;
			int position = 0;
			FileInfo fi = new FileInfo(ResolvePath(this.path, filename));
			if (fi.Exists)
			{
				filecontent = new byte[fi.Length];

				while (position <= fi.Length)
				{
					int length;

					if ((fi.Length - position) < this.READWRITEPACKAGESIZE)
					{
						length = (int)fi.Length - position;
					}
					else
					{
						length = this.READWRITEPACKAGESIZE;
					}

					using (Stream fs = fi.Open(FileMode.Open, FileAccess.Read))
					{
						fs.Position = position;
						fs.Read(filecontent, position, length);
					}

					position += this.READWRITEPACKAGESIZE;
				}

				return filecontent;
			}

			throw new Exception("File does not exist");
		}

		/// <summary>
		/// Any failure, including a name outside the base directory, is written to the console and
		/// the method returns null.
		/// </summary>
		public virtual byte[] ReadFile(string filename)
		{
			this.documentLogger.WriteEventLog(DocumentServiceEvents.ReadInfo, EventLogEntryType.Information, filename, ReadWrite.Read);
			byte[] buffer = null;

			try
			{
				using (Stream f = File.Open(ResolvePath(this.path, filename), FileMode.Open, FileAccess.Read))
				{
					buffer = new byte[f.Length];
					f.Read(buffer, 0, (int)f.Length);
				}
			}
			catch (Exception e)
			{
				Console.WriteLine("Error: {0}", e.Message);
			}
			return buffer;
		}

		/// <summary>
		/// Example with a 100000-byte file: position 0 returns 65536 bytes, position 65536 returns
		/// the remaining 34464, and a position of 100000 or more returns an empty array.
		/// </summary>
		public virtual byte[] ReadFile(string filename, int position)
		{
			this.documentLogger.WriteEventLog(DocumentServiceEvents.ReadInfo, EventLogEntryType.Information, filename, ReadWrite.Read);
			using (FileStream f = File.Open(ResolvePath(this.path, filename), FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
			{
				byte[] buffer = new byte[f.Length];
				f.Read(buffer, 0, buffer.Length);

				if (position >= f.Length)
				{
					return new byte[0];
				}

				int length;

				if (position + this.dataPartLength >= f.Length)
				{
					length = (int)f.Length - position;
				}
				else
				{
					length = this.dataPartLength;
				}

				byte[] d = new byte[length];
				f.Position = position;
				f.Read(d, 0, length);
				return d;
			}
		}

		/// <summary>
		/// Compresses the whole file with gzip into memory.
		/// </summary>
		public virtual byte[] ReadCompressedFile(string filename)
		{
			this.documentLogger.WriteEventLog(DocumentServiceEvents.ReadInfo, EventLogEntryType.Information, filename, ReadWrite.Read);
			byte[] compressed;

			using (Stream f = File.Open(ResolvePath(this.path, filename), FileMode.Open, FileAccess.Read))
			{
				compressed = Compress(f);
			}
			return compressed;
		}

		/// <summary>
		/// Works like the offset read but gzips the part; a position at or past the end gives null
		/// instead of an empty array.
		/// </summary>
		public virtual byte[] ReadCompressedFile(string filename, int position)
		{
			this.documentLogger.WriteEventLog(DocumentServiceEvents.ReadInfo, EventLogEntryType.Information, filename, ReadWrite.Read);
			using (FileStream f = File.Open(ResolvePath(this.path, filename), FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
			{
				if (position >= f.Length)
				{
					return null;
				}

				int length;

				if (position + this.dataPartLength >= f.Length)
				{
					length = (int)f.Length - position;
				}
				else
				{
					length = this.dataPartLength;
				}

				byte[] d = new byte[length];
				f.Position = position;
				f.Read(d, 0, length);

				using (Stream datastream = new MemoryStream(d))
				{
					d = Compress(datastream);
				}
				return d;
			}
		}

		/// <summary>
		/// The caller owns the returned open stream and must dispose it; null means the file could
		/// not be opened.
		/// </summary>
		public virtual Stream ReadFileStream(string filename)
		{
			this.documentLogger.WriteEventLog(DocumentServiceEvents.ReadInfo, EventLogEntryType.Information, filename, ReadWrite.Read);
			FileStream f = null;

			try
			{
				f = File.Open(ResolvePath(this.path, filename), FileMode.Open, FileAccess.Read);
				return f;
			}
			catch
			{
				if (f != null)
				{
					f.Dispose();
				}
				return null;
			}
		}

		public virtual bool FileExistsOnServer(string filename)
		{
			return new FileInfo(ResolvePath(this.path, filename)).Exists;
		}

		/// <summary>
		/// Offset read against an explicit base directory instead of path. It returns null rather
		/// than an empty array past the end, and it logs without the filename.
		/// </summary>
		protected byte[] ReadFile(string path, string filename, int position)
		{
			this.documentLogger.WriteEventLog(DocumentServiceEvents.ReadInfo, EventLogEntryType.Information, ReadWrite.Read);
			using (FileStream f = File.Open(ResolvePath(path, filename), FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
			{
				if (position >= f.Length)
				{
					return null;
				}

				int length;

				if (position + this.dataPartLength >= f.Length)
				{
					length = (int)f.Length - position;
				}
				else
				{
					length = this.dataPartLength;
				}

				byte[] d = new byte[length];
				f.Position = position;
				f.Read(d, 0, length);
				return d;
			}
		}

		/// <summary>
		/// Whole-file read against an explicit base directory, without logging; failures are
		/// printed to the console and the method returns null.
		/// </summary>
		protected byte[] ReadFile(string path, string filename)
		{
			byte[] buffer = null;

			try
			{
				using (Stream f = File.Open(ResolvePath(path, filename), FileMode.Open, FileAccess.Read))
				{
					buffer = new byte[f.Length];
					f.Read(buffer, 0, (int)f.Length);
				}
			}
			catch (Exception e)
			{
				Console.WriteLine("Error: {0}", e.Message);
			}
			return buffer;
		}

		/// <summary>
		/// Same as ReadFilePackage, but with an explicit base directory and no logging.
		/// </summary>
		protected byte[] ReadFilePackage(string path, string filename)
		{
			byte[] filecontent = null;
			int position = 0;
			FileInfo fi = new FileInfo(ResolvePath(path, filename));
			if (fi.Exists)
			{
				filecontent = new byte[fi.Length];

				while (position <= fi.Length)
				{
					int length;

					if ((fi.Length - position) < this.READWRITEPACKAGESIZE)
					{
						length = (int)fi.Length - position;
					}
					else
					{
						length = this.READWRITEPACKAGESIZE;
					}

					using (Stream fs = fi.Open(FileMode.Open, FileAccess.Read))
					{
						fs.Position = position;
						fs.Read(filecontent, position, length);
					}
					position += this.READWRITEPACKAGESIZE;
				}

				return filecontent;
			}

			throw new Exception("File does not exist");
		}

		/// <summary>
		/// Gzipped part read against an explicit base directory; returns null past the end.
		/// </summary>
		protected byte[] ReadCompressedFile(string path, string filename, int position)
		{
			using (FileStream f = File.Open(ResolvePath(path, filename), FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
			{
				if (position >= f.Length)
				{
					return null;
				}

				int length;

				if (position + this.dataPartLength >= f.Length)
				{
					length = (int)f.Length - position;
				}
				else
				{
					length = this.dataPartLength;
				}

				byte[] d = new byte[length];
				f.Position = position;
				f.Read(d, 0, length);

				using (Stream datastream = new MemoryStream(d))
				{
					d = Compress(datastream);
				}

				return d;
			}
		}

		/// <summary>
		/// Gzips a whole file below an explicit base directory, without logging.
		/// </summary>
		protected byte[] ReadCompressedFile(string path, string filename)
		{
			byte[] compressed;
			using (Stream f = File.Open(ResolvePath(path, filename), FileMode.Open, FileAccess.Read))
			{
				compressed = Compress(f);
			}
			return compressed;
		}

		/// <summary>
		/// Rewinds to the start, then inflates in 4098-byte reads until Read returns 0. The
		/// GZipStream is created without leaveOpen, so disposing it also disposes the stream passed
		/// in.
		/// </summary>
		protected byte[] Decompress(Stream stream)
		{
			stream.Position = 0;
			byte[] decompressbuffer;
			using (MemoryStream ms = new MemoryStream())
			{
				using (GZipStream gzipStream = new GZipStream(stream, CompressionMode.Decompress))
				{
					int count = 0;
					do
					{
						byte[] buffer2 = new byte[4098];
						count = gzipStream.Read(buffer2, 0, buffer2.Length);
						if (count != 0)
						{
							ms.Write(buffer2, 0, count);
						}
					}
					while (count > 0);

					decompressbuffer = new byte[ms.Length];
					ms.Position = 0;
					ms.Read(decompressbuffer, 0, decompressbuffer.Length);
				}
			}
			return decompressbuffer;
		}

		/// <summary>
		/// Reads the whole stream from the start into memory before compressing it.
		/// </summary>
		protected byte[] Compress(Stream stream)
		{
			byte[] datas = new byte[stream.Length];
			stream.Position = 0;
			stream.Read(datas, 0, datas.Length);

			byte[] compressedBuffer;
			using (MemoryStream ms = new MemoryStream())
			{
				// leaveOpen keeps ms usable after the gzip stream closes. Closing the gzip stream
				// before ms.Length is read flushes the last compressed block and the gzip trailer
				// into ms.
				using (GZipStream zipStream = new GZipStream(ms, CompressionMode.Compress, true))
				{
					zipStream.Write(datas, 0, datas.Length);
				}
				compressedBuffer = new byte[ms.Length];
				ms.Position = 0;
				ms.Read(compressedBuffer, 0, compressedBuffer.Length);
			}
			return compressedBuffer;
		}
		#endregion Methoden
	}
}
