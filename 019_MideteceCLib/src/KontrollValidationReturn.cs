/*
 * Collects validation results in two parallel forms: a list of KontrollWorkflowError objects and a
 * DataTable (_source) with one row per result. addResult must run first, because it creates
 * _source by cloning the first result table's schema and adding the PK, Img, Form and Message
 * columns; AddUsersAreEditingOrderResult then adds rows to that same table. ErrorCount and
 * OtherCount tally results as binding or not. KontrollWorkflowErrorSource pairs an error with its
 * section key, form, key and PK_KZA value.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Midetec.Core;
using ValnoVio.eCInterfaces.Checkliste;

namespace Midetec.eCLib
{
	public class KontrollValidationReturn : List<KontrollWorkflowError>
	{
		public const string PK_Col = "PK";

		private DataTable _source = null;
        private readonly Guid _edingUserGuid = Guid.Parse("D54B84E4-DCFE-4E7C-97EC-0114952CC1B1");

		public KontrollValidationReturn()
		{
			ErrorCount = 0;
			OtherCount = 0;
		}

		public int ErrorCount { get; set; }
		public int OtherCount { get; private set; }

        /// <summary>
        /// While no result has been added, each read builds a fresh empty table that has only the
        /// four validation columns.
        /// </summary>
        public DataTable Source { get { return checkValidationCols(_source); } }

        /// <summary>
        /// Linear scan over the PK each error carries; returns null when no error matches.
        /// </summary>
        public KontrollWorkflowError findByPK(Guid key)
		{
			for (int i = 0; i < Count; i++)
				if (key.Equals(this[i].PK))
					return this[i];

			return null;
		}

		/// <summary>
		/// Reuses the given table, renaming it and adding only the columns it lacks, so calling it
		/// again on the same table changes nothing. PK becomes the primary key, so adding a row
		/// with a duplicate PK throws a ConstraintException.
		/// </summary>
		public static DataTable checkValidationCols(DataTable dt)
		{
		    if (dt == null)
		        dt = new DataTable("KontrollWorkFlowValidation");
		    else
		        dt.TableName = "KontrollWorkFlowValidation";

		    dt.TableName = "KontrollWorkFlowValidation";
			if (!dt.Columns.Contains(PK_Col))
				dt.Columns.Add(PK_Col, typeof (Guid));
			dt.PrimaryKey = new DataColumn[] {dt.Columns[PK_Col]};

			if (!dt.Columns.Contains("Img"))
				dt.Columns.Add("Img", typeof (int));
			if (!dt.Columns.Contains("Form"))
				dt.Columns.Add("Form", typeof (string));
			if (!dt.Columns.Contains("Message"))
				dt.Columns.Add("Message", typeof (string));
			return dt;
		}

        public DataTable AddUsersAreEditingOrderResult(Guid pkKza, KontrollWorkflowValidation objValidation )
        {
            // The PK is the fixed _edingUserGuid, so a second call on the same instance adds a
            // duplicate primary key and throws.
            Guid pk = _edingUserGuid;
            string typ = "USERSARESTILLEDITINGCHECKLIST";
            var valiData = objValidation.GetValidationTextUsersAreEditingChecklist();
            string menueText = valiData.Item1;
            string menueBez = valiData.Item2;
            string valiText = valiData.Item3;
            
            // _source must already exist and have Key, Type and Text columns, which holds only
            // after addResult has run on a result table that has them.
            DataRow dr = this._source.NewRow();
            dr[PK_Col] = pk;
            dr["Img"] = 1;
            dr["Form"] = menueText;
            dr["Message"] = valiText;
            dr["Key"] = this._edingUserGuid;
            dr["Type"] = typ;
            dr["Text"] = valiText;
            _source.Rows.Add(dr);

            KontrollWorkflowError newKZAError = KontrollWorkflowError.Create(pk, KontrollWorkflowError.KontrollWorkflowErrorLevelEnum.Error, valiText, typ, menueText, menueBez, null, pkKza);
            Add(newKZAError);
            this.ErrorCount++;
            return this._source;
        }

        public DataTable addResult(DataTable results, DataRow info, Guid pk_KZA)
	    {
		    if (this._source == null)
		    {
			    // Clone copies columns but no rows, so _source takes the first results table's
			    // schema plus the four validation columns.
			    this._source = checkValidationCols(results.Clone());
		    }

		    var itemName = (string) info["ItemName"];
		    var menuText = (string) info["MenueText"];
			var valText = (string)info["ValidierungsText"];
			var hasLevel = results.Columns.Contains("Level");
			var hasVerbindlich = results.Columns.Contains("Verbindlich");

			foreach (DataRow resultRow in results.Rows)
			{
				// A row counts as binding when the results have no Verbindlich column or its value
				// is true. Binding rows raise ErrorCount and all others raise OtherCount.
				var isWarning = !hasVerbindlich || Convert.ToBoolean(resultRow["Verbindlich"]);
				if (isWarning)
					ErrorCount++;
				else
					OtherCount++;

			    DataRow dr = this._source.NewRow();
				// Without a Level column the image level is 1 for binding rows and 3 for the
				// others; the same number is cast to the error level enum below.
				var iImg = hasLevel ? Convert.ToInt32(resultRow["Level"]) : (isWarning ? 1 : 3);
				var pk = Guid.NewGuid();
				dr[PK_Col] = pk;
				dr["Img"] = iImg;
				dr["Form"] = menuText;
			    var text = Convert.ToString(resultRow["Text"]);
			    string message = "";
			    // Example: ValidierungsText "Missing: {0}" with Text "Name" gives "Missing: Name",
			    // ValidierungsText "Missing" gives "Missing Name", and an empty ValidierungsText
			    // leaves just "Name".
			    if (string.IsNullOrEmpty(valText))
			        message = text;
			    else if (valText.Contains("{0}"))
			        message = string.Format(valText, text);
			    else
			        message = valText + " " + text;
			    

					string key = Convert.ToString(resultRow["Key"]);
					string type = Convert.ToString(resultRow["Type"]);
					dr["Message"] = message;
					dr["Key"] = key;
					dr["Type"] = type;
					dr["Text"] = text;
					_source.Rows.Add(dr);
					
					Add(KontrollWorkflowError.Create(pk, (KontrollWorkflowError.KontrollWorkflowErrorLevelEnum) iImg, message, type, menuText, itemName, key, pk_KZA));
                
			}

			return this._source;
		}

        /// <summary>
        /// Filter, um nur bestimmte Menü Texte bei der Validierung zuzulassen
        /// </summary>
	    public List<string> filterForms { get; set; }
	}


public class KontrollWorkflowErrorSource
    {
        private string sectionKey = null;
        private string form = null;
        private KontrollWorkflowError error = null;

        public KontrollWorkflowErrorSource(KontrollWorkflowError error)
        {
            this.error = error;
        }
        private string _key = null;
        public string Key { get { return _key; } set { _key = value; } }

        public Guid PK_KZA { get; set; }
        public string SectionKey
        {
            get
            {
                return sectionKey;
            }
            set
            {
                sectionKey = value;
            }
        }

        public string Form
        {
            get
            {
                return form;
            }
            set
            {
                form = value;
            }
        }

        public KontrollWorkflowError Error
        {
            get
            {
                return error;
            }
        }
    }

}
