/*
 * Base for operations that Execute runs against a given Document.
 */
using System;

namespace ValnoVio.DocumentManagerBase
{
    public abstract class Action
    {
        //Operationen
        public abstract void Execute(Document document);
    }
}
