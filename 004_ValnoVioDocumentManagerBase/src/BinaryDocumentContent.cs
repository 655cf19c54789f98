/*
 * Wraps a byte array as document content whose Data returns it unchanged and which reports editing
 * as finished.
 */
using System;

namespace ValnoVio.DocumentManagerBase
{
    public class BinaryDocumentContent : DocumentContent
    {
        //Attribute
        private byte[] data;
        //Operationen

        public BinaryDocumentContent(byte[] data)
        {
            // Keeps the caller's array reference, not a copy, so later changes to that array show
            // through Data.
            this.data = data;
        }

        ~BinaryDocumentContent()
        {
        }

        public override void Dispose()
        {
        }

        public override bool FinishedEditing 
        {
            get
            {
                return true;
            }
        }

        public override byte[] Data
        {
            get
            {
                return data;
            }
        }
    }
}
