using System.Data;
using BusinessLayerBase;
using ValnoVio.eCInterfaces;

namespace Midetec.eCLib.eCLibBuilder
{
    /// <summary>
    /// Generated data library. Its data methods delegate to the static DynamicLibFactory methods,
    /// which run the code emitted for this instance's statement and held in DynamicLibFactory_.
    /// </summary>
    public class ExtendedGeneric: eCDataLib, IDataLib
    {
        BusinessObjectCompiler.DynamicLibFactory dynamicLibFactory_ = new BusinessObjectCompiler.DynamicLibFactory();
        public BusinessObjectCompiler.DynamicLibFactory DynamicLibFactory_
        {
            get { return dynamicLibFactory_; }
            set { dynamicLibFactory_ = value; }
        }

        /// <summary>
        /// Constant to call the implemented method of the dynamic created lib (GetMetaDaten)
        /// </summary>
        const string  genericGetMetaDaten = "GenericGetMetaDaten";
       

        /// <summary>
        /// Constant to call the implemented method of the dynamic created lib (GetDaten)
        /// </summary>
        const string  genericGetDaten = "GenericGetDaten";


        /// <summary>
        /// Constant to call the implemented method of the dynamic created lib (Update)
        /// </summary>
        const string genericUpdate = "GenericUpdate";

        /// <summary>
        /// Per instance, so the metadata data set, with its lookup and language tables, belongs
        /// to this ExtendedGeneric instance. A later GetMetaDaten on this instance replaces it.
        /// </summary>
        DataSet _dsMeta = null;
        #region GenericGetMetaDaten
        /// <summary>
        /// These name properties return the method names used to call the generated
        /// implementations, so they must match the names emitted by DynamicLibFactory.
        /// </summary>
        public string GenericGetMetaDaten
        {
            get
            {
                return genericGetMetaDaten;
            }
        }
        #endregion

        #region GenericGetDaten
        public string GenericGetDaten
        {
            get
            {
                return genericGetDaten;
            }
        }

        #endregion

        #region GenericUpdate
        public string GenericUpdate
        {
            get
            {
                return genericUpdate;
            }
        }
        #endregion

        protected override DataSet _DsMeta
        {
            get { return _dsMeta; }
            set { _dsMeta = value; }
        }

        #region ctor
        /// <summary>
        /// Constructor
        /// </summary>
        public ExtendedGeneric()
        {
        }
        #endregion


        #region IDataLib Members

        #region Implemented Interface Methodes
        public override void GetMetaDaten()
        {
            // delegate to the static DynamicLibFactory
            BusinessObjectCompiler.DynamicLibFactory.GetMetaDaten(this);
        }

        public void GetDaten(string[] param)
        {
            // delegate to the static DynamicLibFactory
            BusinessObjectCompiler.DynamicLibFactory.GetDaten(this,param);
        }

        public void Update()
        {
            // delegate to the static DynamicLibFactory
            BusinessObjectCompiler.DynamicLibFactory.Update(this);
        }

        
         #endregion

        #endregion

    }
}
