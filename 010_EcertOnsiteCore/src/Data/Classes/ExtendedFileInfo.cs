/*
 * Provides file information and file operations through direct kernel32 calls on paths carrying
 * the Win32 extended-length prefix, so paths beyond the usual length limit can be used. The
 * constructor opens the file once and caches its existence, length, name, extension, creation time
 * and read-only flag. These cached values are not refreshed afterwards, not even by Delete, MoveTo
 * or SetAttributes. Open and TryOpen turn a FileMode and FileAccess pair into CreateFile arguments
 * and keep the latest handle in fileHandle, which Dispose closes. Copying and moving read the
 * whole source into memory and write it to a newly created target.
 */
using Ecert.Onsite.Core.Data.Interfaces;
using Microsoft.Win32.SafeHandles;
using System;
using System.IO;
using System.Linq;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using System.Security;


namespace Ecert.Onsite.Core.Data.Classes
{
    public class ExtendedFileInfo : IFileInfo, IDisposable
    {
        #region API Call Stuff

        /// <summary>
        /// Win32 generic access rights passed to CreateFile as the desired access; only GenericRead
        /// and GenericWrite are used here.
        /// </summary>
        [Flags]
        public enum ExtFileAccess : uint
        {
            GenericRead = 2147483648u,
            GenericWrite = 1073741824u,
            GenericExecute = 536870912u,
            GenericAll = 268435456u,
        }
        /// <summary>
        /// CreateFile creation dispositions: OpenExisting fails for a missing file, New fails for
        /// an existing one, and CreateAlways creates the file or truncates an existing one.
        /// </summary>
        public enum ECreationDisposition : uint
        {
            New = 1,
            CreateAlways = 2,
            OpenExisting = 3,
            OpenAlways = 4,
            TruncateExisting = 5,
        }
        /// <summary>
        /// Share mode for CreateFile: Read or Write lets other handles open the file for that kind
        /// of access while this handle is open.
        /// </summary>
        [Flags]
        public enum ExtFileShare : uint
        {
            None = 0,
            Read = 1,
            Write = 2,
            Delete = 4,
        }

        /// <summary>
        /// CreateFile flags and attributes; every call here passes 0, so none are requested.
        /// </summary>
        [Flags]
        public enum ExtFileAttributes : uint
        {
            Readonly = 1,
            Hidden = 2,
            System = 4,
            Directory = 16,
            Archive = 32,
            Device = 64,
            Normal = 128,
            Temporary = 256,
            SparseFile = 512,
            ReparsePoint = 1024,
            Compressed = 2048,
            Offline = 4096,
            NotContentIndexed = 8192,
            Encrypted = 16384,
            Write_Through = 2147483648u,
            Overlapped = 1073741824u,
            NoBuffering = 536870912u,
            RandomAccess = 268435456u,
            SequentialScan = 134217728u,
            DeleteOnClose = 67108864u,
            BackupSemantics = 33554432u,
            PosixSemantics = 16777216u,
            OpenReparsePoint = 2097152u,
            OpenNoRecall = 1048576u,
            FirstPipeInstance = 524288u,
        }

