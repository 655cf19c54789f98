/*
 * Wraps one DataRow of checklist scoring data, exposing its columns as typed properties that read
 * through FieldI and write through SetFieldI by column name. No value is cached, and the row
 * reference set in the constructor is the only state. The last two flags can be read but not
 * written through this wrapper.
 */
using System;
using System.Data;
using Midetec.Core.Data;

namespace Midetec.eCLib.TypedObjects.DataRows
{
    public class ChecklistScoringRow
    {
        /// <summary>
        /// Only the constructor assigns the row and it can't be changed from outside, so each
        /// wrapper stays bound to one row.
        /// </summary>
        public DataRow Row { get; private set; }

        public ChecklistScoringRow(DataRow row)
        {
            Row = row;
        }

        public Guid PK_Kontrolle
        {
            get { return Row.FieldI<Guid>("PK_Kontrolle"); }
            set { Row.SetFieldI("PK_Kontrolle", value); }
        }

        public Guid FK_KonZertSammelauftrag
        {
            get { return Row.FieldI<Guid>("FK_KonZertSammelauftrag"); }
            set { Row.SetFieldI("FK_KonZertSammelauftrag", value); }
        }

        public Guid FK_Fristenmanagement
        {
            get { return Row.FieldI<Guid>("FK_Fristenmanagement"); }
            set { Row.SetFieldI("FK_Fristenmanagement", value); }
        }

        public Guid FK_Person
        {
            get { return Row.FieldI<Guid>("FK_Person"); }
            set { Row.SetFieldI("FK_Person", value); }
        }

        public Guid FK_PersonVerantwortlich
        {
            get { return Row.FieldI<Guid>("FK_PersonVerantwortlich"); }
            set { Row.SetFieldI("FK_PersonVerantwortlich", value); }
        }

        public Guid FK_SaisonKza
        {
            get { return Row.FieldI<Guid>("FK_SaisonKza"); }
            set { Row.SetFieldI("FK_SaisonKza", value); }
        }

        public Guid FK_WfInstanz
        {
            get { return Row.FieldI<Guid>("FK_WfInstanz"); }
            set { Row.SetFieldI("FK_WfInstanz", value); }
        }

        public Guid FK_Leitfaden
        {
            get { return Row.FieldI<Guid>("FK_Leitfaden"); }
            set { Row.SetFieldI("FK_Leitfaden", value); }
        }

        public string Dienstleistung
        {
            get { return Row.FieldI<string>("Dienstleistung"); }
            set { Row.SetFieldI("Dienstleistung", value); }
        }

        /// <summary>
        /// This column is read as decimal?, while ChecklistScoringDetailRow reads its ErfGrad
        /// column as plain decimal. All three ErfGrad columns on this row are nullable.
        /// </summary>
        public decimal? ErfGrad
        {
            get { return Row.FieldI<decimal?>("ErfGrad"); }
            set { Row.SetFieldI("ErfGrad", value); }
        }

        public decimal? ErfGradManuell
        {
            get { return Row.FieldI<decimal?>("ErfGradManuell"); }
            set { Row.SetFieldI("ErfGradManuell", value); }
        }

        public decimal? ErfGradKoTarget
        {
            get { return Row.FieldI<decimal?>("ErfGradKoTarget"); }
            set { Row.SetFieldI("ErfGradKoTarget", value); }
        }

        /// <summary>
        /// BerechnungsArt is a free string, and this wrapper does not check it against any fixed
        /// set of values.
        /// </summary>
        public string BerechnungsArt
        {
            get { return Row.FieldI<string>("BerechnungsArt"); }
            set { Row.SetFieldI("BerechnungsArt", value); }
        }

        public bool ShowOnlyTargetScoreEnteredOnInit
        {
            get { return Row.FieldI<bool>("ShowOnlyTargetScoreEnteredOnInit"); }
            set { Row.SetFieldI("ShowOnlyTargetScoreEnteredOnInit", value); }
        }

        /// <summary>
        /// These properties have only a getter, so FristAlreadyExistsAndDataWritten and
        /// FristErledigt cannot be set through this wrapper, though the underlying Row can still be
        /// written directly.
        /// </summary>
        public bool FristAlreadyExistsAndDataWritten
        {
            get { return Row.FieldI<bool>("FristAlreadyExistsAndDataWritten"); }
        }

        public bool FristErledigt
        {
            get { return Row.FieldI<bool>("FristErledigt"); }
        }
    }
}
