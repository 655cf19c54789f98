/*
 * Prepares certificate printing for a customer: GetDaten loads candidate rows into
 * ZertifikatDruckVorbereitung, the caller ticks JaNein, setFK_KZA attaches a KonZertSammelAuftrag
 * to ticked rows and Update writes only those. Get_KZAzuKunde loads the customer's
 * KonzertSammelAuftrag rows as hilKZA and filters their view by season or by order and
 * application. The metadata is an empty DataSet in a static field shared by all instances.
 */
using ValnoVio.eCInterfaces;
using IDataAccessLayerBase;
using BusinessLayerBase;
using System;
using System.Data;
using System.Text;
using ValnoVio.Shared;
using Midetec.Core;

namespace Midetec.eCLib.Zertifikate
{
	/// <summary>
	/// Summary description for ZertifikatDruckVorbereitung.
	/// </summary>
    public class ZertifikatDruckVorbereitung : eCDataLib, IDataLib
    {
        #region Members
        public const string _ZertifikatDruckVorbereitung = "ZertifikatDruckVorbereitung";
        private static DataSet _dsMeta;
        #endregion

        public ZertifikatDruckVorbereitung()
        {
        }

        #region MetaDaten
        override protected DataSet _DsMeta
        {
            get
            {
                return _dsMeta;
            }

            set
            {
                _dsMeta = value;
            }
        }


        public override void GetMetaDaten()
        {
            DataSet ds = this.DsMeta = new DataSet();
         }
       #endregion

        public DataTable DtZertifikatDruckVorbereitung
        {
            get { return this.DsDaten.Tables[_ZertifikatDruckVorbereitung]; }
        }

        public DataTable HilZertAuftragZuKunde
        {
            get
            {
                return DsDaten.Tables["hilZertAuftragZuKunde"];
            }
        }

        #region IDataLib Members 

		void IDataLib.GetDaten(string[] param)
		{
         }

        public DataTable Get_KZAzuKunde(ZertDruckVorbereitungModus modus, Guid FK_Kunde, Guid fk_ZertAuftrag, Guid? fk_ZertAntrag, Guid fk_KonZertSaison)
        {
            // The KonzertSammelAuftrag query result is stored under the name hilKZA.
            DataTable dt = addDsTable("KonzertSammelAuftrag", "hilKZA", true, false, new[] { FK_Kunde.ToString() });

            // Reuses hilZertAuftragZuKunde if it is already in DsDaten, otherwise loads it.
            DataTable hilZertAuftragZuKunde = this.HilZertAuftragZuKunde;
            if (hilZertAuftragZuKunde == null)
                hilZertAuftragZuKunde = GetZertAuftragZuKunde(FK_Kunde, false, true, false);

            // Rows.Find needs a primary key on the table, else it throws
            // MissingPrimaryKeyException; an order that is not found leaves isSaisonBezug false.
            DataRow rowZertAuftrag = hilZertAuftragZuKunde.Rows.Find(fk_ZertAuftrag);
            bool isSaisonBezug = false;
            if (rowZertAuftrag != null)
                isSaisonBezug = (bool)rowZertAuftrag["SaisonBezug"];

            var sbEingrenzung = new System.Text.StringBuilder();

            // Season-linked orders filter by season only; otherwise by order, plus the application
            // when one is given, e.g. FK_ZertAuftrag = 'g1' and FK_ZertAntrag = 'g2'.
            if(isSaisonBezug)
            {
                sbEingrenzung.AppendFormat("FK_KonZertSaison = '{0}'", fk_KonZertSaison);
            }
            else
            {
                sbEingrenzung.AppendFormat("FK_ZertAuftrag = '{0}'", fk_ZertAuftrag);
                if (fk_ZertAntrag != null && fk_ZertAntrag != Guid.Empty)
                {
                    sbEingrenzung.AppendFormat(" and FK_ZertAntrag = '{0}'", fk_ZertAntrag.Value.ToString());
                }
            }

            switch (modus)
            {
                case ZertDruckVorbereitungModus.Person:
                    // Because and binds tighter than or, this gives (FK_ZertAuftrag … and
                    // FK_ZertAntrag …) or PK_KonZertSammelAuftrag = '…', so the added clause
                    // matches regardless of order or season.
                    sbEingrenzung.AppendFormat(" or PK_KonZertSammelAuftrag = '{0}'", Guid.Empty);
                    break;
                case ZertDruckVorbereitungModus.KontrollWorkFlow:
                    break;
                default:
                    break;
            }

            dt.DefaultView.RowFilter = sbEingrenzung.ToString();

            return dt;
        }

