/*
 * Loads FacilityZuPerson rows either through the TABLE_NAME access object or through the ZuKZA
 * one, and saves each variant through its own access object inside a transaction. Every load
 * clears DsDaten first, so only one variant is held at a time, and then merges the DsMetaDaten
 * tables; GetMetaDaten fills those with a single ProduktionsstättenStatus lookup. Update and
 * UpdateZuKZA read the tables named TABLE_NAME and TABLE_NAME_KZA, so each one matches only a load
 * that produced a table of that name.
 */
using System;
using System.Data;

using ValnoVio.eCInterfaces;

using IDataAccessLayerBase;

using System.Windows.Forms;


namespace Midetec.eCLib
{
    public class FacilityZuPerson : eCDataLib, IDataLib
    {
        public const string TABLE_NAME = "FacilityZuPerson";
        public const string FacilityWidget = "FacilityWidget";
        /// <summary>
        /// Evaluates to "FacilityZuPersonZuKZA". It names both the access object and the table that
        /// UpdateZuKZA saves.
        /// </summary>
        public static string TABLE_NAME_KZA = TABLE_NAME + "ZuKZA";

        #region IDataLib Members

        private static DataSet _dsMeta;

        protected override DataSet _DsMeta
        {
            get { return _dsMeta; }
            set { _dsMeta = value; }
        }

        public FacilityZuPerson()
        {
        }
        public override void GetMetaDaten()
        {
            DsMeta = new DataSet();
            DataSet dsMeta = DsMeta;

            dsMeta.Tables.Add(GetHilfsDaten("ProduktionsstättenStatus", StDeletedRow.Show));
        }
        public void GetDaten(Guid pkPerson)
        {
            // Wraps the key as the single string parameter; the Guid becomes its 36-character
            // hyphenated text.
            GetDaten(new string[] { pkPerson.ToString() });
        }
       
        public void GetDaten(string[] param)
        {
            IDataAccessObject KundeData = getDataAccessObject(TABLE_NAME);

            DsDaten.Clear();
            DataTable dtTmp = KundeData.GetDaten(param);
            DsDaten.Merge(dtTmp);
            DsDaten.Merge(DsMetaDaten);

        }
        public void GetDatenZuKZA(string[] param)
        {
            IDataAccessObject FacilityZuPersonData = getDataAccessObject(TABLE_NAME_KZA);

            DsDaten.Clear();
            DataTable dtTmp = FacilityZuPersonData.GetDaten(param);
            DsDaten.Merge(dtTmp);
            DsDaten.Merge(DsMetaDaten);

        }
        public void GetDatenZuKZA(Guid pk_KonZertSammelauftrag)
        {
            IDataAccessObject FacilityZuPersonData = getDataAccessObject(TABLE_NAME_KZA);

            DsDaten.Clear();
            // Same as the string[] overload, with the key turned into a one-element parameter
            // array.
            string[] param = new string[] { pk_KonZertSammelauftrag.ToString() };
            DataTable dtTmp = FacilityZuPersonData.GetDaten(param);
            DsDaten.Merge(dtTmp);
            DsDaten.Merge(DsMetaDaten);

        }

        /// <summary>
        /// Uses the same access object and the same load path as GetDaten(string[]).
        /// </summary>
        public void GetDatenSuche(string[] param)
        {
            IDataAccessObject FacilityData = getDataAccessObject(TABLE_NAME);

            DsDaten.Clear();
            DataTable dtTmp = FacilityData.GetDaten(param);
            DsDaten.Merge(dtTmp);
            DsDaten.Merge(DsMetaDaten);
        }
         
        public void Update()
        {

            IDataAccessObject FacilityZuPersonData = getDataAccessObject(TABLE_NAME ,true);

            try
            {
                BeginnTran();

                FacilityZuPersonData.Update(DsDaten.Tables[TABLE_NAME]);

                CommitTran();
            }
            catch (Exception e)
            {
                // Rolls back before rethrowing, so a failed save does not leave the transaction
                // open.
                RollBackTran();
                throw e;
            }
        }

        public void UpdateZuKZA()
        {

            IDataAccessObject FacilityZuPersonData = getDataAccessObject(TABLE_NAME_KZA, true);

            try
            {
                BeginnTran();

                FacilityZuPersonData.Update(DsDaten.Tables[TABLE_NAME_KZA]);

                CommitTran();
            }
            catch (Exception e)
            {
                RollBackTran();
                throw e;
            }
        }
        #endregion
    }
}
