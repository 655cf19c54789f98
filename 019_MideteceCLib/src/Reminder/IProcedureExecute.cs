/*
 * Declares two Execute overloads: one returns an XmlDocument, the other takes one as input.
 */
using System;
using System.Xml;

namespace Midetec.eCLib.Reminder
{
    internal interface IProcedureExecute
    
    {
        XmlDocument Execute(TaskDetails taskDetails, Guid transactionId);
        void Execute(TaskDetails taskDetails, XmlDocument parameter, Guid transactionId);
    }
}
