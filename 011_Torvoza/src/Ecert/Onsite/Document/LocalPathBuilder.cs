/*
 * Resolves and creates local folders for documents under the application data directory: a shared
 * root, and one subfolder per order named after its identifier. Each Build method creates its
 * folder when missing and returns the full path.
 */
using System;
using Ecert.Onsite.DocumentBase;
using System.IO;
using Ecert.Onsite.Core.Services;

namespace Ecert.Onsite.Document
{
    public class LocalPathBuilder
    {
        #region Felder

        private string fullName;
        private readonly string DOCUMENTDIRECTORY = "\\Documents";

        #endregion

        #region Konstruktoren
        public LocalPathBuilder()
        {
            var runtimeService = ServiceManager.Current.GetService<IRuntimeService>();
            this.fullName = runtimeService.ApplicationDataDirectory.FullName;
            // The Documents subfolder becomes the root only when the application data directory
            // already exists; otherwise the root stays at the application data path itself.
            if (new DirectoryInfo(this.fullName).Exists)
            {
                // DOCUMENTDIRECTORY starts with a backslash because it is joined by string
                // concatenation, not Path.Combine.
                var directory = new DirectoryInfo(this.fullName + this.DOCUMENTDIRECTORY);
                if (!directory.Exists)
                {
                    directory.Create();
                }

                this.fullName = directory.FullName;
            }
        }

        #endregion

        #region Methoden
        public string BuildLocalPath(OrderItem orderItem)
        {
            var directory = new DirectoryInfo(Path.Combine(this.fullName, orderItem.ID.ToString()));
            if (!directory.Exists)
            {
                directory.Create();
            }

            return directory.FullName;
        }

        public string BuildGeneralPath()
        {
            var directory = new DirectoryInfo(this.fullName);
            if (!directory.Exists)
            {
                directory.Create();
            }

            return directory.FullName;
        }

        public string BuildLocalPath(Guid orderId)
        {
            // Guid.ToString yields the hyphenated 8-4-4-4-12 hex digit form, which becomes the
            // folder name.
            var directory = new DirectoryInfo(Path.Combine(this.fullName, orderId.ToString()));
            if (!directory.Exists)
            {
                directory.Create();
            }

            return directory.FullName;
        }

        #endregion
    }
}
