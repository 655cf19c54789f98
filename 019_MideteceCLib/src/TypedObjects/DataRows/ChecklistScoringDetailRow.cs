/*
 * Wraps one DataRow of checklist scoring detail data so its columns can be read and written as
 * typed properties. Each getter calls FieldI with the column's type and name, and each setter
 * calls SetFieldI with the same name. No value is copied into the wrapper, so every read and write
 * goes to the held row, and changes made through another reference to that row show up here at
 * once. The only state is the row reference set by the constructor.
 */
using System;
using System.Data;
using Midetec.Core.Data;

namespace Midetec.eCLib.TypedObjects.DataRows
{
    public class ChecklistScoringDetailRow
    {
        /// <summary>
        /// The setter is private and only the constructor assigns it, so a wrapper stays tied to
        /// one row for its whole life; to work on another row, create a new wrapper.
        /// </summary>
        public DataRow Row { get; private set; }

        /// <summary>
        /// The row is stored as given, with no check, so nothing here rejects null.
        /// </summary>
        public ChecklistScoringDetailRow(DataRow row)
        {
            Row = row;
        }

        /// <summary>
        /// The column name is a string literal repeated in the getter and the setter. To rename a
        /// column, change both literals together so they match the row's table, because the
        /// property name plays no part in the lookup.
        /// </summary>
        public Guid PK_KontrolleCheckListe
        {
            get { return Row.FieldI<Guid>("PK_KontrolleCheckListe"); }
            set { Row.SetFieldI("PK_KontrolleCheckListe", value); }
        }

        public Guid ManuellFK_ChecklisteZuKontrollErgebnis
        {
            get { return Row.FieldI<Guid>("ManuellFK_ChecklisteZuKontrollErgebnis"); }
            set { Row.SetFieldI("ManuellFK_ChecklisteZuKontrollErgebnis", value); }
        }

        public Guid ManuellFK_ChecklisteZuAbweichung
        {
            get { return Row.FieldI<Guid>("ManuellFK_ChecklisteZuAbweichung"); }
            set { Row.SetFieldI("ManuellFK_ChecklisteZuAbweichung", value); }
        }

        public Guid ManuellFK_ChecklisteZuAbweichungMassnahme
        {
            get { return Row.FieldI<Guid>("ManuellFK_ChecklisteZuAbweichungMassnahme"); }
            set { Row.SetFieldI("ManuellFK_ChecklisteZuAbweichungMassnahme", value); }
        }

        /// <summary>
        /// The three ZertOverride keys mirror the three Manuell keys above, one for one, each under
        /// its own column, so setting one group leaves the other untouched.
        /// </summary>
        public Guid ZertOverrideManuellFK_ChecklisteZuKontrollErgebnis
        {
            get { return Row.FieldI<Guid>("ZertOverrideManuellFK_ChecklisteZuKontrollErgebnis"); }
            set { Row.SetFieldI("ZertOverrideManuellFK_ChecklisteZuKontrollErgebnis", value); }
        }

        public Guid ZertOverrideManuellFK_ChecklisteZuAbweichung
        {
            get { return Row.FieldI<Guid>("ZertOverrideManuellFK_ChecklisteZuAbweichung"); }
            set { Row.SetFieldI("ZertOverrideManuellFK_ChecklisteZuAbweichung", value); }
        }
        public Guid ZertOverrideManuellFK_ChecklisteZuAbweichungMassnahme
        {
            get { return Row.FieldI<Guid>("ZertOverrideManuellFK_ChecklisteZuAbweichungMassnahme"); }
            set { Row.SetFieldI("ZertOverrideManuellFK_ChecklisteZuAbweichungMassnahme", value); }
        }

        public Guid FK_KontrolleDevelopmentScoring
        {
            get { return Row.FieldI<Guid>("FK_KontrolleDevelopmentScoring"); }
            set { Row.SetFieldI("FK_KontrolleDevelopmentScoring", value); }
        }

        public string Comment
        {
            get { return Row.FieldI<string>("Comment"); }
            set { Row.SetFieldI("Comment", value); }
        }

        public string CommentCertificationOfficer
        {
            get { return Row.FieldI<string>("CommentCertificationOfficer"); }
            set { Row.SetFieldI("CommentCertificationOfficer", value); }
        }

        /// <summary>
        /// This column is read as a nullable decimal, like ErfGradKoTarget and ErfGradZertOverride,
        /// while ErfGrad and ErfGradZe are read as plain decimal. The type argument given to FieldI
        /// decides how a column comes back, so only the nullable ones can hand a missing value to
        /// the caller.
        /// </summary>
        public decimal? ErfGradManuell
        {
            get { return Row.FieldI<decimal?>("ErfGradManuell"); }
            set { Row.SetFieldI("ErfGradManuell", value); }
        }

        /// <summary>
        /// ChecklistScoringRow reads a column of this same name as decimal?, so code that moves a
        /// value between the two wrappers has to handle the nullable side.
        /// </summary>
        public decimal ErfGrad
        {
            get { return Row.FieldI<decimal>("ErfGrad"); }
            set { Row.SetFieldI("ErfGrad", value); }
        }

        public decimal ErfGradZe
        {
            get { return Row.FieldI<decimal>("ErfGradZe"); }
            set { Row.SetFieldI("ErfGradZe", value); }
        }

        public decimal? ErfGradKoTarget
        {
            get { return Row.FieldI<decimal?>("ErfGradKoTarget"); }
            set { Row.SetFieldI("ErfGradKoTarget", value); }
        }

        public decimal? ErfGradZertOverride
        {
            get { return Row.FieldI<decimal?>("ErfGradZertOverride"); }
            set { Row.SetFieldI("ErfGradZertOverride", value); }
        }

        /// <summary>
        /// The three FK_StKontrollErgebnis columns are read as plain int, not int?, and split into
        /// Ko, Manuell and ZertOverride like the ErfGrad columns.
        /// </summary>
        public int FK_StKontrollErgebnisKo
        {
            get { return Row.FieldI<int>("FK_StKontrollErgebnisKo"); }
            set { Row.SetFieldI("FK_StKontrollErgebnisKo", value); }
        }

        public int FK_StKontrollErgebnisManuell
        {
            get { return Row.FieldI<int>("FK_StKontrollErgebnisManuell"); }
            set { Row.SetFieldI("FK_StKontrollErgebnisManuell", value); }
        }

        public int FK_StKontrollErgebnisZertOverride
        {
            get { return Row.FieldI<int>("FK_StKontrollErgebnisZertOverride"); }
            set { Row.SetFieldI("FK_StKontrollErgebnisZertOverride", value); }
        }

        public bool DocumentsExist
        {
            get { return Row.FieldI<bool>("DocumentsExist"); }
            set { Row.SetFieldI("DocumentsExist", value); }
        }

        public bool RequiredDataOk
        {
            get { return Row.FieldI<bool>("RequiredDataOk"); }
            set { Row.SetFieldI("RequiredDataOk", value); }
        }

        public string CodeCheckliste
        {
            get { return Row.FieldI<string>("CodeCheckliste"); }
            set { Row.SetFieldI("CodeCheckliste", value); }
        }

        public bool FristFertigBeimZertifizierer
        {
            get { return Row.FieldI<bool>("FristFertigBeimZertifizierer"); }
            set { Row.SetFieldI("FristFertigBeimZertifizierer", value); }
        }
    }
}
