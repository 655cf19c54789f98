/*
 * Loads a person's responsibilities together with a lookup table of all responsibility kinds.
 * Before saving, it removes rows that name no employee, then writes the table back in a
 * transaction. In a web app the lookup query gets "1" as its parameter, otherwise an empty string.
 */
using System;
using ValnoVio.eCInterfaces;
using IDataAccessLayerBase;
using System.Data;
using System.Linq;

namespace Midetec.eCLib
{
	//VERNTWORTLICHKEITEN
    public class Verantwortlichkeiten : Midetec.eCLib.eCDataLib, IDataLib
	{
        private static DataSet _dsMeta = null;
        protected override DataSet _DsMeta { get { return _dsMeta; } set { _dsMeta = value; } }

        public static string OBJEKT_WEB = "VerantwortlichkeitenWeb";


        #region IDataLib Member

        public Verantwortlichkeiten() { }

		public override void GetMetaDaten()
		{
            DataSet dsMetaDaten = (DsMeta = new DataSet());
		}

        public void GetDaten(string[] param) 
        {
            addDsTable("Verantwortlichkeiten", param);

            IDataAccessObject daFraud = getDataAccessObject("Get_AlleVerantwortlichkeiten");
            daFraud.Sprache = Sprache;
            daFraud.User = this.User;
            var verantwortlichkeiten = daFraud.GetDaten(new string[] { IDataAccessLayerBase.ApplicationSettings.IsWebApp ? "1" : "" });
            // The rename keeps the lookup table under its own name in the data set, apart from
            // "Verantwortlichkeiten".
            verantwortlichkeiten.TableName = "hilVerantwortlichkeitenArt";
            addDsTable(verantwortlichkeiten);

            // Metadata is merged last, after both tables are in DsDaten.
            mergeMetadatenToDsDaten();
        }

        public void GetDaten(Guid pk_Person)
        {
            // Calls the array overload with the person key, null and "1", in that order.
            GetDaten(new string[] { pk_Person.ToString(), null, "1" });
        }

        public void Update()
        {
            try
            {
                //Update DaTab:Verantwortlichkeiten
                IDataAccessObject da = getDataAccessObject("Verantwortlichkeiten", true);

                // Select returns an array, so deleting rows in the loop does not disturb it.
                // Stored rows become deletes in the update; rows only added in memory are removed
                // at once.
                var zuLoeschendeRows = this.DsDaten.Tables["Verantwortlichkeiten"].Select("FK_PersonMitarbeiter is null");
                for (int i = 0; i < zuLoeschendeRows.Length; i++)
                    zuLoeschendeRows[i].Delete();

                base.BeginnTran();

                da.Update(DsDaten.Tables["Verantwortlichkeiten"]);

                base.CommitTran();
            }
            catch
            {
                // Rolls back, then rethrows the exception unchanged.
                base.RollBackTran();
                throw;
            }
        }


        #endregion
    }
}
