/*
 * Gives workflow validation handlers the data-library shape but no behaviour: the metadata is an
 * empty set, and both GetDaten methods and Update have empty bodies.
 */
using System;
using System.Data;
using ValnoVio.eCInterfaces;
using IDataAccessLayerBase;
using BusinessLayerBase;

namespace Midetec.eCLib
{
    public class WorkflowValidationHandler : eCDataLib, IDataLib
    {
        #region Variablen
        public const string _WorkflowValidationHandler = "WorkflowValidationHandler";

        /// <summary>
        /// Static, so all instances share one metadata set.
        /// </summary>
        private static DataSet _dsMeta;
        #endregion
        public WorkflowValidationHandler()
        {
        }

        protected override DataSet _DsMeta
        {
            get { return _dsMeta; }
            set { _dsMeta = value; }
        }

        /// <summary>
        /// Meta Daten erzeugen
        /// </summary>
        public override void GetMetaDaten()
        {
            DataSet dsMeta = DsMeta = new DataSet();
        }

        #region IDataLib Member

        void IDataLib.GetDaten(string[] param)
        {
        }

        #endregion

        public void GetDaten(Guid fk_WorkflowValidationHandler)
        {
        }

        public void Update()
        {
        }


    }
}
