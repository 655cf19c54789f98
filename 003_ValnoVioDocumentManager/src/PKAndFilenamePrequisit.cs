/*
 * Prerequisite that holds only when the document's PK is not default(Guid) and its Filename is not
 * equal to string.Empty.
 */
using System;
using ValnoVio.DocumentManagerBase;

namespace ValnoVio.DocumentManager
{
    public class PKAndFilenamePrequisit : IPrequisit
    {
        public bool Check(TransferItem transferItem)
        {
            if (transferItem.Document_.PK != default(Guid) && transferItem.Document_.Filename != string.Empty)
            {
                return true;
            }
            else
                return false;
        }
    }
}
