/*
 * Loads Probenerfassung records together with their Proben rows into one DataSet, linked parent to
 * child, and adds four helper lookup tables. GetDaten fills both tables from their data access
 * objects, and Update writes both back in one transaction, parent table first.
 */
using System;
using System.Data;

using ValnoVio.eCInterfaces;

namespace Midetec.eCLib
{
	/// <summary>
	/// Wichtige Befehle und Anweisungen für die DA-Schicht
	/// </summary>
	public class Probenerfassung : eCDataLib, IDataLib
	{

        /// <summary>
        /// Dataset mit den Hilfs-Metadaten für die BL-Ebene
        /// </summary>
        private static DataSet _dsMeta = null;

        /// <summary>
        /// Übergibt das Dataset mit den Hilfs-Metadaten für die BL-Ebene
        /// </summary>
        protected override DataSet _DsMeta
        {
            get { return _dsMeta; }
            set { _dsMeta = value; }
        }

		/// <summary>
		/// Standard-Konstruktor
		/// </summary>
		public Probenerfassung()
		{
		}

        /// <summary>
        /// Abruf der Metadaten
        /// </summary>
        public override void GetMetaDaten()
        {
            // Replaces the shared metadata set; all four helper tables are requested with deleted
            // rows shown.
            this.DsMeta = new DataSet();
            DataSet dsMeta = this.DsMeta;
            try
            {
                dsMeta.Tables.Add(this.GetHilfsDaten("ProbenArt", eCDataLib.StDeletedRow.Show));
                dsMeta.Tables.Add(this.GetHilfsDaten("LagerungGegenprobe", eCDataLib.StDeletedRow.Show));
                dsMeta.Tables.Add(this.GetHilfsDaten("Risikoeinstufung", eCDataLib.StDeletedRow.Show));
                dsMeta.Tables.Add(this.GetHilfsDaten("SubjektiveBeurteilung", eCDataLib.StDeletedRow.Show));
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

		/// <summary>
		/// Abruf der Datensätze
		/// </summary>
		/// <param name="param">Where-Bedigungen und Parameter für den Abruf</param>
		public void GetDaten(string[] param)
		{
			DataSet dsTmp = new DataSet();
			
			try
			{
				//daten jetzt mit der datenbank syncen

                IDataAccessLayerBase.IDataAccessObject LDataAccessObject = this.getDataAccessObject("Probenerfassung");
                // Language and user are copied onto both data access objects before they query,
                // and both queries then receive the same param array.
                LDataAccessObject.Sprache = this.Sprache;
                LDataAccessObject.User = this.User;
                IDataAccessLayerBase.IDataAccessObject LDataAccessObjectProben = this.getDataAccessObject("Proben");
                LDataAccessObjectProben.Sprache = this.Sprache;
                LDataAccessObjectProben.User = this.User;

                dsTmp.Tables.Add(LDataAccessObject.GetDaten(param));
                dsTmp.Tables.Add(LDataAccessObjectProben.GetDaten(param));
                // The relation is built on the temporary set so Merge carries it into DsDaten;
                // Relations.Add also creates a foreign-key constraint, so a Proben row whose
                // FK_Probenerfassung has no parent row makes this call throw.
                dsTmp.Relations.Add("FK_Proben_Probenerfassung", dsTmp.Tables["Probenerfassung"].Columns["PK_Probenerfassung"], dsTmp.Tables["Proben"].Columns["FK_Probenerfassung"]);

				// Clearing first replaces earlier rows instead of adding to them; the metadata
				// tables are merged in afterwards.
				this.DsDaten.Clear();
				this.DsDaten.Merge(dsTmp);
				this.DsDaten.Merge(this.DsMetaDaten);
			}
			catch (Exception ex)
			{
				throw ex;
			}
		}


        /// <summary>
        /// Update
        /// </summary>
        public void Update()
        {
            try
            {
                IDataAccessLayerBase.IDataAccessObject LDataAccessObject = this.getDataAccessObject("Probenerfassung", true);
                IDataAccessLayerBase.IDataAccessObject LDataAccessObjectProben = this.getDataAccessObject("Proben", true);

                //now save everything again..
                this.BeginnTran();

                // Tables 0 and 1 are Probenerfassung and Proben, in the order GetDaten added them;
                // the parent is written first so new child rows find their parent rows.
                LDataAccessObject.Update(this.DsDaten.Tables[0]);
                LDataAccessObjectProben.Update(this.DsDaten.Tables[1]);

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
