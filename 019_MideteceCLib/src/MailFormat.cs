/*
 * Loads the mail format table, adds an Arial 10 format row in memory when the table is empty, and
 * saves it through Update. DefaultFormat then exposes the first row.
 */
namespace Midetec.eCLib
{
    using ValnoVio.eCInterfaces;
    using System;
    using System.Data;

    public class MailFormat : eCDataLib, IDataLib
    {
        private static DataSet _dsMeta;

        protected override DataSet _DsMeta
        {
            get
            {
                return _dsMeta;
            }
            set
            {
                _dsMeta = value;
            }
        }

        public MailFormat() : base()
        {
        }

        public override void GetMetaDaten()
        {
            DsMeta = new DataSet();

            DataSet _dsMeta = DsMeta;

            try
            {
            }
            catch (Exception exp)
            {
                throw exp;
            }
        }

        public void GetDaten()
        {
            try
            {
                DataSet localDs = new DataSet();

                var dao = getDataAccessObject("MailFormat");
                localDs.Tables.Add(dao.GetDaten(new string[] { }));

                // Clear keeps the table definitions and Merge refills them, so the MailFormat
                // table is present for HasFormat right after.
                DsDaten.Clear();
                DsDaten.Merge(localDs);
                DsDaten.Merge(DsMetaDaten);

                // When no format is stored, one row with FontFamily Arial and FontSize 10 is
                // added. It has RowState Added and exists only in memory until Update is called.
                if (!HasFormat)
                    CreateFormat("Arial", 10);
            }
            catch (Exception exp)
            {
                throw exp;
            }
        }

        /// <summary>
        /// Does nothing; only the parameterless overload loads data.
        /// </summary>
        public void GetDaten(string[] param)
        {
        }

        public void Update()
        {
            try
            {
                var daoSave = getDataAccessObject("MailFormat");

                BeginnTran();
                daoSave.Update(DsDaten.Tables["MailFormat"]);
                CommitTran();
            }
            catch (Exception exp)
            {
                RollBackTran();
                throw exp;
            }
        }

        public bool HasFormat
        {
            get
            {
                return (DsDaten.Tables["MailFormat"].Rows.Count > 0);
            }
        }

        public DataRow DefaultFormat
        {
            get
            {
                // Throws when the table is empty. After GetDaten the table holds at least one row
                // because of the fallback above.
                return DsDaten.Tables["MailFormat"].Rows[0];
            }
        }

        public void CreateFormat(string font, int size)
        {
            // Each call adds another row with a new Guid key. Calling it when a format already
            // exists yields two rows, and DefaultFormat still returns the first.
            DataRow row = DsDaten.Tables["MailFormat"].NewRow();
            row["PK_MailFormat"] = Guid.NewGuid();
            row["FontFamily"] = font;
            row["FontSize"] = size;
            DsDaten.Tables["MailFormat"].Rows.Add(row);
        }
    }
}
