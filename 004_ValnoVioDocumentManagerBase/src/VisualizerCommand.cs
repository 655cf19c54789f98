/*
 * Abstract command that is given a document manager when constructed; subclasses implement Execute
 * for one transfer item and reach the manager through the protected field.
 */
namespace ValnoVio.DocumentManagerBase
{
    public abstract class VisualizerCommand
    {
        protected IDocumentManager documentManager;

        #region method

        public abstract void Execute(TransferItem transferItem);

        #endregion

        #region constructor

        public VisualizerCommand(IDocumentManager documentManager)
        {
            this.documentManager = documentManager;
        }

        #endregion
    }
}
