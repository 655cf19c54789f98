/*
 * Wraps the top-level entries returned by GetFolderContent; Contents may be null.
 */
namespace Ecert.Onsite.Core.Data
{
    public class FolderContentResult
    {
        public FolderContent[] Contents { get; set; }
    }
}
