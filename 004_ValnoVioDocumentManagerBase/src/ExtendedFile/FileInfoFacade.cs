using System;
using System.IO;

namespace ValnoVio.DocumentManagerBase.ExtendedFile
{
	/// <summary>
	/// IFileInfo over the framework's FileInfo, for paths shorter than 260 characters (see
	/// FileInfoFactory). Unlike ExtendedFileInfo, every member reads the file's current state.
	/// </summary>
	public class FileInfoFacade : IFileInfo
	{
		private readonly FileInfo fileInfo;

		public FileInfoFacade(string filename)
		{
			fileInfo = new FileInfo(filename);
		}

		public bool Exists()
		{
			fileInfo.Refresh();
			return fileInfo.Exists;
		}

		public bool IsReadOnly
		{
			get { fileInfo.Refresh(); return fileInfo.IsReadOnly; }
		}

		public long Length
		{
			get { fileInfo.Refresh(); return fileInfo.Length; }
		}

		public string Name
		{
			get { return fileInfo.Name; }
		}

		/// <summary>
		/// Opens the file once and closes it again at once; any failure gives false.
		/// </summary>
		public bool TryOpen(FileMode fileMode, FileAccess fileAccess)
		{
			try
			{
				using (fileInfo.Open(fileMode, fileAccess))
				{
				}
			}
			catch
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// As ExtendedFileInfo.Open: a read handle shares reading, a write handle shares writing
		/// (so an order read by one thread can be listed by another meanwhile).
		/// </summary>
		public FileStream Open(FileMode fileMode, FileAccess fileAccess)
		{
			return fileInfo.Open(fileMode, fileAccess, fileAccess == FileAccess.Read ? FileShare.Read : FileShare.Write);
		}

		public IFileInfo CopyTo(string destFileName)
		{
			return new FileInfoFacade(fileInfo.CopyTo(destFileName).FullName);
		}

		public IFileInfo CopyTo(string destFileName, bool overwrite)
		{
			return new FileInfoFacade(fileInfo.CopyTo(destFileName, overwrite).FullName);
		}

		public void MoveTo(string destFileName)
		{
			fileInfo.MoveTo(destFileName);
		}

		public void Delete()
		{
			fileInfo.Delete();
		}

		public void SetAttributes(FileAttributes fileAttributes)
		{
			File.SetAttributes(fileInfo.FullName, fileAttributes);
		}

		public FileAttributes GetAttributes()
		{
			return File.GetAttributes(fileInfo.FullName);
		}

		public DateTime CreationTime
		{
			get { fileInfo.Refresh(); return fileInfo.CreationTime; }
		}

		public DateTime LastWriteTime
		{
			get { fileInfo.Refresh(); return fileInfo.LastWriteTime; }
		}

		public string Extension
		{
			get { return fileInfo.Extension; }
		}

		public string FullName
		{
			get { return fileInfo.FullName; }
		}
	}
}
