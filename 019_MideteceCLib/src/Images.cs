/*
 * Loads and saves the Images table. Metadata holds the ImagesGroup lookup twice: once through the
 * overload with the extra true argument and once renamed to hilGruppe. GetDaten replaces the rows
 * in DsDaten with those for the given parameters. Update writes Images in one transaction, and on
 * failure it rolls back and rethrows.
 */
using System;
using System.Data;
using System.Security;
using DocumentManagerBase;
using System.Windows.Forms;
using ValnoVio.eCInterfaces;
using IDataAccessLayerBase;
namespace Midetec.eCLib
{
	/// <summary>
	/// Zusammenfassung für Images.
	/// </summary>
	public class Images : eCDataLib,IDataLib 
	{
        private static DataSet _dsMeta;
        protected override System.Data.DataSet _DsMeta
        {
            get { return _dsMeta; }
            set { _dsMeta = value; }
        }


        #region "Constructor"

		public Images() : base()
		{
		}
        #endregion

        #region IDataLib Members

        public override void GetMetaDaten()
        {
            // Das DataSet MetaDaten neu aufbauen
            DsMeta = new DataSet();
            System.Data.DataSet _DsMeta = DsMeta;

            _DsMeta.Tables.Add(this.GetHilfsDaten("ImagesGroup", true, eCDataLib.StDeletedRow.Show));

            DataTable _DtGruppe = this.GetHilfsDaten("ImagesGroup", eCDataLib.StDeletedRow.Show);
            // Renamed before it is added, because a DataSet rejects two tables with the same name.
            _DtGruppe.TableName = "hilGruppe";
            _DsMeta.Tables.Add(_DtGruppe);
        }

        #endregion

        public void GetDaten(string[] param)
        {
            // Clearing first keeps rows from a previous load from staying next to the new ones.
            this.DsDaten.Clear();
            IDataAccessObject _IDataAccessObject = this.getDataAccessObject("Images");
            this.DsDaten.Merge(_IDataAccessObject.GetDaten(param));
        }


        public void Update()
        {
            IDataAccessObject _IDataAccessObject = this.getDataAccessObject("Images", true);
            try
            {
                this.BeginnTran();

                _IDataAccessObject.Update(this.DsDaten.Tables["Images"]);

                this.CommitTran();
            }
            catch (Exception ex)
            {
                this.RollBackTran();
                throw ex;
            }
        }
    }
}
