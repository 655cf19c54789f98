/*
 * Registers NotizGruppe as a data class with an empty metadata set that is shared statically by
 * all instances. Its GetDaten and Update bodies are empty, so calling them loads or saves nothing.
 */
using System;
using System.Data;

namespace Midetec.eCLib
{
    public class NotizGruppe : eCDataLib, ValnoVio.eCInterfaces.IDataLib
    {

        /// <summary>
        /// Shared across instances through the _DsMeta override.
        /// </summary>
        static DataSet _dsMeta;
        protected override DataSet _DsMeta { get => _dsMeta; set => _dsMeta = value; }

        public NotizGruppe()
        { }

        public override void GetMetaDaten()
        {
            DsMeta = new System.Data.DataSet();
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
        }

        public void Update()
        {
        }
    }
}
