using System;
using System.IO;

namespace Ecert.Onsite.DocumentBase
{
    /// <summary>
    /// Builds the Documents folder of a profile and the per-order folders inside it, from the
    /// profile name alone. It gives the same folder as the host's ApplicationDataDirectory plus
    /// "\Documents" (LocalPathBuilder in Ecert.Onsite.Document), so both see the same files.
    /// </summary>
    public class LocalPathBuilderBase
    {
        private readonly string DOCUMENTDIRECTORY = "\\Documents";
        private readonly string fullName;

        public LocalPathBuilderBase(string profileName)
        {
            var dataDirectory = new DirectoryInfo(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + @"\Example Vendor\Ecert.Onsite\Profiles." + profileName);
            if (!dataDirectory.Exists)
            {
                dataDirectory.Create();
            }

            var directory = new DirectoryInfo(dataDirectory.FullName + this.DOCUMENTDIRECTORY);
            if (!directory.Exists)
            {
                directory.Create();
            }

            this.fullName = directory.FullName;
        }

        public string BuildLocalPath(OrderItem orderItem)
        {
            return BuildLocalPath(orderItem.ID);
        }

        /// <summary>
        /// One subfolder per order ID, created on first use.
        /// </summary>
        public string BuildLocalPath(Guid orderId)
        {
            var directory = new DirectoryInfo(Path.Combine(this.fullName, orderId.ToString()));
            if (!directory.Exists)
            {
                directory.Create();
            }

            return directory.FullName;
        }

        /// <summary>
        /// The Documents folder itself, where the task files lie.
        /// </summary>
        public string BuildGeneralPath()
        {
            var directory = new DirectoryInfo(this.fullName);
            if (!directory.Exists)
            {
                directory.Create();
            }

            return directory.FullName;
        }
    }
}
