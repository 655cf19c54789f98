/*
 * Gives IFileInfo access to files through direct kernel32 calls on paths prefixed with \\?\, so
 * names past the usual 260-character limit can be opened. The constructor takes one snapshot of
 * existence, length, name, extension, times and the read-only flag. The properties return that
 * snapshot, which is never refreshed afterwards. Open and TryOpen create a Win32 handle with
 * CreateFile and wrap it in a FileStream, keeping the last handle in a field that Dispose closes.
 * CopyTo and MoveTo read the whole source into a byte array and write it out through a second
 * handle; CopyTo then returns a new snapshot of the destination.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Linq;
using Microsoft.Win32.SafeHandles;
using System.Runtime.InteropServices.ComTypes;
using FILETIME = System.Runtime.InteropServices.ComTypes.FILETIME;

namespace ValnoVio.DocumentManagerBase.ExtendedFile
{
	public class ExtendedFileInfo : IFileInfo, IDisposable
	{
		#region Enums

		/// <summary>
		/// The values are the Win32 generic access rights passed as dwDesiredAccess;
		/// ToExtFileAccess maps FileAccess.ReadWrite to GenericRead | GenericWrite, i.e.
		/// 0xC0000000.
		/// </summary>
		[Flags]
		public enum ExtFileAccess : uint
		{
			GenericRead = 0x80000000,
			GenericWrite = 0x40000000,
			GenericExecute = 0x20000000,
			GenericAll = 0x10000000
		}

		/// <summary>
		/// None, Read and Write take the implicit values 0, 1 and 2, matching the Win32 share
		/// flags, so ExtFileShare.Read lets other openers read while this handle is open and
		/// nothing more.
		/// </summary>
		[Flags]
		public enum ExtFileShare : uint
		{
			None,
			Read,
			Write,
			Delete = 0x00000004
		}

		/// <summary>
		/// Win32 creation dispositions: New fails if the file exists, CreateAlways creates or
		/// truncates, and OpenExisting fails if the file is missing; OpenOrCreate in Open and
		/// TryOpen is built from OpenExisting followed by New.
		/// </summary>
		public enum ECreationDisposition : uint
		{
			New = 1,
			CreateAlways = 2,
			OpenExisting = 3,
			OpenAlways = 4,
			TruncateExisting = 5
		}

		/// <summary>
		/// Low bits are file attributes and high bits are open flags, combined in one
		/// dwFlagsAndAttributes value; every CreateFile call here passes 0, so no attribute or flag
		/// is requested.
		/// </summary>
		[Flags]
		public enum ExtFileAttributes : uint
		{
			Readonly = 0x00000001,
			Hidden = 0x00000002,
			System = 0x00000004,
			Directory = 0x00000010,
			Archive = 0x00000020,
			Device = 0x00000040,
			Normal = 0x00000080,
			Temporary = 0x00000100,
			SparseFile = 0x00000200,
			ReparsePoint = 0x00000400,
			Compressed = 0x00000800,
			Offline = 0x00001000,
			NotContentIndexed = 0x00002000,
			Encrypted = 0x00004000,

			Write_Through = 0x80000000,
			Overlapped = 0x40000000,
			NoBuffering = 0x20000000,
			RandomAccess = 0x10000000,
			SequentialScan = 0x08000000,
			DeleteOnClose = 0x04000000,
			BackupSemantics = 0x02000000,
			PosixSemantics = 0x01000000,
			OpenReparsePoint = 0x00200000,
			OpenNoRecall = 0x00100000,
			FirstPipeInstance = 0x00080000
		}
		#endregion

		#region API

		/// <summary>
		/// A failed open yields an invalid SafeFileHandle rather than an exception, and
		/// SetLastError keeps the Win32 error code for Marshal to read.
		/// </summary>
		[DllImport("kernel32.dll", SetLastError = true, CharSet = CharSet.Unicode)]
		internal static extern SafeFileHandle CreateFile(string lpFileName, ExtFileAccess dwDesiredAccess, ExtFileShare dwShareMode,
																IntPtr lpSecurityAttributes, ECreationDisposition dwCreationDisposition,
																ExtFileAttributes dwFlagsAndAttributes, IntPtr hTemplateFile);

		[DllImport("kernel32.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto, SetLastError = true)]
		public static extern bool DeleteFile(string path);

		[DllImport("kernel32", SetLastError = true)]
		private static extern bool CloseHandle(IntPtr hObject);

		[DllImport("kernel32.dll", SetLastError = true)]
		static extern bool GetFileTime(IntPtr hFile, ref FILETIME lpCreationTime, ref FILETIME lpLastAccessTime, ref FILETIME lpLastWriteTime);

		[DllImport("kernel32.dll", CharSet = CharSet.Unicode)]
		static extern bool SetFileAttributes(string lpFileName, [MarshalAs(UnmanagedType.U4)] FileAttributes dwFileAttributes);

		[DllImport("kernel32.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto, SetLastError = true)]
		static extern FileAttributes GetFileAttributes(string lpFileName);

		#endregion

		#region Fields & Properties
		/// <summary>
		/// Extended-length prefix: it lifts the 260-character path limit but also turns off path
		/// normalization, so filename must already be a full path with backslashes.
		/// </summary>
		readonly string PREFIX = @"\\?\";

		string filename;
		string name;
		long length;
		string extention;
		bool exists;
		DateTime creationTime;
		DateTime lastWriteTime;
		bool readOnly;
		/// <summary>
		/// Last handle opened by Open or TryOpen; only this one is closed by Dispose, while the
		/// handles in SetAttributes, CopyTo and MoveTo are local.
		/// </summary>
		SafeFileHandle fileHandle;
		#endregion

		public ExtendedFileInfo(string filename)
		{
			this.filename = filename;

			SetAttributes();
		}

		private void SetAttributes()
		{
			string prefixfileName = PREFIX + this.filename;

			// Opens with read access and read sharing; a file held open by another process without
			// read sharing fails here and is then reported as missing.
			var fileHandle = CreateFile(prefixfileName, ExtFileAccess.GenericRead, ExtFileShare.Read, IntPtr.Zero, ECreationDisposition.OpenExisting, 0, IntPtr.Zero);

			// If the open fails, every field keeps its default: Exists false, Length 0, Name and
			// Extension null, and both timestamps DateTime.MinValue.
			if (fileHandle != null && !fileHandle.IsInvalid)
			{
				//LengthÃ¼berprÃ¼fung
				using (var fs = new FileStream(fileHandle, FileAccess.Read))
				{
					// A file that opened exists, whatever its length.
					exists = true;
					// Length comes from the opened stream. Name and Extension below split the path
					// text: for C:\docs\report.pdf they are report.pdf and pdf, the extension
					// without its dot.
					length = fs.Length;
				}

				//NameÃ¼berprÃ¼fung
				name = filename.Split('\\').Last();

				//ExtensionÃ¼berprÃ¼fung
				extention = filename.Split('.').Last();

				//Filetime get (UTC)		
				var hfile = fileHandle.DangerousGetHandle();

				FILETIME ftCreate, ftAccess, ftWrite;
				ftCreate = new FILETIME();
				ftAccess = new FILETIME();
				ftWrite = new FILETIME();

				GetFileTime(hfile, ref ftCreate, ref ftAccess, ref ftWrite);

				// FILETIME holds a 64-bit count of 100-ns ticks since 1601 UTC in two 32-bit
				// halves, and the low half is cast to uint so it is not sign-extended. Example:
				// high 1 and low 0xFFFFFFFF give 4294967296 + 4294967295 = 8589934591, whereas
				// adding the low half as int -1 would give 4294967295.
				DateTime largeint = DateTime.FromFileTimeUtc((((long)ftCreate.dwHighDateTime) << 32) + (uint)ftCreate.dwLowDateTime);
				DateTime largeint2 = DateTime.FromFileTimeUtc(((long)ftAccess.dwHighDateTime << 32) + (uint)ftAccess.dwLowDateTime);
				DateTime largeint3 = DateTime.FromFileTimeUtc(((long)ftWrite.dwHighDateTime << 32) + (uint)ftWrite.dwLowDateTime);

				// Both times are kept in UTC; the properties convert them to local time on each
				// read.
				creationTime = largeint;
				lastWriteTime = largeint3;

				if (!fileHandle.IsClosed)
				{
					fileHandle.Close();
				}

				//ReadOnlyÃœberprÃ¼fung
				FileAttributes attr = GetFileAttributes(prefixfileName);

				// The read-only bit comes from a separate by-path attribute query, made after the
				// handle is closed.
				if ((attr & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
				{
					readOnly = true;
				}
			}
		}

		/// <summary>
		/// Returns the constructor's snapshot; a file created or deleted afterwards does not change
		/// it.
		/// </summary>
		public bool Exists()
		{
			return exists;
		}

		/// <summary>
		/// Ã–ffnet eine Datei mit genau einem Anlauf.	
		/// </summary>
		/// <param name="fileMode"></param>
		/// <param name="fileAccess"></param>
		/// <returns></returns>
		public bool TryOpen(FileMode fileMode, FileAccess fileAccess)
		{
			// Each branch opens a handle, wraps it in a FileStream and disposes the stream at
			// once, which also closes the handle, so the method only tests whether the open
			// succeeds. An invalid handle makes the FileStream constructor throw, and the catch
			// turns that into false.
			try
			{
				string prefixfileName = PREFIX + this.filename;

				// File modes other than Open, Create and OpenOrCreate open nothing and fall
				// through to return true.
				if (fileMode == FileMode.Open)
				{
					if (fileAccess == FileAccess.Write)
					{
						fileHandle = CreateFile(prefixfileName, ExtFileAccess.GenericWrite, ExtFileShare.Write, IntPtr.Zero, ECreationDisposition.OpenExisting, 0, IntPtr.Zero);

						var fileStream = new FileStream(fileHandle, fileAccess);
						if (fileStream != null)
						{
							fileStream.Dispose(); //File schreibbereit machen ohne dass man es wirklich öffnen bzw screibt
						}
					}
					else
					{
						fileHandle = CreateFile(prefixfileName, ToExtFileAccess(fileAccess), ExtFileShare.Read, IntPtr.Zero, ECreationDisposition.OpenExisting, 0, IntPtr.Zero);

						var fileStream = new FileStream(fileHandle, fileAccess);
						if (fileStream != null)
						{
							fileStream.Dispose(); //File schreibbereit machen ohne dass man es wirklich öffnen bzw screibt
						}
					}
				}
				else if (fileMode == FileMode.Create)
				{
					// Create uses CreateAlways, so even a successful test truncates an existing
					// file to zero bytes.
					if (fileAccess == FileAccess.Write)
					{
						fileHandle = CreateFile(prefixfileName, ExtFileAccess.GenericWrite, ExtFileShare.Write, IntPtr.Zero, ECreationDisposition.CreateAlways, 0, IntPtr.Zero);

						var fileStream = new FileStream(fileHandle, fileAccess);
						fileStream.Dispose(); //File schreibbereit machen ohne dass man es wirklich öffnen bzw screibt
					}
					else
					{
						fileHandle = CreateFile(prefixfileName, ExtFileAccess.GenericRead, ExtFileShare.Read, IntPtr.Zero, ECreationDisposition.CreateAlways, 0, IntPtr.Zero);

						var fileStream = new FileStream(fileHandle, fileAccess);
						if (fileStream != null)
						{
							fileStream.Dispose(); //File schreibbereit machen ohne dass man es wirklich öffnen bzw screibt
						}
					}
				}
				else if (fileMode == FileMode.OpenOrCreate)
				{
					// Tries an existing file first and creates one only if that failed; both
					// attempts ask for write access whatever fileAccess says.
					fileHandle = CreateFile(prefixfileName, ExtFileAccess.GenericWrite, ExtFileShare.Write, IntPtr.Zero, ECreationDisposition.OpenExisting, 0, IntPtr.Zero);
					if (fileHandle == null || fileHandle.IsInvalid)
					{
						fileHandle = CreateFile(prefixfileName, ExtFileAccess.GenericWrite, ExtFileShare.Write, IntPtr.Zero, ECreationDisposition.New, 0, IntPtr.Zero);
					}

					var fileStream = new FileStream(fileHandle, fileAccess);
					if (fileStream != null)
					{
						fileStream.Dispose(); //File schreibbereit machen ohne dass man es wirklich öffnen bzw screibt
					}
				}
			}
			catch
			{
				return false;
			}

			return true;
		}


		/// <summary>
		/// Unlike TryOpen, the stream is returned open and owns the handle, so the caller must
		/// dispose it. An invalid handle surfaces as an exception from the FileStream constructor,
		/// and modes other than Open, Create and OpenOrCreate return null.
		/// </summary>
		public FileStream Open(FileMode fileMode, FileAccess fileAccess)
		{
			string prefixfileName = PREFIX + this.filename;

			if (fileMode == FileMode.Open)
			{
				if (fileAccess == FileAccess.Write)
				{
					fileHandle = CreateFile(prefixfileName, ExtFileAccess.GenericWrite, ExtFileShare.Write, IntPtr.Zero, ECreationDisposition.OpenExisting, 0, IntPtr.Zero);

					return new FileStream(fileHandle, fileAccess);

				}
				else
				{
					// ReadWrite maps to both generic rights, while sharing stays Read, so other
					// openers may not write meanwhile.
					fileHandle = CreateFile(prefixfileName, ToExtFileAccess(fileAccess), ExtFileShare.Read, IntPtr.Zero, ECreationDisposition.OpenExisting, 0, IntPtr.Zero);

					return new FileStream(fileHandle, fileAccess);
				}
			}
			else if (fileMode == FileMode.Create)
			{
				if (fileAccess == FileAccess.Write)
				{
					fileHandle = CreateFile(prefixfileName, ExtFileAccess.GenericWrite, ExtFileShare.Write, IntPtr.Zero, ECreationDisposition.CreateAlways, 0, IntPtr.Zero);

					return new FileStream(fileHandle, fileAccess);
				}
				else
				{
					// Read access combined with Create still truncates the file through
					// CreateAlways.
					fileHandle = CreateFile(prefixfileName, ExtFileAccess.GenericRead, ExtFileShare.Read, IntPtr.Zero, ECreationDisposition.CreateAlways, 0, IntPtr.Zero);

					return new FileStream(fileHandle, fileAccess);
				}
			}
			else if (fileMode == FileMode.OpenOrCreate)
			{
				// The requested access is used for both attempts, with write sharing.
				fileHandle = CreateFile(prefixfileName, ToExtFileAccess(fileAccess), ExtFileShare.Write, IntPtr.Zero, ECreationDisposition.OpenExisting, 0, IntPtr.Zero);
				if (fileHandle == null || fileHandle.IsInvalid)
				{
					fileHandle = CreateFile(prefixfileName, ToExtFileAccess(fileAccess), ExtFileShare.Write, IntPtr.Zero, ECreationDisposition.New, 0, IntPtr.Zero);
				}

				return new FileStream(fileHandle, fileAccess);
			}
			return null;
		}

		private static ExtFileAccess ToExtFileAccess(FileAccess fileAccess)
		{
			if (fileAccess == FileAccess.Read)
			{
				return ExtFileAccess.GenericRead;
			}
			if (fileAccess == FileAccess.Write)
			{
				return ExtFileAccess.GenericWrite;
			}
			return ExtFileAccess.GenericRead | ExtFileAccess.GenericWrite;
		}

		public bool IsReadOnly
		{
			get { return readOnly; }
		}

		public long Length
		{
			get { return length; }
		}

		public string Name
		{
			get { return name; }
		}

		/// <summary>
		/// The creation time read at construction, as local time.
		/// </summary>
		public DateTime CreationTime
		{
			get { return creationTime.ToLocalTime(); }
		}

		/// <summary>
		/// The last write time read at construction, as local time.
		/// </summary>
		public DateTime LastWriteTime
		{
			get { return lastWriteTime.ToLocalTime(); }
		}

		public string Extension
		{
			get { return extention; }
		}

		public string FullName
		{
			get { return filename; }
		}

		/// <summary>
		/// Buffers the whole source in memory, then writes it to the destination. With overwrite
		/// true, CreateAlways replaces any existing destination; with false, an existing destination
		/// makes the copy fail. The result is a new snapshot of the destination.
		/// </summary>
		public IFileInfo CopyTo(string destFileName, bool overwrite)
		{
			string prefixSourceFileName = PREFIX + this.filename;
			string prefixDestFileName = PREFIX + destFileName;

			var fileHandle = CreateFile(prefixSourceFileName, ExtFileAccess.GenericRead, ExtFileShare.Read, IntPtr.Zero, ECreationDisposition.OpenExisting, 0, IntPtr.Zero);

			byte[] content;

			using (var fileStream = new FileStream(fileHandle, FileAccess.Read))
			{
				// The buffer is the full file length, so memory use equals the file size.
				content = new byte[fileStream.Length];
				fileStream.Read(content, 0, content.Length);
			}

			if (!fileHandle.IsClosed)
			{
				fileHandle.Close();
			}

			var fileHandleDestFile = CreateFile(prefixDestFileName, ExtFileAccess.GenericWrite, ExtFileShare.Write, IntPtr.Zero, overwrite ? ECreationDisposition.CreateAlways : ECreationDisposition.New, 0, IntPtr.Zero);

			using (var fileStream = new FileStream(fileHandleDestFile, FileAccess.Write))
			{
				fileStream.Write(content, 0, content.Length);
			}

			if (!fileHandleDestFile.IsClosed)
			{
				fileHandleDestFile.Close();
			}

			// The new instance re-reads the destination's attributes through its constructor.
			return new ExtendedFileInfo(destFileName);
		}

		/// <summary>
		/// Same as CopyTo(destFileName, true): the destination is always created or truncated with
		/// CreateAlways.
		/// </summary>
		public IFileInfo CopyTo(string destFileName)
		{
			string prefixSourceFileName = PREFIX + this.filename;
			string prefixDestFileName = PREFIX + destFileName;

			var fileHandle = CreateFile(prefixSourceFileName, ExtFileAccess.GenericRead, ExtFileShare.Read, IntPtr.Zero, ECreationDisposition.OpenExisting, 0, IntPtr.Zero);

			byte[] content;

			using (var fileStream = new FileStream(fileHandle, FileAccess.Read))
			{
				content = new byte[fileStream.Length];
				fileStream.Read(content, 0, content.Length);
			}

			if (!fileHandle.IsClosed)
			{
				fileHandle.Close();
			}

			var fileHandleDestFile = CreateFile(prefixDestFileName, ExtFileAccess.GenericWrite, ExtFileShare.Write, IntPtr.Zero, ECreationDisposition.CreateAlways, 0, IntPtr.Zero);

			using (var fileStream = new FileStream(fileHandleDestFile, FileAccess.Write))
			{
				fileStream.Write(content, 0, content.Length);
			}

			if (!fileHandleDestFile.IsClosed)
			{
				fileHandleDestFile.Close();
			}

			return new ExtendedFileInfo(destFileName);
		}

		/// <summary>
		/// Copies and then deletes rather than renaming. The source is deleted only after the
		/// destination is written and closed, so a failure before that leaves the source midetec.
		/// Attributes and timestamps are not carried over, and this instance keeps the old path.
		/// </summary>
		public void MoveTo(string destFileName)
		{
			string prefixSourceFileName = PREFIX + this.filename;
			string prefixDestFileName = PREFIX + destFileName;

			var fileHandle = CreateFile(prefixSourceFileName, ExtFileAccess.GenericRead, ExtFileShare.Read, IntPtr.Zero, ECreationDisposition.OpenExisting, 0, IntPtr.Zero);

			byte[] content;

			using (var fileStream = new FileStream(fileHandle, FileAccess.Read))
			{
				content = new byte[fileStream.Length];
				fileStream.Read(content, 0, content.Length);
			}

			fileHandle.Close();

			// CreateAlways overwrites any existing destination.
			var fileHandleDestFile = CreateFile(prefixDestFileName, ExtFileAccess.GenericWrite, ExtFileShare.Write, IntPtr.Zero, ECreationDisposition.CreateAlways, 0, IntPtr.Zero);

			using (var fileStream = new FileStream(fileHandleDestFile, FileAccess.Write))
			{
				fileStream.Write(content, 0, content.Length);
			}

			fileHandleDestFile.Close();

			// The error code is fetched before the cleanup DeleteFile, which would overwrite it;
			// the written destination is then removed so the content is not left in both places,
			// and the original error is thrown.
			if (!DeleteFile(prefixSourceFileName))
			{
				int hr = Marshal.GetHRForLastWin32Error();
				DeleteFile(prefixDestFileName);
				Marshal.ThrowExceptionForHR(hr);
			}
		}

		/// <summary>
		/// The DeleteFile result is ignored, so a missing or locked file raises no error.
		/// </summary>
		public void Delete()
		{
			DeleteFile(PREFIX + this.filename);
		}

		/// <summary>
		/// Public overload unrelated to the private snapshot reader SetAttributes(); it sets
		/// attributes by path and ignores the Win32 result.
		/// </summary>
		public void SetAttributes(FileAttributes fileAttributes)
		{
			SetFileAttributes(PREFIX + this.filename, fileAttributes);
		}

		/// <summary>
		/// Returns the raw Win32 value; on failure that is INVALID_FILE_ATTRIBUTES with all bits
		/// set, not an exception.
		/// </summary>
		public FileAttributes GetAttributes()
		{
			return GetFileAttributes(PREFIX + this.filename);
		}

		/// <summary>
		/// Closes only the handle stored by the last Open or TryOpen; if the stream returned by
		/// Open was already disposed, the handle is closed and this does nothing.
		/// </summary>
		public void Dispose()
		{
			if (fileHandle != null)
			{
				if (!fileHandle.IsClosed)
				{
					fileHandle.Close();
				}
			}
		}
	}
}
