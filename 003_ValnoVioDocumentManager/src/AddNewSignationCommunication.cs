using ValnoVio.DocumentManager.DataLib;
using ValnoVio.DocumentManagerBase;

namespace ValnoVio.DocumentManager
{
    /// <summary>
    /// Signature entry of a new document, run as a database step after the document row is
    /// written: the document carries an electronic signature only when it asked for one and the
    /// setting "Signatur.ElectronicSignatur" allows it, as AddNewDocument stores it in the row.
    /// </summary>
    class AddNewSignationCommunication<T> : DatabaseCommunication<T> where T : KeyItem
    {
        private AddNewDocument addNewDocument;

        public AddNewSignationCommunication()
        {
            this.addNewDocument = new AddNewDocument();
        }

        public override Result Perform(TransferItemComposite<T> transferItemComposite)
        {
            Document document = transferItemComposite.TransferItem_.Document_;
            document.ElectronicSignature = document.AddElectronicSignature
                && this.addNewDocument.LoadEinstellung("Signatur.ElectronicSignatur", false);
            return new Result();
        }

        public override Result Compensate(TransferItemComposite<T> transferItemComposite)
        {
            transferItemComposite.TransferItem_.Document_.ElectronicSignature = false;
            return new Result();
        }
    }
}
