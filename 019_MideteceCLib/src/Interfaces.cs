/*
 * Contracts for collaborators the library calls. They produce AktionAusfuehenData for a
 * MenueEintrag and expose a Guid key with a settable DataSet. They also queue a document transfer
 * given its TransferArt and CheckOutArt, and execute or validate a WfAktionEintrag.
 */
using System;
using System.Data;

namespace Midetec.eCLib
{
    public interface IAktionAusfuehenDataProvider
    {
        AktionAusfuehenData getAktionAusfuehenData(MenueEintrag me);
    }

    public interface IKontrolleSammelkontrolle
    {
        Guid PK_KonZertSammelAuftrag { get; }
        DataSet DsDaten { get; set; }
    }

    public interface ITransferWindow
    {
        object Queue(TransferArt transferArt, string fk_document, string filename, string pathLocalXml, string pathLocalFile, string checkedComputerName, CheckOutArt checkOutArt, bool removeLocal, bool showWindow);
    }

    public interface IWfAktionAusfuehrer
    {
        bool WfAktionAusfuehren(WfAktionEintrag me, AktionAusfuehenData data);
    }

    public interface IWorkflowValidator
    {
        bool isValid(WfAktionEintrag me);
    }
}
