/*
 * Data source the fulfilment-degree calculators read from: the loading mode, the data set and
 * per-model tables, several in KO and ZE pairs. The TNC model reads the checklist table, its TNC
 * table for the active side, the criterion kinds of the guideline and the result rows of the
 * service.
 */
namespace ValnoVio.Shared.Checkliste.Erfuellungsgrad
{
    using System;
    using System.Data;

    public interface IErfGradBerechnValues
    {
        KontrolleNavTreeModel GetChecklisteTree();
        Guid PK_KonZertSammelAuftrag { get; }
        ErfGradCalcModus Modus { get; }
        DataSet DsDaten { get; }
        DataTable GetKontrolle();
        DataTable GetKontrolleCheckliste();
        DataTable GetSanktionsStufe();
        DataTable GetKontrolleChecklisteErgebnisse();
        DataTable GetAbweichungMassnahme(Guid[] pk_KontrolleCheckliste);

        DataTable GetErfGradGlobalGap();
        DataTable GetErfGradGlobalGapKo();

        DataTable GetErfGradGRASPKO();

        DataTable GetErfGradTNC();
        DataTable GetErfGradTNCKo();

        DataTable GetErfGradBRC();

        DataTable GetErfGradFoodAliance();

        DataTable GetIFS_Rating_KO();
        DataTable GetIFS_Rating_ZE();

        DataTable GetSyrivo_Score_KO();
        DataTable GetSyrivo_Score_ZE();

        DataTable GetKriterienArt(Guid fk_Leitfaden);
        DataTable GetKonZertErgebnisseJeKDL(Guid fk_KDL);
        DataTable GetKontrollErgebnisZuKontrolle();
        DataTable GetKonZertPrioritaeten();
    }
}