        /// <summary>
        /// On failure this returns a SafeFileHandle whose IsInvalid is true, and because
        /// SetLastError is set the Win32 error can then be read through Marshal.
        /// </summary>
        [DllImport("kernel32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        internal static extern SafeFileHandle CreateFile(string lpFileName, ExtFileAccess dwDesiredAccess, ExtFileShare dwShareMode, IntPtr lpSecurityAttributes, ECreationDisposition dwCreationDisposition, ExtFileAttributes dwFlagsAndAttributes, IntPtr hTemplateFile);

        /// <summary>
        /// Returns false on failure; MoveTo reads the last Win32 error right after a failed call.
        /// </summary>
        [DllImport("kernel32.dll", SetLastError = true, CharSet = CharSet.Auto)]
        public static extern bool DeleteFile(string path);

        [DllImport("kernel32", SetLastError = true)]
        private static extern bool CloseHandle(IntPtr hObject);

        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern bool GetFileTime(IntPtr hFile, ref System.Runtime.InteropServices.ComTypes.FILETIME lpCreationTime, ref System.Runtime.InteropServices.ComTypes.FILETIME lpLastAccessTime, ref System.Runtime.InteropServices.ComTypes.FILETIME lpLastWriteTime);

        [DllImport("kernel32.dll", EntryPoint = "SetFileAttributes", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern bool SetFileAttributes(string lpFileName, [MarshalAs(UnmanagedType.U4)] FileAttributes dwFileAttributes);

        [DllImport("kernel32.dll", SetLastError = true, CharSet = CharSet.Auto)]
        private static extern FileAttributes GetFileAttributes(string lpFileName);

        #endregion

        private string filename;
        private string name;
        private long length;
        private string extention;
        private bool exists;
        private DateTime creationTime;
        private bool readOnly;
        private SafeFileHandle fileHandle;
        /// <summary>
        /// Windows passes a path with this prefix through without normalising it, so it only works
        /// with absolute paths and filename is expected to be a full path.
        /// </summary>
        private const string PREFIX = @"\\?\";

        public ExtendedFileInfo(string filename)
        {
            this.filename = filename;
            this.SetAttributes();
        }

        /// <summary>
        /// Leaves every field at its default when the file cannot be opened, so Exists returns
        /// false and Length is 0 for a missing or unopenable file.
        /// </summary>
        private void SetAttributes()
        {
            string fileName = ExtendedFileInfo.PREFIX + filename;
            // Sharing only Read lets this open succeed while others read the file, but it fails
            // while another handle holds write access.
            SafeFileHandle handle = ExtendedFileInfo.CreateFile(fileName, ExtFileAccess.GenericRead, ExtFileShare.Read, IntPtr.Zero, ECreationDisposition.OpenExisting, 0, IntPtr.Zero);

            if (handle != null && !handle.IsInvalid)
            {
                using (FileStream fs = new FileStream(handle, FileAccess.Read))
                {
                    // A file that opened exists, whatever its length.
                    this.exists = true;
                    this.length = fs.Length;
                }
                // Both values come from the path without the prefix: for C:\data\report.v2.pdf,
                // Name is report.v2.pdf and Extension is pdf with no leading dot. Extension is the
                // text after the last dot anywhere in the path, so a path with no dot at all
                // yields the whole path.
                name = filename.Split('\\').Last();
                extention = filename.Split('.').Last();

                IntPtr ptr = handle.DangerousGetHandle();
                var blpTime0 = new System.Runtime.InteropServices.ComTypes.FILETIME();
                var blpTime1 = new System.Runtime.InteropServices.ComTypes.FILETIME();
                var blpTime2 = new System.Runtime.InteropServices.ComTypes.FILETIME();
                
                bool check = ExtendedFileInfo.GetFileTime(ptr, ref blpTime0, ref blpTime1, ref blpTime2);
                // A FILETIME holds the two 32-bit halves of a count of 100-nanosecond intervals.
                // The low half is cast to uint so that a value of 0xFFFFFFFF adds 4294967295
                // rather than sign-extending to -1 and setting all the upper bits.
                var lper0 = DateTime.FromFileTimeUtc(((long)blpTime0.dwHighDateTime << 32) | (uint)blpTime0.dwLowDateTime);
                var lper1 = DateTime.FromFileTimeUtc(((long)blpTime1.dwHighDateTime << 32) | (uint)blpTime1.dwLowDateTime);
                var lper2 = DateTime.FromFileTimeUtc(((long)blpTime2.dwHighDateTime << 32) | (uint)blpTime2.dwLowDateTime);
                // Only the creation time is kept; it is stored as UTC, and CreationTime converts
                // it to local time.
                creationTime = lper0;
                if (!handle.IsClosed)
                {
                    handle.Close();
                }
                // The attributes are read by path after the handle is closed, and only the
                // ReadOnly bit is kept.
                if ((ExtendedFileInfo.GetFileAttributes(fileName) & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
                {
                    this.readOnly = true;
                }
            }
        }

        /// <summary>
        /// Reflects the open attempt made in the constructor, not the file's current state.
        /// </summary>
        public bool Exists()
        {
            return exists;
        }

        /// <summary>
        /// Probes whether the file can be opened with the given mode and access; each stream is
        /// disposed at once, so no usable handle remains. Create still creates or truncates the
        /// file here, and modes other than Open, Create and OpenOrCreate return true without
        /// touching the file. Any exception, such as a FileStream rejecting an invalid handle,
        /// yields false.
        /// </summary>
        public bool TryOpen(FileMode fileMode, FileAccess fileAccess)
        {
            try
            {
                string name = ExtendedFileInfo.PREFIX + filename;
                if (fileMode == FileMode.Open)
                {
                    if (fileAccess == FileAccess.Write)
                    {
                        fileHandle = ExtendedFileInfo.CreateFile(name, ExtFileAccess.GenericWrite, ExtFileShare.Write, IntPtr.Zero, ECreationDisposition.OpenExisting, 0, IntPtr.Zero);
                        var stream = new FileStream(fileHandle, fileAccess);
                        stream?.Dispose();
                    }
                    else
                    {
                        fileHandle = ExtendedFileInfo.CreateFile(name, ExtFileAccess.GenericRead, ExtFileShare.Read, IntPtr.Zero, ECreationDisposition.OpenExisting, 0, IntPtr.Zero);
                        var stream = new FileStream(fileHandle, fileAccess);
                        stream?.Dispose();
                    }
                }
                else if (fileMode == FileMode.Create)
                {
                    if (fileAccess == FileAccess.Write)
                    {
                        fileHandle = ExtendedFileInfo.CreateFile(name, ExtFileAccess.GenericWrite, ExtFileShare.Write, IntPtr.Zero, ECreationDisposition.CreateAlways, 0, IntPtr.Zero);
                        var stream = new FileStream(fileHandle, fileAccess);
                        stream.Dispose();
                    }
                    else
                    {
                        fileHandle = ExtendedFileInfo.CreateFile(name, ExtFileAccess.GenericRead, ExtFileShare.Read, IntPtr.Zero, ECreationDisposition.CreateAlways, 0, IntPtr.Zero);
                        var stream = new FileStream(fileHandle, fileAccess);
                        stream?.Dispose();
                    }
                }
                else if (fileMode == FileMode.OpenOrCreate)
                {
                    fileHandle = ExtendedFileInfo.CreateFile(name, ExtFileAccess.GenericWrite, ExtFileShare.Write, IntPtr.Zero, ECreationDisposition.OpenExisting, 0, IntPtr.Zero);
                    // CreateFile returns an invalid handle rather than null on failure, so the
                    // fallback also checks IsInvalid and creates a missing file.
                    if (fileHandle == null || fileHandle.IsInvalid)
                    {
                        fileHandle = ExtendedFileInfo.CreateFile(name, ExtFileAccess.GenericWrite, ExtFileShare.Write, IntPtr.Zero, ECreationDisposition.New, 0, IntPtr.Zero);
                    }

                    var stream = new FileStream(fileHandle, fileAccess);
                    stream?.Dispose();
                }
            }
            catch
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Returns a FileStream built on the new handle, and fileHandle keeps a reference to that
        /// same handle for Dispose. Write access asks for GenericWrite with write sharing and any
        /// other access asks for GenericRead with read sharing, while OpenOrCreate always requests
        /// write access. Modes other than Open, Create and OpenOrCreate return null.
        /// </summary>
        public System.IO.FileStream Open(FileMode fileMode, FileAccess fileAccess)
        {
            string name = ExtendedFileInfo.PREFIX + filename;
            if (fileMode == FileMode.Open)
            {
                if (fileAccess == FileAccess.Write)
                {
                    fileHandle = ExtendedFileInfo.CreateFile(name, ExtFileAccess.GenericWrite, ExtFileShare.Write, IntPtr.Zero, ECreationDisposition.OpenExisting, 0, IntPtr.Zero);
                    return new System.IO.FileStream(fileHandle, fileAccess);
                }
                else
                {
                    fileHandle = ExtendedFileInfo.CreateFile(name, ExtFileAccess.GenericRead, ExtFileShare.Read, IntPtr.Zero, ECreationDisposition.OpenExisting, 0, IntPtr.Zero);
                    return new System.IO.FileStream(fileHandle, fileAccess);
                }
            }
            else if (fileMode == FileMode.Create)
            {
                if (fileAccess == FileAccess.Write)
                {
                    fileHandle = ExtendedFileInfo.CreateFile(name, ExtFileAccess.GenericWrite, ExtFileShare.Write, IntPtr.Zero, ECreationDisposition.CreateAlways, 0, IntPtr.Zero);
                    return new System.IO.FileStream(fileHandle, fileAccess);
                }
                else
                {
                    fileHandle = ExtendedFileInfo.CreateFile(name, ExtFileAccess.GenericRead, ExtFileShare.Read, IntPtr.Zero, ECreationDisposition.CreateAlways, 0, IntPtr.Zero);
                    return new System.IO.FileStream(fileHandle, fileAccess);
                }
            }
            else if (fileMode == FileMode.OpenOrCreate)
            {
                fileHandle = ExtendedFileInfo.CreateFile(name, ExtFileAccess.GenericWrite, ExtFileShare.Write, IntPtr.Zero, ECreationDisposition.OpenExisting, 0, IntPtr.Zero);
                System.IO.FileStream stream = null;
                try
                {
                    // For a missing file the handle is invalid and the FileStream constructor
                    // throws, and that exception is the cue to create the file with New instead.
                    stream = new System.IO.FileStream(fileHandle, fileAccess);
                }
                catch
                {
                    fileHandle = ExtendedFileInfo.CreateFile(name, ExtFileAccess.GenericWrite, ExtFileShare.Write, IntPtr.Zero, ECreationDisposition.New, 0, IntPtr.Zero);
                    stream = new System.IO.FileStream(fileHandle, fileAccess);
                }
                return stream;
            }
            return null;

        }
        /// <summary>
        /// Cached by the constructor from the file's ReadOnly attribute; SetAttributes does not
        /// update it.
        /// </summary>
        public bool IsReadOnly
        {
            get
            {
                return readOnly;
            }
        }

        public long Length
        {
            get
            {
                return length;
            }
        }

        public string Name
        {
            get
            {
                return name;
            }
        }

        /// <summary>
        /// Returns the stored creationTime as local time.
        /// </summary>
        public DateTime CreationTime
        {
            get
            {
                return creationTime.ToLocalTime();
            }
        }

        public string Extension
        {
            get
            {
                return extention;
            }
        }

        /// <summary>
        /// The path as given to the constructor, without the extended-length prefix.
        /// </summary>
        public string FullName
        {
            get
            {
                return filename;
            }
        }

        /// <summary>
        /// The whole file is read into memory, so file size is limited by available memory and
        /// array length; an existing target is replaced only when overwrite is true.
        /// </summary>
        public IFileInfo CopyTo(string destFileName, bool overwrite)
        {
            string sourceFileName = ExtendedFileInfo.PREFIX + filename;
            string destinationFileName = ExtendedFileInfo.PREFIX + destFileName;

            var sourceHandle = ExtendedFileInfo.CreateFile(sourceFileName, ExtFileAccess.GenericRead, ExtFileShare.Read, IntPtr.Zero, ECreationDisposition.OpenExisting, 0, IntPtr.Zero);
            byte[] buffer;
            using (FileStream fs = new FileStream(sourceHandle, System.IO.FileAccess.Read))
            {
                buffer = new byte[fs.Length];
                fs.Read(buffer, 0, buffer.Length);
            }

            if (!sourceHandle.IsClosed)
            {
                sourceHandle.Close();
            }

            // With overwrite false, New makes CreateFile fail on an existing target, so the
            // FileStream constructor throws and nothing is written.
            var destinationHandle = ExtendedFileInfo.CreateFile(destinationFileName, ExtFileAccess.GenericWrite, ExtFileShare.Write, IntPtr.Zero, overwrite ? ECreationDisposition.CreateAlways : ECreationDisposition.New, 0, IntPtr.Zero);
            using (FileStream fs = new FileStream(destinationHandle, System.IO.FileAccess.Write))
            {
                fs.Write(buffer, 0, buffer.Length);
            }

            if (!destinationHandle.IsClosed)
            {
                destinationHandle.Close();
            }
            // The returned object opens the destination afresh, so its cached values describe the
            // written copy.
            return new ExtendedFileInfo(destFileName);
        }

        /// <summary>
        /// Behaves like the other overload with overwrite true: CreateAlways replaces any existing
        /// target.
        /// </summary>
        public IFileInfo CopyTo(string destFileName)
        {
            string sourceFileName = ExtendedFileInfo.PREFIX + filename;
            string destinationFileName = ExtendedFileInfo.PREFIX + destFileName;

            var sourceHandle = ExtendedFileInfo.CreateFile(sourceFileName, ExtFileAccess.GenericRead, ExtFileShare.Read, IntPtr.Zero, ECreationDisposition.OpenExisting, 0, IntPtr.Zero);
            byte[] buffer;
            using (FileStream fs = new FileStream(sourceHandle, System.IO.FileAccess.Read))
            {
                buffer = new byte[fs.Length];
                fs.Read(buffer, 0, buffer.Length);
            }

            if (!sourceHandle.IsClosed)
            {
                sourceHandle.Close();
            }

            var destinationHandle = ExtendedFileInfo.CreateFile(destinationFileName, ExtFileAccess.GenericWrite, ExtFileShare.Write, IntPtr.Zero, ECreationDisposition.CreateAlways, 0, IntPtr.Zero);
            using (FileStream fs = new FileStream(destinationHandle, System.IO.FileAccess.Write))
            {
                fs.Write(buffer, 0, buffer.Length);
            }
            if (!destinationHandle.IsClosed)
            {
                destinationHandle.Close();
            }
            return new ExtendedFileInfo(destFileName);
        }

        /// <summary>
        /// Moves by copying then deleting; if the delete fails the copy is removed and an
        /// exception is thrown.
        /// </summary>
        public void MoveTo(string destFileName)
        {
            // After the move this object still refers to the old path; a new ExtendedFileInfo is
            // needed for the destination.
            string sourceFileName = ExtendedFileInfo.PREFIX + filename;
            string destinationFileName = ExtendedFileInfo.PREFIX + destFileName;

            var sourceHandle = ExtendedFileInfo.CreateFile(sourceFileName, ExtFileAccess.GenericRead, ExtFileShare.Read, IntPtr.Zero, ECreationDisposition.OpenExisting, 0, IntPtr.Zero);
            byte[] buffer;
            using (FileStream fs = new FileStream(sourceHandle, System.IO.FileAccess.Read))
            {
                buffer = new byte[fs.Length];
                fs.Read(buffer, 0, buffer.Length);
            }
            sourceHandle.Close();

            // CreateAlways replaces an existing file at the destination without any check.
            var destinationHandle = ExtendedFileInfo.CreateFile(destinationFileName, ExtFileAccess.GenericWrite, ExtFileShare.Write, IntPtr.Zero, ECreationDisposition.CreateAlways, 0, IntPtr.Zero);
            using (FileStream fs = new FileStream(destinationHandle, System.IO.FileAccess.Write))
            {
                fs.Write(buffer, 0, buffer.Length);
            }
            destinationHandle.Close();

            if (!ExtendedFileInfo.DeleteFile(sourceFileName))
            {
                // The error code is taken straight after the failed DeleteFile, before the second
                // DeleteFile call can overwrite the thread's last error.
                int hr = Marshal.GetHRForLastWin32Error();
                ExtendedFileInfo.DeleteFile(destinationFileName);
                Marshal.ThrowExceptionForHR(hr);
            }
        }

        /// <summary>
        /// The kernel32 result is not passed on, and the cached Exists and Length keep their
        /// earlier values.
        /// </summary>
        public void Delete()
        {
            ExtendedFileInfo.DeleteFile(ExtendedFileInfo.PREFIX + filename);
        }

        /// <summary>
        /// Unlike the private parameterless SetAttributes, which loads the cached fields, this
        /// overload writes attributes to the file; IsReadOnly keeps its cached value.
        /// </summary>
        public void SetAttributes(FileAttributes fileAttributes)
        {
            ExtendedFileInfo.SetFileAttributes((ExtendedFileInfo.PREFIX + filename), fileAttributes);
        }

        public FileAttributes GetAttributes()
        {
            return ExtendedFileInfo.GetFileAttributes((ExtendedFileInfo.PREFIX + filename));
        }

        /// <summary>
        /// Closes only the handle from the most recent Open or TryOpen call.
        /// </summary>
        public void Dispose()
        {
            if (fileHandle != null && !fileHandle.IsClosed)
            {
                fileHandle.Close();
            }
        }
    }
}
