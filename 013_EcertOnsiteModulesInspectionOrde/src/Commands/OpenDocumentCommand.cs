/*
 * Opens a locally stored order document with the program the Windows shell associates with its
 * file type. Execute first builds the file name from the local folder it was given, the file name
 * and the document id. If no file exists there, it builds the folder again from the active
 * profile's name and the order id and tries once more. OpenDocument starts the file that exists.
 * If neither file exists, nothing happens and no error is raised.
 */
using Ecert.Onsite.Core.Data.Classes;
using System;
using System.Diagnostics;
using System.IO;
using ValnoVio.Shared;
using DEBUG = System.Diagnostics.Debug;
using IFileInfo = ValnoVio.DocumentManagerBase.ExtendedFile.IFileInfo;
using ValnoVio.DocumentManagerBase.ExtendedFile;
using Ecert.Onsite.Core.Services;
using Ecert.Onsite.DocumentBase;

namespace Ecert.Onsite.Modules.InspectionOrder.Commands
{
    #region OpenDocumentCommand

    public class OpenDocumentCommand : DocumentCommand
    {
        private Guid id;
        private Guid orderId;
        private string filename;
        private string localPathName;

        public OpenDocumentCommand(Ecert.Onsite.Core.Data.Classes.InspectionOrder inspectionOrder, Guid id, Guid orderId, string filename, string localPathName)
        {
            this.inspectionOrder = inspectionOrder;
            this.id = id;
            this.orderId = orderId;
            this.filename = filename;
            this.localPathName = localPathName; 
        }

        public override void Execute()
        {
            // The first attempt uses the folder passed to the constructor.
            IFileInfo file = FileInfoFactory.Create(new LocalDocumentInspector().BuildFilename(localPathName, filename, id));
            if (file.Exists())
            {
                OpenDocument(file);
            }
            else
            {
                // This is the fallback path: the profile name plus orderId give the order's
                // standard local folder, and the same file name and id are used inside it.
                string localPath = new Ecert.Onsite.DocumentBase.LocalPathBuilderBase(Ecert.Onsite.Core.Services.ServiceManager.Current.GetService<Ecert.Onsite.Core.Services.IRuntimeService>().ActiveProfile.Name).BuildLocalPath(orderId);
                file = FileInfoFactory.Create(new LocalDocumentInspector().BuildFilename(localPath, filename, id));
                
                if (file.Exists())
                {
                    OpenDocument(file);
                }
            }
        }

        private void OpenDocument(IFileInfo iFileInfo)
        {

            if (iFileInfo.Exists())
            {
                // With UseShellExecute set, the full path is handed to the shell, which opens the
                // file in its registered application rather than running it as a program.
                Process.Start(new ProcessStartInfo(iFileInfo.FullName) 
                {
                    CreateNoWindow = true,
                    WindowStyle = ProcessWindowStyle.Normal, 
                    UseShellExecute = true                    
                });

            }
        }
    }

    #endregion
}

// OpenDocumentCommand.cs eof.
