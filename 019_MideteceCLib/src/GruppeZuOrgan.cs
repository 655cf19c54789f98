/*
 * Reads GruppeZuOrgan rows into the shared data set. The lookup set stays empty and Update writes
 * nothing.
 */
using System;
using System.Data;

namespace Midetec.eCLib
{
    public class GruppeZuOrgan : eCDataLib, ValnoVio.eCInterfaces.IDataLib
    {
        private static DataSet _dsMeta;

        protected override DataSet _DsMeta
        {
            get => _dsMeta;
            set => _dsMeta = value;
        }

        public override void GetMetaDaten()
        {
            this.DsMeta = new DataSet();

            DataSet dsHlfDaten = this.DsMeta;
        }

        public GruppeZuOrgan()
        {
        }

        /// <summary>
        /// DataSet.Clear removes the rows of every table but keeps the tables, so the merge refills
        /// them with the new result. The lookup data, cleared too, is then merged back in.
        /// </summary>
        public void GetDaten(string[] param)
        {
            DataSet dtsAllDaten = new DataSet();

            try
            {
                IDataAccessLayerBase.IDataAccessObject dao = this.getDataAccessObject("GruppeZuOrgan");
                DataTable tabInhalt = dao.GetDaten(param);
                tabInhalt.TableName = "GruppeZuOrgan";
                dtsAllDaten.Tables.Add(tabInhalt);

                this.DsDaten.Clear();
                this.DsDaten.Merge(dtsAllDaten);
                this.DsDaten.Merge(this.DsMetaDaten);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        
        public void Update()
        {
        }
    }
}
