using System;
using System.Data;

namespace Midetec.eCLib.KontrollEinteilung
{
    /// <summary>
    /// Parameter für das OnBeforOrderSave- und OnAfterOrderSave-Event.
    /// </summary>
    public class CreateOrderArgs
    {
        /// <summary>
        /// KonzertAuftrag-ID des zu speichernden Auftrags
        /// </summary>
        public Guid PK_KonzertAuftrag { get; private set; }

        /// <summary>
        /// Bezug auf die Row im DataTable "Konzertsammelauftrag" des DataSets des 
        /// DataLibs (beim Eingabeschirm auch Control.ArbeitslisteDaten.Konzertsammelauftrag).
        /// Diese Row gehört zu dem zu speichernden Auftrag.
        /// </summary>
        public DataRow DataRowKonzertsammelauftrag { get; private set; }

        /// <summary>
        /// Die PK_KonzertdienstleistungMengenBasierend der zu speichernden Kontrolldienstleistung.
        /// </summary>
        public Guid FK_KDL { get; private set; }

        /// <summary>
        /// True once a row for the order has been supplied; a null row means no collective order
        /// row exists for it.
        /// </summary>
        public bool Created
        {
            get
            {
                return DataRowKonzertsammelauftrag != null;
            }
        }

        public CreateOrderArgs(DataRow DataRowKonzertsammelauftrag, Guid PK_KonzertAuftrag, Guid FK_KDL)
        {
            this.DataRowKonzertsammelauftrag = DataRowKonzertsammelauftrag;
            this.PK_KonzertAuftrag = PK_KonzertAuftrag;
            this.FK_KDL = FK_KDL;
        }

    }
}
