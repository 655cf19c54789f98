/*
 * Reads and saves an incoming phone note together with its links to other objects, and deletes
 * document files during a rollback. GetDaten fills DsDaten with the note table, the
 * TelefonnotizZuKey links and DsMetaDaten. Update writes the first table and the link table in one
 * transaction. The document helper is created on demand and is shared by RemoveDocument,
 * RollebackDocuments and the private file Update.
 */
using System;
using System.Data;
using System.Windows.Forms;

using DataAccessLayerBase;
using DocumentManagerBase;
using IDataAccessLayerBase;
using ValnoVio.eCInterfaces;

using DocUtil;
using Midetec.eCDal;
using ValnoVio.DocumentManager;

namespace Midetec.eCLib
{
	/// <summary>
	/// Zusammenfassende Beschreibung für Telefonnotizeintrag.
	/// </summary>
	public class TelefonnotizEingang : Posteintrag
	{

		#region private
		private static DataSet _dsMeta;
		protected override DataSet _DsMeta
		{
			get { return _dsMeta; }
			set { _dsMeta = value; }
		}
        /// <summary>
        /// Set in RollebackDocuments, or on first use in RemoveDocument.
        /// </summary>
        private DocumentUtil document;

		#endregion private

		public TelefonnotizEingang()
		{
		}

		public override void GetMetaDaten()
		{
		}
		public override void GetDaten(string[] param)
		{
			DataSet dsAllgemein = new DataSet();
			
			try
			{
				//selektieren Telefonnotiz
                IDataAccessObject doTelefonnotiz = getDataAccessObject("TelefonnotizEingang");
                IDataAccessObject doKey = getDataAccessObject("TelefonnotizZuKey");

                doTelefonnotiz.Sprache = this.Sprache;
                doTelefonnotiz.User = base.User;

				//getDaten 
                dsAllgemein.Tables.Add(doTelefonnotiz.GetDaten(param));
                // Only the first row is checked; an empty MemoHtml (DBNull also gives an empty
                // string) takes the Memo text, and AcceptChanges marks the copied value as
                // unchanged so that Update does not write it back on its own.
                if (dsAllgemein.Tables["Telefonnotizeintrag"].Rows.Count > 0 && string.IsNullOrEmpty(dsAllgemein.Tables["Telefonnotizeintrag"].Rows[0]["MemoHtml"].ToString()))
                {
                    dsAllgemein.Tables["Telefonnotizeintrag"].Rows[0]["MemoHtml"] = dsAllgemein.Tables["Telefonnotizeintrag"].Rows[0]["Memo"];
                    dsAllgemein.Tables["Telefonnotizeintrag"].Rows[0].AcceptChanges();
                }
                // The links are fetched with only the first parameter, so param needs at least one
                // element.
                dsAllgemein.Tables.Add(doKey.GetDaten(new string[] { param[0] }));

				//Übernahme in den Allgemeinen DataSet
				DsDaten.Clear();
				DsDaten.Merge(dsAllgemein);
				DsDaten.Merge(DsMetaDaten);

			}
			catch (Exception e)
			{
				throw e;
			}
		}

		/// <summary>
		/// Updatet die Daten in die Tabelle Telefonnotiz
		/// </summary>
		public override void Update()
		{
            // The access objects are obtained before the try, so a failure here does not reach
            // RollBackTran; only the note's object gets the language and user.
            IDataAccessObject doPosteintrag = getDataAccessObject("TelefonnotizEingang", true);
            IDataAccessObject doTelKey = getDataAccessObject("TelefonnotizZuKey", true);
			doPosteintrag.Sprache = this.Sprache;
			doPosteintrag.User = base.User;
			
			try
			{
				
				BeginnTran();

				doPosteintrag.Update(DsDaten.Tables[0]);
				doTelKey.Update(DsDaten.Tables["TelefonnotizZuKey"]);
				CommitTran();
			}
			catch (Exception e)
			{
				RollBackTran();
				throw e;
			}
		}

		public override void AddDocument(string DocumentPfad)
		{

		}

        public override void RemoveDocument(string GUIDfilename)
        {
            if (document == null)
                document = new DocumentUtil(Midetec.eCLib.User.DatabaseMode);
            document.DeleteFile(GUIDfilename);
        }

        public override void RemoveDocument(Guid PK)
        {
        }

		public override void UpdateDocument(string PK)
		{
		}


		public override void RollebackDocuments()
		{
			document = new DocumentUtil(Midetec.eCLib.User.DatabaseMode);
			// Walks the second table of DsDaten and skips deleted rows, whose values can no longer
			// be read; for each row with Serverfile 0 the file named PK_Document, a dot and
			// ContentType is removed, e.g. "<guid>.pdf" for ContentType "pdf".
			foreach (DataRow Row in DsDaten.Tables[1].Rows)
			{
				if (Row.RowState != DataRowState.Deleted)
				{
					if (Convert.ToInt32(Row["Serverfile"]) == 0)
					{
                        string GUIDfilename = Convert.ToString(Row["PK_Document"]) + "." + (string)Row["ContentType"];
						RemoveDocument(GUIDfilename);
					}
				}
			}
		}

        private void Update(string pathfilename, string GUIDfilename) //FileIO Operation
        {
            try
            {
                if (document.checklocalfilepathExists(pathfilename))
                {
                    document.WriteFileUmbenennenVonPfad(pathfilename, GUIDfilename);
                }
                else
                {
                    throw new Exception();
                }
            }
            catch (Exception e)
            {
                throw e;
            }

        }
    }
}
