/*
 * Lists the open audit actions of one person. The data is filled from KZAOffeneMassnahmen and
 * merged with an empty metadata set. The interface read method and Update throw
 * NotSupportedException.
 */
using System;
using System.Data;
using IDataAccessLayerBase;
using ValnoVio.eCInterfaces;
using System.Windows.Forms;

namespace Midetec.eCLib
{
    public class OffeneMassnahmenAudits : eCDataLib, IDataLib
    {


        #region Parameters

        public const string _OffeneMassnahmenAudits = "OffeneMassnahmenAudits";

        #endregion

        #region Properties

        private static DataSet _dsMeta;

        protected override System.Data.DataSet _DsMeta
        {
            get { return OffeneMassnahmenAudits._dsMeta; }
            set { OffeneMassnahmenAudits._dsMeta = value; }
        }
        
        #endregion

        #region MetaDaten:
        public override void GetMetaDaten()
        {
            this.DsMeta = new DataSet();
            // No metadata is loaded, and constraint checking is off for the empty set that
            // mergeMetadatenToDsDaten later merges in.
            DsMeta.EnforceConstraints = false;
            DataSet ds = this.DsMeta;

        }


        #endregion

        #region IDataLib Member

        // <summary>
        /// GetDaten für dieses Lib
        /// </summary>
        public void GetDaten(Guid fkPerson)
        {
            // The person id is the only criterion, and there is no clearing step, so FillDaten
            // decides what happens to earlier rows.
            FillDaten("KZAOffeneMassnahmen", fkPerson);
            mergeMetadatenToDsDaten();
        }




        public void GetDaten(string[] param)
        {
            // Only the Guid overload is supported for reading, and saving is unsupported too.
            throw new NotSupportedException();
        }

        public void Update()
        {
            throw new NotSupportedException();
        }
        #endregion




    }
}
