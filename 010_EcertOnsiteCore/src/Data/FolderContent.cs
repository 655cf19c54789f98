/*
 * One file or directory in a folder listing; Items nests child entries, and Data holds bytes only
 * when they were requested.
 */
namespace Ecert.Onsite.Core.Data
{
    public class FolderContent
    {
        public string Name { get; set; }

        public bool IsDirectory { get; set; }

        public byte[] Data { get; set; }

        public FolderContent[] Items { get; set; }
    }
}
