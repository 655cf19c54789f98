/*
 * Prepares the forwarding of a control task. GetDaten loads the KontrolleWeiterleiten rows for the
 * given parameters and builds hilKontrollor, the persons whose prequalification summary shows at
 * least one possible item. The summary uses the season and Sammelauftrag read by GetDatenKza, and
 * both tables plus the metadata replace the contents of DsDaten. Update writes the
 * KontrolleWeiterleiten table through the WF_KontrollauftragWeiterLeiten access object in one
 * transaction.
 */
using System;
using System.Data;
using System.Security;
using System.Linq;
using ValnoVio.eCInterfaces;
using IDataAccessLayerBase;


namespace Midetec.eCLib
{
    public class KontrolleWeiterleiten : eCDataLib, IDataLib
    {
        /// <summary>
        /// Names both the access object GetDaten loads from and the DsDaten table that Update
        /// writes.
        /// </summary>
        public const string _KONTROLLEWEITERLEITEN = "KontrolleWeiterleiten";

        private static DataSet _dsMeta;
        protected override System.Data.DataSet _DsMeta
        {
            get { return _dsMeta; }
            set { _dsMeta = value; }
        }
        #region Props
        private string _pk_Nachrichten;
        
        public string PK_Nachrichten
        {
            get { return _pk_Nachrichten; }
            set { _pk_Nachrichten = value; }
        } 
        #endregion
        #region Cons
        public KontrolleWeiterleiten() : base()
        {
        }
        #endregion

        public override void GetMetaDaten()
        {
            // Das DataSet MetaDaten neu aufbauen
            DsMeta = new DataSet();
            System.Data.DataSet _dsMeta = DsMeta;
        }


        public void GetDaten(string[] param)
        {

            DataSet ds = new DataSet();

            // Set only when at least four parameters are passed; otherwise the earlier value
            // stays.
            if (param.Length > 3)
                _pk_Nachrichten = param[3];

            IDataAccessObject _IDataAccessObject = this.getDataAccessObject(_KONTROLLEWEITERLEITEN);

            ds.Tables.Add(_IDataAccessObject.GetDaten(param));

            // param[0] is used as FK_WfInstanz for the prequalification lookup.
            DataTable hilKontrollor = this.GetPrequalificationData(param[0], true);
            hilKontrollor.TableName = "hilKontrollor";

            ds.Tables.Add(hilKontrollor);

            this.DsDaten.Clear();
            this.DsDaten.Merge(ds);
            this.DsDaten.Merge(this.DsMetaDaten);
        }

        #region Methods
        /// <summary>
        /// Reads the first row of GetDatenKza, so it throws when no row exists for FK_WfInstanz.
        /// That row's season and Sammelauftrag key fill the parameter object, and GetDatenSummary
        /// fills DtoIP's table, since Sum is the same object. Persons with CountPossibleItems &gt;
        /// 0 are copied, sorted by Name, into a table keyed on PK_Person.
        /// </summary>
        public DataTable GetPrequalificationData(string FK_WfInstanz, bool isKo)
        {
            DataTable dtKza = GetDatenKza(FK_WfInstanz);
            DataRow rowKza = dtKza.Rows[0];

            InspectionPrequalification DtoIP = new InspectionPrequalification(isKo, true);
            InspectionPrequalification Sum = DtoIP;
            InspectionPrequalificationParam oPar = new InspectionPrequalificationParam();

            oPar.FK_KonzertSaison = (Guid)rowKza["FK_SaisonKza"];
            oPar.FK_KZA_Arr = new Guid[] {(Guid) rowKza["PK_KonzertSammelauftrag"]} ;
            oPar.ForceMandatoryChecks = false;

            Sum.GetDatenSummary(oPar);

            DataTable hilKontrollor = new DataTable("hilKontrollor");
            hilKontrollor.Columns.Add("PK_Person", typeof(Guid));
            hilKontrollor.Columns.Add("Name", typeof(string));
            hilKontrollor.PrimaryKey = new DataColumn[] { hilKontrollor.Columns[0] };

            DataRow[] rows = DtoIP.DT_InspectionPrequalification.Select("CountPossibleItems > 0", "Name");

            foreach (DataRow row in rows)
            {
                // Because the key column is set, LoadDataRow updates a row with the same PK_Person
                // instead of adding it again, so a person listed twice appears once.
                hilKontrollor.LoadDataRow(new object[] {row["FK_Person"],row["Name"]} , true);
            }

             return hilKontrollor;
        }

        public DataTable GetDatenKza(string FK_WfInstanz)
        {
            IDataAccessObject _IDataAccessObject = this.getDataAccessObject("KontrolleWeiterLeitenDaten");
            return  _IDataAccessObject.GetDaten(new string[] { FK_WfInstanz });
        }

        #endregion

        public void Update()
        {
            try
            {
                // Daten aktualisieren
                IDataAccessObject _IDataAccessObject = this.getDataAccessObject("WF_KontrollauftragWeiterLeiten");
                // Any failure, including one while getting the access object, rolls back and is
                // rethrown unchanged by throw;.
                this.BeginnTran();

                _IDataAccessObject.Update(this.DsDaten.Tables[_KONTROLLEWEITERLEITEN]);

                this.CommitTran();
            }
            catch
            {
                this.RollBackTran();
                throw;
            }
        }
    }
}
