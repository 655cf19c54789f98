/*
 * Copies an inspection order document's local file to a caller-chosen path, using
 * LocalDocumentInspector to turn the document into its local file name.
 */
using System;
using Ecert.Onsite.Core.Data.Classes;
using IFileInfo = ValnoVio.DocumentManagerBase.ExtendedFile.IFileInfo;
using ValnoVio.DocumentManagerBase.ExtendedFile;

namespace Ecert.Onsite.Modules.InspectionOrder.Commands
{

    #region SaveAsDocumentCommand

    public class SaveAsDocumentCommand : DocumentCommand
    {
        private string filename;

        public SaveAsDocumentCommand(Ecert.Onsite.Core.Data.Classes.InspectionOrder inspectionOrder, Ecert.Onsite.Core.Data.Classes.Document document, string filename)
        {
            this.inspectionOrder = inspectionOrder;
            this.document = document;
            this.filename = filename;
        }

        public override void Execute()
        {
            IFileInfo file = FileInfoFactory.Create(new LocalDocumentInspector().ConvertDocumentToFileName(document));
            if (file.Exists())
            {
                // If the local file is missing, nothing is copied and no error is raised.
                file.CopyTo(filename);
            }
        }
    }

    #endregion
}

// SaveAsDocumentCommand.cs eof.
