/*
 * Describes a single file through an interface, giving its existence, name, extension, length,
 * creation time and attributes. It also offers operations to open, copy, move and delete the file.
 */
using System;
using System.IO;

namespace Ecert.Onsite.Core.Data.Classes
{
    public interface IFileInfo
  {
      bool Exists();

      bool IsReadOnly
      {
          get;
      }

      long Length
      {
          get;
      }

      string Name
      {
          get;
      }

      /// <summary>
      /// TryOpen answers only with a bool for the given mode and access, while Open hands back a
      /// FileStream.
      /// </summary>
      bool TryOpen(FileMode fileMode, FileAccess fileAccess);

      FileStream Open(FileMode fileMode, FileAccess fileAccess);

      /// <summary>
      /// Both CopyTo overloads return an IFileInfo rather than nothing.
      /// </summary>
      IFileInfo CopyTo(string destFileName);

      IFileInfo CopyTo(string destFileName, bool overwrite);

      void MoveTo(string destFileName);

      void Delete();

      void SetAttributes(FileAttributes fileAttributes);

      FileAttributes GetAttributes();

      DateTime CreationTime
      {
          get;
      }

      string Extension
      {
          get;
      }

      string FullName
      {
          get;
      }

  }
}