        public void GetDaten(ZertDruckVorbereitungModus modus, Guid fk_Kunde, Guid fk_ZertAuftrag, Guid? fk_ZertAntrag, Guid fk_KonZertSaison, Guid? fk_KonZertSammelauftrag, ValnoVio.eCInterfaces.Checkliste.KontrollModusEnum kontrollModus)
        {
            // AbKlaerung, Plausibilisieren and Zertifizierung are all queried as Kontrolle; other
            // modes pass through unchanged.
            switch (kontrollModus)
            {
                case ValnoVio.eCInterfaces.Checkliste.KontrollModusEnum.AbKlaerung:
                case ValnoVio.eCInterfaces.Checkliste.KontrollModusEnum.Plausibilisieren:
                case ValnoVio.eCInterfaces.Checkliste.KontrollModusEnum.Zertifizierung:
                    kontrollModus = ValnoVio.eCInterfaces.Checkliste.KontrollModusEnum.Kontrolle;
                    break;
                default:
                    break;
            }

            // Enums go in as their int values (Person gives "1"); optional ids that are null or
            // empty go in as null.
            DataTable dt = addDsTable(_ZertifikatDruckVorbereitung, new[] { ((int)modus).ToString(), fk_Kunde.ToString(), fk_ZertAuftrag.ToString(), fk_ZertAntrag == null || fk_ZertAntrag.Value == Guid.Empty ? null : fk_ZertAntrag.ToString(), fk_KonZertSaison.ToString(), fk_KonZertSammelauftrag == null || fk_KonZertSammelauftrag.Value == Guid.Empty ? null : fk_KonZertSammelauftrag.ToString(), ((int)kontrollModus).ToString() });

            mergeMetadatenToDsDaten();
        }


        public void setFK_KZA(Guid fk_KonZertSammelAuftrag)
        {
            DataTable dt = DtZertifikatDruckVorbereitung;

            // Only ticked rows get the new FK_KonZertSammelauftrag; the others keep their value.
            DataRow[] rows = dt.Select("JaNein = 1");
            for (int i = 0; i < rows.Length; i++)
            {
                rows[i]["FK_KonZertSammelauftrag"] = fk_KonZertSammelAuftrag;
            }
        }
        
        public void Update()
		{
            IDataAccessObject daoZertifikatDruckVorbereitung = getDataAccessObject(_ZertifikatDruckVorbereitung, true);

			try
			{
                // Select() returns current rows, so rows already marked deleted are not visited by
                // this loop.
                DataRow[] rows = DtZertifikatDruckVorbereitung.Select();

                for (int i = 0; i < rows.Length; i++)
                {
                    // Unticked rows get AcceptChanges, which drops their pending changes before
                    // the DAO sees the table; ticked rows go through BeginEdit/EndEdit and keep
                    // theirs. A DBNull in JaNein makes the cast throw, which reaches the catch and
                    // its rollback.
                    if ((bool)rows[i]["JaNein"])
                    {
                        rows[i].BeginEdit();
                        rows[i].EndEdit();
                    }
                    else
                        rows[i].AcceptChanges();
                }

                // The transaction opens only after the row states are prepared.
                BeginnTran();

                daoZertifikatDruckVorbereitung.Update(DtZertifikatDruckVorbereitung);

				CommitTran();
			}
			catch
			{
				RollBackTran();
				throw;
			}
		}
        #endregion

        /// <summary>
        /// The int values KontrollWorkFlow = 0 and Person = 1 are what GetDaten passes as its first
        /// query argument.
        /// </summary>
        public enum ZertDruckVorbereitungModus {  KontrollWorkFlow, Person};
	}
}
