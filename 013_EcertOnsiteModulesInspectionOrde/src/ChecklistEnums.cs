using ValnoVio.eCInterfaces.Checkliste;

namespace Ecert.Onsite.Modules.InspectionOrder
{
    /// <summary>
    /// Kind of a checklist grid row, read from its "Art" column. The same column is read as
    /// LeitfadenKnotenType, so the values are that enum's.
    /// </summary>
    public enum KontrollCheckListEnum
    {
        Leitfaden = LeitfadenKnotenType.Root,
        Folder = LeitfadenKnotenType.Ordner,
        Checkliste = LeitfadenKnotenType.Checkpunkt,
        FolderOrPoint = LeitfadenKnotenType.Gruppe,
        latenteGefaehrdungsanzeige = LeitfadenKnotenType.MasterCheckpunkt
    }

    /// <summary>
    /// The "JaNein" value of a deviation/measure row: 0 not applied, 1 applied, 2 not applied but
    /// kept with its data (as 030's merged checklist writes it).
    /// </summary>
    public enum AbwMassnahmeTristate
    {
        False = 0,
        True = 1,
        FalsePlus = 2
    }

    /// <summary>
    /// A "JaNein" value read as yes/no.
    /// </summary>
    public enum YesNo
    {
        No = 0,
        Yes = 1
    }
}
