/*
 * Loads the duplication info row and the list of candidate pages for the page context key given to
 * the constructor, and then writes the user's choice back. Update marks every selected page that
 * does not yet exist as modified and sets its AddPageKey flag. It then hands the whole pages table
 * to a write-access data access object inside a transaction, rolling back and rethrowing on
 * failure.
 */
using System;
using System.Data;
using IDataAccessLayerBase;

namespace Midetec.eCLib
{
    using Midetec.Core;
    using Midetec.Core.Data;
    using ValnoVio.eCInterfaces;

    public class PageToContextDuplicatePage : eCDataLib, IDataLib
    {
        #region Public Properties

        public const string DataTableNameDuplicationInfo = "PageToContextDuplicationInfo";
        public const string DataTableNameDuplicationPages = "PageToContextDuplicationPages";

        public DataRow DrDuplicationInfo { get => GetDataRow(DataTableNameDuplicationInfo); }
        /// <summary>
        /// With no info row loaded, both keys return Guid.Empty instead of throwing.
        /// </summary>
        public Guid FkPage { get => DrDuplicationInfo?.Field<Guid>("FK_Page") ?? Guid.Empty; }
        public Guid FkPageParent { get => DrDuplicationInfo?.Field<Guid>("FK_PageParent") ?? Guid.Empty; }
        public DataTable DtDuplicationPages { get => GetDataTable(DataTableNameDuplicationPages);  }

        #endregion
        #region Constructors

        public PageToContextDuplicatePage(Guid pkPageZuContext)
        {
            this.pkPageZuContext = pkPageZuContext;
        }

        #endregion
        #region Private Fields

        private Guid pkPageZuContext;

        #endregion
        #region Public Methods

        public void GetDaten()
        {
            FillDaten(DataTableNameDuplicationInfo, pkPageZuContext);
            FillDaten(DataTableNameDuplicationPages, pkPageZuContext);
        }

        public void Update(bool addPageKey)
        {
            foreach (DataRow pageRow in DtDuplicationPages.Rows)
            {
                // Pages that already exist are skipped, whatever their Selected flag says.
                if (pageRow.FieldI("AlreadyExists", false))
                    continue;
                if (pageRow.FieldI("Selected", false))
                {
                    // SetModified is only valid on an unchanged row; it ensures the update sends a
                    // selected row even when none of its fields was edited.
                    if (pageRow.RowState == DataRowState.Unchanged)
                        pageRow.SetModified();

                    // Only selected new pages get the flag; rows that are not selected keep their
                    // stored value.
                    pageRow.SetFieldI("AddPageKey", addPageKey, false);
                }
            }
            IDataAccessObject dao = getDataAccessObject(DataTableNameDuplicationPages, true); //True=WriteAccess
            try
            {
                BeginnTran();
                dao.Update(DtDuplicationPages);
                CommitTran();
            }
            catch
            {
                RollBackTran();
                throw;
            }
        }

        /// <summary>
        /// Loads the duplication data of the page
        /// </summary>
        /// <param name="param"></param>
        public void GetDaten(string[] param)
        {
            // The parameters are ignored; the key comes from the constructor.
            GetDaten();
        }

        /// <summary>
        /// Write changes
        /// </summary>
        public void Update()
        {
            throw new NotSupportedException();
        }
        #endregion
    }
}
