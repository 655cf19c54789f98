/*
 * Extracts a batch of zip files into a temporary path and returns one ExtractionResult.
 */
using System.IO;

namespace Ecert.Onsite.Core.Services
{
    public interface IZipExtractionService
  {
      ExtractionResult Extract(FileInfo[] zipFiles, string tempPath);
  }
}
