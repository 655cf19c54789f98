/*
 * Works with two tables: the list of template views and the column names of those views. GetDaten
 * reloads both tables. GetColumnsToView fetches one view's columns on demand, adds them to the
 * cached table and filters its default view to that view. Update saves the column name table in a
 * transaction.
 */
using System;
using System.Data;
using ValnoVio.eCInterfaces;

namespace Midetec.eCLib
{
	public class TemplateViewColumnNames : eCDataLib, IDataLib
	{
		public TemplateViewColumnNames() { }
		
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

		public override void GetMetaDaten()
		{
			DsMeta = new DataSet();

			try
			{
			}
			catch (Exception)
			{
				throw;
			}
		}
		
		public void GetDaten(string[] param)
		{
			DataSet tmp = new DataSet();

			try
			{
				IDataAccessLayerBase.IDataAccessObject doAccess = getDataAccessObject("AlleTemplateViews");
				IDataAccessLayerBase.IDataAccessObject doAccess2 = getDataAccessObject("TemplateViewColumnNames");

				tmp.Tables.Add(doAccess.GetDaten(param));
				tmp.Tables.Add(doAccess2.GetDaten(param));

				// Only these two tables are emptied before the merge, so other tables in DsDaten
				// keep their rows.
				if (DsDaten.Tables.Contains("AlleTemplateViews")) DsDaten.Tables["AlleTemplateViews"].Clear();
				if (DsDaten.Tables.Contains("TemplateViewColumnNames")) DsDaten.Tables["TemplateViewColumnNames"].Clear();

				DsDaten.Merge(tmp);
			}
			catch (Exception)
			{
				throw;
			}
		}

    public void GetColumnsToView(string selView)
    {
      IDataAccessLayerBase.IDataAccessObject doAccess=getDataAccessObject("TemplateViewColumnNames");
      // Single quotes are doubled so the name fits inside a quoted filter literal, and null counts
      // as empty: a'b becomes a''b.
      string filterView = (selView ?? string.Empty).Replace("'", "''");
      if (DsDaten.Tables.Contains("TemplateViewColumnNames"))
      {
        DataRow[] dr = DsDaten.Tables["TemplateViewColumnNames"].Select("ViewName = '" + filterView + "'");
        // The fetch runs only when no rows for this view are cached; otherwise the existing rows
        // are reused.
        if (dr.Length == 0)
        {
          // The unescaped selView is passed to the data access object; the escaped form is used
          // only in filter expressions.
          DataTable dt = doAccess.GetDaten(new string[] {selView});
          DsDaten.Tables["TemplateViewColumnNames"].Merge(dt);
        }
        
      }
      else
      DsDaten.Tables.Add(doAccess.GetDaten(new string[] { selView }));

      // Restricts only the DefaultView to this view; rows of other views remain in the table.
      DsDaten.Tables["TemplateViewColumnNames"].DefaultView.RowFilter = "ViewName  = '" + filterView + "'";
    }

	public void Update()
		{
			IDataAccessLayerBase.IDataAccessObject doAccess = getDataAccessObject("TemplateViewColumnNames",true);
			try
			{
				BeginnTran();
				doAccess.Update(DsDaten.Tables["TemplateViewColumnNames"]);
				CommitTran();
			}
			catch (Exception)
			{
				RollBackTran();
				throw;
			}
		}
	}
}
