/*
 * Loads and saves the forwarding of a certification order within one workflow instance, together
 * with a table of candidate certifiers. The constructor fixes an UpdateDataType, and only
 * Zertifizierungsauftrag is handled. In that case GetDaten fills the forwarding row and the
 * certifier list, and Update writes the chosen person and an optional booking date back inside a
 * transaction.
 */
using BusinessLayerBase;
using Midetec.Core.Data;
using System;
using System.Data;
using System.Web.UI;

namespace Midetec.eCLib
{
    public class ForwardCertification: eCDataLib
    {
        public const string Name = "ForwardCertification";

        public enum UpdateDataType
        {
            Zertifizierungsauftrag,
            BackOffice,
            Zertifikaterstellung
        }

        private const string DataTableNameZertifizierungsauftragWeiterLeiten = "WF_ZertifizierungsauftragWeiterLeiten";

        private const string DataTableNameCertifier = "hilCertificer";

        private Guid pkWfInstanz;
        private UpdateDataType updateDataType;

        public DataTable DtCertifier => GetDataTable(DataTableNameCertifier, false);

        public DataTable DtZertifizierungsauftragWeiterLeiten => GetDataTable(DataTableNameZertifizierungsauftragWeiterLeiten, false);

        /// <summary>
        /// First row of the forwarding table; Update writes into it, so GetDaten must have loaded
        /// at least one row.
        /// </summary>
        public DataRow DrZertifizierungsauftragWeiterLeiten => GetDataRow(DataTableNameZertifizierungsauftragWeiterLeiten, false, 0);

        public ForwardCertification(Guid fkWfInstanz, UpdateDataType type)
        {
            this.pkWfInstanz = fkWfInstanz;
            this.updateDataType = type;
        }

        public string PK_Nachrichten { get; set; }

        private static DataSet _dsMeta;

        protected override DataSet _DsMeta
        {
            get => _dsMeta;
            set => _dsMeta = value;
        }

        public override void GetMetaDaten()
        {
            // Replaces the shared static lookup set with an empty one, since this type loads no
            // lookup tables.
            DataSet dsMeta = DsMeta = new DataSet();
        }

        public void GetDaten(Guid fkWfInstanz, Guid fkSubjekt, Guid fkObjekt, Guid pkNachricht)
        {
            if (this.updateDataType == UpdateDataType.Zertifizierungsauftrag)
            {
                // The four keys are passed in this order as the parameters of the forwarding
                // query.
                FillDaten(DataTableNameZertifizierungsauftragWeiterLeiten, new string[] { fkWfInstanz.ToString(), fkSubjekt.ToString(), fkObjekt.ToString(), pkNachricht.ToString() });

                KontrolleWeiterleiten objWeiterleiten = new KontrolleWeiterleiten();
                // Certifier candidates come from the prequalification data of the same workflow
                // instance and are renamed so that DtCertifier finds them under hilCertificer.
                DataTable tabPrequalification = objWeiterleiten.GetPrequalificationData(fkWfInstanz.ToString(), false);
                tabPrequalification.TableName = DataTableNameCertifier;
                addDsTable(tabPrequalification);
            }
            else
            {
                throw new NotImplementedException("Not implemented yet in web");
            }
        }

        public void Update(Guid selectedUser, DateTime? buchungsDatum)
        {
            IDataAccessLayerBase.IDataAccessObject dao = this.getDataAccessObject(DataTableNameZertifizierungsauftragWeiterLeiten);

            this.BeginnTran();
            try
            {
                if (this.updateDataType == UpdateDataType.Zertifizierungsauftrag) {
                    // The chosen person is set on the loaded row inside the transaction. The
                    // booking date is written only when it holds a real value, so null,
                    // DateTime.MinValue and DateTime.MaxValue leave the stored date as it is.
                    this.DrZertifizierungsauftragWeiterLeiten.SetFieldI("FK_PersonZE", selectedUser);

                if (buchungsDatum != null && buchungsDatum != DateTime.MinValue && buchungsDatum != DateTime.MaxValue)
                    this.DrZertifizierungsauftragWeiterLeiten.SetFieldI("Buchungsdatum", buchungsDatum);

                    dao.Update(this.DtZertifizierungsauftragWeiterLeiten);
                }
                // For any other update type nothing is written and the empty transaction is
                // committed.
                this.CommitTran();
            }
            catch
            {
                // Any exception rolls back the transaction and is rethrown with its original
                // stack.
                this.RollBackTran();
                throw;
            }
        }
    }
}
