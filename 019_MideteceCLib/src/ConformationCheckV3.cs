/*
 * Provides two read-only loaders for license confirmation data that differ only in the data access
 * object they query. Each GetDaten fetches one table into a fresh data set, clears DsDaten, and
 * merges that table and then DsMetaDaten into it, so every call drops the previous result. The
 * meta data set is left empty and kept in a static field per class. Update throws
 * NotImplementedException, so neither class saves.
 */
using System;
using System.Data;

using ValnoVio.eCInterfaces;
using BusinessLayerBase;

using IDAL = global::IDataAccessLayerBase;

namespace Midetec.eCLib
{
    public class ConformationLizenzForWebprojectForModul : eCDataLib, IDataLib
    {
        /// <summary>
        /// Static, so every instance of this class shares one meta data set.
        /// </summary>
        static DataSet _dsMeta;
        protected override DataSet _DsMeta
        {
            get { return _dsMeta; }
            set { _dsMeta = value; }
        }

        public ConformationLizenzForWebprojectForModul()
        {
        }

        /// <summary>
        /// Only creates an empty meta data set; the try block loads nothing.
        /// </summary>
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
                dao = getDataAccessObject("ConformationLizenzForWebprojectForModul");
                DS.Tables.Add(dao.GetDaten(param));

                // Clearing before merging replaces the previous result instead of adding to it.
                DsDaten.Clear();
                DsDaten.Merge(DS);
                DsDaten.Merge(DsMetaDaten);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        
        public void Update()
        {
            throw new NotImplementedException();
        }
    }

    /// <summary>
    /// Same flow as the class above, querying the
    /// ConformationLizenzForWebprojectForModulMitMitarbeitern data access object.
    /// </summary>
    public class ConformationLizenzForWebprojectForModulMitMitarbeitern : eCDataLib, IDataLib
    {
        /// <summary>
        /// Static and separate from the other class's field, so each class keeps its own shared
        /// meta data set.
        /// </summary>
        static DataSet _dsMeta;
        protected override DataSet _DsMeta
        {
            get { return _dsMeta; }
            set { _dsMeta = value; }
        }

        public ConformationLizenzForWebprojectForModulMitMitarbeitern()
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

                dao = getDataAccessObject("ConformationLizenzForWebprojectForModulMitMitarbeitern");
                DS.Tables.Add(dao.GetDaten(param));

                // Clearing before merging replaces the previous result instead of adding to it.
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
        /// Always throws, so this type cannot be used to save changes.
        /// </summary>
        public void Update()
        {
            throw new NotImplementedException();
        }
    }
}
