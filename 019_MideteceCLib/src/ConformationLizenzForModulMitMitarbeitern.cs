/*
 * Loads license confirmation data through the ConformationLizenzForModulMitMitarbeitern data
 * access object. GetDaten clears DsDaten, then merges the fetched table followed by DsMetaDaten.
 * The static meta data set stays empty, and Update always throws NotImplementedException.
 */
using System;
using System.Data;

using ValnoVio.eCInterfaces;
using BusinessLayerBase;

using IDAL = global::IDataAccessLayerBase;

namespace Midetec.eCLib
{
    public class ConformationLizenzForModulMitMitarbeitern : eCDataLib, IDataLib
    {
        /// <summary>
        /// Static, so all instances share one meta data set.
        /// </summary>
        static DataSet _dsMeta;
        protected override DataSet _DsMeta
        {
            get { return _dsMeta; }
            set { _dsMeta = value; }
        }

        public ConformationLizenzForModulMitMitarbeitern()
        {
        }

        public override void GetMetaDaten()
        {
            DsMeta = new DataSet();
            DataSet ds = DsMeta;

            try
            {

            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public void GetDaten(string[] param)
        {
            try
            {
                DataSet DS = new DataSet();
                IDAL.IDataAccessObject dao;
                dao = getDataAccessObject("ConformationLizenzForModulMitMitarbeitern");
                DS.Tables.Add(dao.GetDaten(param));

                // Clearing first means each call replaces the previous rows rather than appending
                // to them.
                DsDaten.Clear();
                DsDaten.Merge(DS);
                DsDaten.Merge(DsMetaDaten);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        
        /// <summary>
        /// Always throws, so this loader is read-only.
        /// </summary>
        public void Update()
        {
            throw new NotImplementedException();
        }
    }
}
