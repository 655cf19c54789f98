/*
 * Loads and saves the control-time rows of one customer, through either a standard or a web
 * data-access object. Column defaults make each new row belong to that customer. Metadata is
 * generated month and day lookup tables held in a static set shared by all instances. GetMetaDaten
 * also fixes a short date-format code, which DateFormat otherwise computes on first use from the
 * current thread culture. The web variant renames its table to the standard name, and UpdateWeb
 * reads it under that name.
 */
using System;
using System.Data;
using System.Threading;
using ValnoVio.eCInterfaces;

namespace Midetec.eCLib
{
    /// <summary>
    /// Summary description for KontrollzeitZuKunde.
    /// </summary>
    public class KontrollzeitZuKunde:eCDataLib, IDataLib
    {
        private static DataSet _dsMeta;
        protected override DataSet _DsMeta
        {
            get { return _dsMeta; }
            set { _dsMeta = value; }
        }
        #region Date Format Code
        private string dateFormat;
        public string DateFormat
        {
            get
            {
                if (dateFormat == null)
                {
                    // Lowercases the culture's short date pattern, shortens the year, month and
                    // day tokens, then keeps the first three characters. "dd.MM.yyyy" becomes
                    // "d.m.yy" and then "d.m"; "M/d/yyyy" gives "m/d". A pattern left shorter than
                    // three characters makes Substring throw.
                    string df = Thread.CurrentThread.CurrentCulture.DateTimeFormat.
                            ShortDatePattern.ToLower().
                            Replace("yyyy", "yy").Replace("mm", "m").Replace("dd", "d");
                    df = df.Substring(0, 3);
                    this.dateFormat = df;
                }
                return (dateFormat);
            }
            private set { dateFormat = value;}
        }
        #endregion

        #region eCLib methods
        public override void GetMetaDaten()
        {
            DataTable dt;//Create a month table with year as Key
            DataTable dtDays; 
            bool isShortFeb = true;
            bool isLongMonth = true;
            string df;

            DsMeta = new DataSet();
            dt = new DataTable("hilMonth");
            dt.Columns.AddRange(new DataColumn[2] {
				new DataColumn("PK_Month", typeof (Int32)),
				new DataColumn("Month", typeof (string))
					});
            // Months 1 to 12, with the key and the display text both holding the number.
            for (int i = 0; i < 12; i++)
            {
                dt.Rows.Add(new object[2] { i + 1, (i + 1).ToString() });
            }
            DsMeta.Tables.Add(dt);

            dtDays = new DataTable("hilDays");
            dtDays.Columns.AddRange(new DataColumn[4] {
				new DataColumn("PK_Day", typeof (Int32)),
				new DataColumn("Day", typeof (string)),
				new DataColumn("feb", typeof (bool)),
				new DataColumn("shortM", typeof (bool))
					});
            for (int i = 0; i < 31; i++)
            {
                // The flags are never reset, so once false they stay false. feb is true for days 1
                // to 29, shortM is true for days 1 to 30, and day 31 has both false.
                if (i > 28) isShortFeb = false; //February is too short for 30 days
                if (i > 29) isLongMonth = false; //This month is too short for 31 days
                dtDays.Rows.Add(new object[4] { i + 1, (i + 1).ToString(), isShortFeb, isLongMonth });
            }
            DsMeta.Tables.Add(dtDays);

            #region DateFormat   
            // Same computation as the DateFormat getter; setting the field here means the getter
            // returns this value without computing it again.
            df = Thread.CurrentThread.CurrentCulture.DateTimeFormat.
                            ShortDatePattern.ToLower().
                            Replace("yyyy", "yy").Replace("mm", "m").Replace("dd", "d");
            df = df.Substring(0, 3);
            this.dateFormat = df;
            #endregion
        }
        #endregion


        /// <summary>
        /// Load the list of KontrollTimes
        /// </summary>
        /// <param name="PK_Kunde">the Key of the customer</param>
        public void GetDaten(string[] param)
        {
            // Only the overload taking the customer key is supported, and this one always throws.
            throw new NotSupportedException("Please use Method GetDaten(Guid PK_Kunde)");
        }

        public void GetDaten(Guid PK_Kunde)
        {
            RegisterAutoSetPK(addDsTable("KontrollZeitZuKunde", PK_Kunde.ToString()));

            DataTable dt = this.DsDaten.Tables["KontrollZeitZuKunde"];
            // New rows get this customer, no end date, both times at midnight of 1 January 1900,
            // and the six columns Mo to Sa set to 1.
            dt.Columns["FK_Kunde"].DefaultValue = PK_Kunde;
            dt.Columns["DatumBis"].DefaultValue = DBNull.Value;
            dt.Columns["UhrzeitVon"].DefaultValue = new DateTime(1900, 1, 1, 0, 0, 0);
            dt.Columns["UhrzeitBis"].DefaultValue = new DateTime(1900, 1, 1, 0, 0, 0);
            dt.Columns["Mo"].DefaultValue = 1;
            dt.Columns["Di"].DefaultValue = 1;
            dt.Columns["Mi"].DefaultValue = 1;
            dt.Columns["Do"].DefaultValue = 1;
            dt.Columns["Fr"].DefaultValue = 1;
            dt.Columns["Sa"].DefaultValue = 1;
            return;
        }
        public void GetDatenWeb(Guid PK_Kunde)
        {
            RegisterAutoSetPK(addDsTable("KontrollZeitZuKundeWeb", PK_Kunde.ToString()));

            DataTable dt = this.DsDaten.Tables["KontrollZeitZuKundeWeb"];
            // Renamed to the standard name, so code reading KontrollZeitZuKunde, UpdateWeb
            // included, finds the web data under it.
            dt.TableName = "KontrollZeitZuKunde";
            dt.Columns["FK_Kunde"].DefaultValue = PK_Kunde;
            dt.Columns["DatumBis"].DefaultValue = DBNull.Value;
            dt.Columns["UhrzeitVon"].DefaultValue = new DateTime(1900, 1, 1, 0, 0, 0);
            dt.Columns["UhrzeitBis"].DefaultValue = new DateTime(1900, 1, 1, 0, 0, 0);
            dt.Columns["Mo"].DefaultValue = 1;
            dt.Columns["Di"].DefaultValue = 1;
            dt.Columns["Mi"].DefaultValue = 1;
            dt.Columns["Do"].DefaultValue = 1;
            dt.Columns["Fr"].DefaultValue = 1;
            dt.Columns["Sa"].DefaultValue = 1;
            return;
        }

        
        /// <summary>
        /// update of the data set
        /// </summary>
        public void Update()
        {
            // A failure rolls back the transaction, and the exception is thrown again with its
            // original stack.
            try
            {
                IDataAccessLayerBase.IDataAccessObject dao = this.getDataAccessObject("KontrollZeitZuKunde", true);
                BeginnTran();
                dao.Update(this.DsDaten.Tables["KontrollZeitZuKunde"]);
                CommitTran();
            }
            catch
            {
                RollBackTran();
                throw;
            }
        }

        public void UpdateWeb()
        {
            try
            {
                IDataAccessLayerBase.IDataAccessObject dao = this.getDataAccessObject("KontrollZeitZuKundeWeb", true);
                BeginnTran();
                // Saved through the web data-access object, but from the table under the name
                // GetDatenWeb gave it.
                dao.Update(this.DsDaten.Tables["KontrollZeitZuKunde"]);
                CommitTran();
            }
            catch
            {
                RollBackTran();
                throw;
            }
        }
    }
}
