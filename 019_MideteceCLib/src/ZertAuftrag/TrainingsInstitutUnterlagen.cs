/*
 * Loads a training institute's documents into a table named after the object type given to the
 * constructor. The constructor checks the language set and fixes TableName. GetDaten runs the
 * document query under that name with the institute key and the type's numeric value, and
 * DtTrainingsInstitutUnterlagen reads the table back by the same name.
 */
using System;
using System.Data;
using ValnoVio.eCInterfaces;
using BusinessLayerBase;
using IDataAccessLayerBase;
using IBusinessLayerBase.Authentication;
using DocUtil;

namespace Midetec.eCLib.ZertAuftrag
{
    public class TrainingsInstitutUnterlagen : eCDataLib, IDataLib
    {
        public const string _TrainingsInstitutUnterlagen = "TrainingsInstitutUnterlagen";

        private static DataSet _dsMeta;

        public TrainingsInstitutUnterlagen(ZertObjektTypen typ)
        {
            CheckLanguage(typ.ToString(), _TrainingsInstitutUnterlagen); 
            // The enum name becomes the table name, so DtTrainingsInstitutUnterlagen finds the
            // table that GetDaten loads.
            TableName = typ.ToString();
            System.Diagnostics.Debug.Assert(!string.IsNullOrEmpty(TableName));
        }


        protected override DataSet _DsMeta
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
            DataSet dsMeta = DsMeta = new DataSet();

        }

        public string TableName { get; private set; }

        public DataTable DtTrainingsInstitutUnterlagen
        {
            get
            {
                return DsDaten.Tables[TableName];
            }
        }

        #region IDataLib Members

        void IDataLib.GetDaten(string[] param)
        {

        }

        #endregion

        public void GetDaten(Guid fk_PersonTrainingsInstitug, ZertObjektTypen typ)
        {
            // The table name comes from the constructor's type, while the query filter uses the
            // typ argument as an integer. The two types can differ, for example when the enum
            // value 2 is passed here.
            DataTable dt =
                addDsTable(
                    _TrainingsInstitutUnterlagen,
                    TableName,
                    true,
                    false,
                    fk_PersonTrainingsInstitug.ToString(),
                    ((int)typ).ToString());
            mergeMetadatenToDsDaten();
        }

        public void Update()
        {
        }
    }
}
