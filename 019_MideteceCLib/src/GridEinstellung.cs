/*
 * Keeps grid layout settings in memory in two tables and writes them back through data access
 * objects: one row per saved setting in GridEinstellung, and its column rows in GridSpalten,
 * linked by FK_GridEinstellung. GetDaten has to run first, because it creates both tables that the
 * setting methods read, while GetMetaDaten sets the two admin flags from the current user's roles.
 * Save methods find or create the setting row with GetGridEinstellung, replace its column rows
 * with SetCols, then call Update and AcceptChanges. A public setting owned by another person gets
 * a local copy that points back to it through FK_GridEinstellungRef, and column lookups fall back
 * to the referenced setting's columns. GridEinstellungStatic holds one shared, lazily loaded
 * instance.
 */
namespace Midetec.eCLib
{
  /// <summary>
  /// Zusammenfassende Beschreibung für GridEinstellung.
  /// </summary>
  public class GridEinstellung : eCDataLib, ValnoVio.eCInterfaces.IDataLib
  {
    /// <summary>
    /// Static, so every instance shares one metadata set through the _DsMeta override.
    /// </summary>
    private static System.Data.DataSet _dsMeta = null;
    /// <summary>
    /// Setting rows, looked up by primary key PK_GridEinstellung with Rows.Find; null until
    /// GetDaten has run.
    /// </summary>
    private System.Data.DataTable _dtGrid;
    /// <summary>
    /// Column rows of all settings, each tied to its setting by FK_GridEinstellung and ordered by
    /// Position.
    /// </summary>
    private System.Data.DataTable _dtSpalten;

    /// <summary>
    /// Set by GetMetaDaten; the public setter lets a caller grant or withdraw it directly.
    /// </summary>
    bool _isGridAdmin = false;
    public bool IsGridAdmin
    {
      get { return _isGridAdmin; }
      set { _isGridAdmin = value; }
    }

    /// <summary>
    /// When true, SetCols writes columns onto the referenced public setting as well as onto the
    /// user's own copy.
    /// </summary>
    bool _isPublicSettingAdmin = false;
    public bool IsPublicSettingAdmin
    {
      get { return _isPublicSettingAdmin; }
      set { _isPublicSettingAdmin = value; }
    }


    protected override System.Data.DataSet _DsMeta
    {
      get { return _dsMeta; }
      set { _dsMeta = value; }
    }

    public GridEinstellung()
    {
    }

    /// <summary>
    /// The flags are only ever switched to true here, so calling this again on the same instance
    /// never takes back an earlier grant.
    /// </summary>
    public override void GetMetaDaten()
    {
      DsMeta = new System.Data.DataSet();

      // A system admin gets both flags without any role lookup.
      if (Midetec.eCLib.User.IsSystemAdmin)
      {
        _isGridAdmin = true;
        _isPublicSettingAdmin = true;
      }
      else
      {
        //### Es wird von der AD User Rolle auf die eCert Rollen zugegriffen
        if (FillDatenTable("GetRollenZuPerson", new string[] { Midetec.eCLib.User.PK_Person, "Grid Admin" }).Rows.Count > 0)
          _isGridAdmin = true;

        // Each role counts as granted when the lookup for the person key and role name returns at
        // least one row.
        if (FillDatenTable("GetRollenZuPerson", new string[] { Midetec.eCLib.User.PK_Person, "Public GridSetting Admin" }).Rows.Count > 0)
          _isPublicSettingAdmin = true;
      }
    }

    public void DeleteGridEinstellung(string grid, string fk_user)
    {
    }

    /// <summary>
    /// The referencing copies and the setting row are marked deleted and sent by Update. The column
    /// rows are marked deleted only afterwards, and the closing AcceptChanges drops them from
    /// memory. If the key is Guid.Empty or unknown, Find returns null and only referencing rows are
    /// affected.
    /// </summary>
    public void DeleteGridEinstellung(System.Guid fk_GridEinstellung)
    {
      // CurrentRows leaves out rows that are already marked deleted.
      foreach (System.Data.DataRow dr in _dtGrid.Select(string.Format("FK_GridEinstellungRef = '{0}'", fk_GridEinstellung), "", System.Data.DataViewRowState.CurrentRows))
        dr.Delete();

      System.Data.DataRow drCurrentGrid = _dtGrid.Rows.Find(fk_GridEinstellung);
      if (drCurrentGrid != null)
        drCurrentGrid.Delete();

      Update();

      foreach (System.Data.DataRow dr in _dtSpalten.Select("fk_GridEinstellung='" + fk_GridEinstellung + "'"))
        dr.Delete();

      DsDaten.AcceptChanges();
    }


    /// <summary>
    /// The stored procedure removes the grid's settings in the database, and the loop mirrors that
    /// in memory. AcceptChanges on _dtGrid then drops the deleted rows, so a later Update does not
    /// send them again. Rows in _dtSpalten are left as they are.
    /// </summary>
    public void DeleteAllUserGridEinstellung(string grid)
    {
      IDataAccessLayerBase.IDataAccessObject doGridDeleteAll = this.getDataAccessObject("GridEinstellungDeleteAll");

      ExecuteProcedurNonQuery("eCert_GridEinstellung@DeleteAll",
            new IDataAccessLayerBase.ProzedurParameter("Grid", grid)
            );

      foreach (System.Data.DataRow dr in _dtGrid.Select("grid='" + grid + "'"))
        dr.Delete();
      _dtGrid.AcceptChanges();
    }

    /// <summary>
    /// Starting from a fresh Guid makes the loop body run at least once. Each pass deletes one
    /// program default of the grid, so two defaults take three passes, and the last pass gets
    /// Guid.Empty and stops.
    /// </summary>
    public void DeleteDefaultGridEinstellung(string grid)
    {
      System.Guid pk_GES = System.Guid.NewGuid();

      while (pk_GES != System.Guid.Empty)
      {
        pk_GES = GetPK(grid, true, false, false, null);
        if (pk_GES != System.Guid.Empty) DeleteGridEinstellung(pk_GES);
      }
    }

    /// <summary>
    /// If no setting matches, GetPK yields Guid.Empty and the delete removes nothing by key.
    /// </summary>
    public void DeleteGridEinstellung(string grid, string name, bool userDefault, bool temp)
    {
      DeleteGridEinstellung(GetPK(grid, false, userDefault, temp, name));
    }

    /// <summary>
    /// Builds a row filter from the grid name, adds the name with apostrophes doubled when one is
    /// given, and adds at most one flag. progDefault wins over userDefault, which wins over temp,
    /// and no flag test is added when all three are false. For example, ("Orders", false, true,
    /// true, null) filters grid='Orders' and userDefault=true, and temp is ignored.
    /// </summary>
    public System.Guid GetPK(string grid, bool progDefault, bool userDefault, bool temp, string name)
    {
      System.Guid pk_result = System.Guid.Empty;
      string statement = "grid='" + grid + "'";
      if (name != null)
        statement += " and name='" + name.Replace("'", "''") + "'";
      if (progDefault)
      {
        statement += " and progDefault=true";
      }
      else if (userDefault)
      {
        statement += " and userDefault=true";
      }
      else if (temp)
      {
        statement += " and temp=true";
      }
      System.Data.DataRow[] r = _dtGrid.Select(statement);
      if (r.Length > 0)
      {
        // Reads column 0 as the key, so the first column of the settings table must be the Guid
        // key.
        pk_result = (System.Guid)r[0][0];
      }
      return pk_result;
    }

    public void RestoreDefaults(string grid, string fk_user)
    {
    }

    /// <summary>
    /// Program default with all save flags off and no stored grid layout.
    /// </summary>
    public void SaveDefault(string grid, System.Data.DataTable dtCols)
    {
      SaveDefault(grid, dtCols, false, false, false, false, null);
    }

    /// <summary>
    /// Returns the setting's column rows sorted by Position. A setting that has none of its own and
    /// references another setting gets the referenced setting's columns instead, as happens with
    /// the copies made by CreatePublicSettingUserRows. The setting must exist, because
    /// tblGridRows[0] is read without a check.
    /// </summary>
    public System.Data.DataRow[] GetColumnRows(string FK_GridEinstellung)
    {
      System.Data.DataRow[] tblGridRows = _dtGrid.Select(string.Format("PK_GridEinstellung = '{0}'", FK_GridEinstellung));
      System.Diagnostics.Debug.Assert(tblGridRows != null, "GridSetting wurde nicht gefunden");
      System.Data.DataRow drGrid = tblGridRows[0];
      if (_dtSpalten.Select("FK_GridEinstellung = '" + FK_GridEinstellung + "'").Length == 0 && drGrid != null && drGrid["FK_GridEinstellungRef"] != System.DBNull.Value)
        return _dtSpalten.Select("FK_GridEinstellung = '" + System.Convert.ToString(drGrid["FK_GridEinstellungRef"]) + "'", "Position");
      else
        return _dtSpalten.Select("FK_GridEinstellung = '" + FK_GridEinstellung + "'", "Position");
    }

    /// <summary>
    /// Finds or creates the grid's program default named "default", stores the save flags and grid
    /// stream on it, replaces its columns, writes to the database, and accepts all changes.
    /// </summary>
    public void SaveDefault(string grid, System.Data.DataTable dtCols, bool saveGroup, bool saveSort,
                                        bool saveCollapsed, bool saveFilter, byte[] gridStream)
    {
      // Guid.Empty skips the key lookup, so the row is found or created by grid, name and flags.
      System.Data.DataRow dr = GetGridEinstellung(System.Guid.Empty, grid, "default", true, false, false);
      dr["SaveGroup"] = saveGroup;
      dr["SaveSort"] = saveSort;
      dr["SaveFilter"] = saveFilter;
      dr["Collapsed"] = saveCollapsed;
      dr["UltraGrid"] = gridStream;
      System.Guid fk_GridEinstellung = (System.Guid)dr["PK_GridEinstellung"];

      SetCols(dtCols, fk_GridEinstellung);

      Update();
      DsDaten.AcceptChanges();
    }


    /// <summary>
    /// Creates or reuses a temporary setting named "---" and gives it the passed columns. It is not
    /// sent to the database here, and AcceptChanges marks the new rows as unchanged.
    /// </summary>
    public System.Data.DataRow AddTemp(string grid, System.Data.DataTable dtCols)
    {
      System.Data.DataRow dr = GetGridEinstellung(System.Guid.Empty, grid, "---", false, false, true);

      System.Guid fk_GridEinstellung = (System.Guid)dr["PK_GridEinstellung"];

      SetCols(dtCols, fk_GridEinstellung);

      DsDaten.AcceptChanges();
      return dr;
    }

    /// <summary>
    /// Deleting the temp setting also runs Update through DeleteGridEinstellung.
    /// </summary>
    public void RemoveTemp(string grid)
    {
      DeleteGridEinstellung(GetPK(grid, false, false, true, null));
    }

    /// <summary>
    /// Returns the row for a known key. Otherwise it returns the first row matching grid, all three
    /// flags and the name when one is given, and it creates an unsaved Added row when there is
    /// none. A new row is owned by the current user, is not public, and takes the column defaults
    /// set in GetDaten for its remaining flags.
    /// </summary>
    public System.Data.DataRow GetGridEinstellung(System.Guid pk_grideinstellung,
                                                             string grid, string name,
                                                             bool progDefault, bool userDefault, bool temp)
    {
      System.Data.DataRow dr = null;
      if (pk_grideinstellung != System.Guid.Empty)
      {
        dr = _dtGrid.Rows.Find(pk_grideinstellung);
        if (dr != null)
          return dr;
      }

      string statement = "Grid='" + grid + "' and ProgDefault=" + progDefault +
                         " and Userdefault=" + userDefault + " and temp= " + temp;
      if (name != null)
        statement += " and name='" + name.Replace("'", "''") + "'";
      // Accepts every pending change in _dtGrid first, so rows added earlier and not yet saved
      // count as Unchanged from here on.
      _dtGrid.AcceptChanges();
      if (_dtGrid.Select(statement).Length == 0)
      {
        dr = _dtGrid.NewRow();
        dr["PK_GridEinstellung"] = System.Guid.NewGuid();
        dr["Name"] = name;
        dr["FK_Person"] = new System.Guid(Midetec.eCLib.User.PK_Person);
        dr["Grid"] = grid;
        dr["UserDefault"] = userDefault;
        dr["ProgDefault"] = progDefault;
        dr["IsPublic"] = false;
        dr["temp"] = temp;
        _dtGrid.Rows.Add(dr);
      }
      else
      {
        dr = _dtGrid.Select(statement)[0];
      }
      return dr;
    }

    /// <summary>
    /// Sends only this row to its own data access object inside a transaction. Any exception rolls
    /// back and is rethrown, and an unknown key does nothing.
    /// </summary>
    public void GridEinstellungResetToPublicSettings(System.Guid pk_GridEinstellung)
    {
      System.Data.DataRow drGridEinstellung;

      drGridEinstellung = _dtGrid.Rows.Find(pk_GridEinstellung);

      if (drGridEinstellung != null)
      {
        try
        {
          drGridEinstellung.AcceptChanges();
          drGridEinstellung.BeginEdit();
          drGridEinstellung.EndEdit();

          BeginnTran();

          getDataAccessObject("GridEinstellungResetToPublicSettings").Update(new System.Data.DataRow[] { drGridEinstellung });

          CommitTran();
        }
        catch
        {
          RollBackTran();
          throw;
        }
      }
    }

    /// <summary>
    /// Same transaction pattern as GridEinstellungResetToPublicSettings, but with the data access
    /// object for derived settings.
    /// </summary>
    public void GridEinstellungResetAllDerivedSettings(System.Guid pk_GridEinstellung)
    {
      System.Data.DataRow drGridEinstellung;

      // Es werden alle abgeleiteten Settings aller Rollen und Nutzern neu angelegt

      drGridEinstellung = _dtGrid.Rows.Find(pk_GridEinstellung);

      if (drGridEinstellung != null)
      {
        try
        {
          drGridEinstellung.AcceptChanges();
          drGridEinstellung.BeginEdit();
          drGridEinstellung.EndEdit();

          BeginnTran();

          getDataAccessObject("GridEinstellungResetAllDerivedSettings").Update(new System.Data.DataRow[] { drGridEinstellung });

          CommitTran();
        }
        catch
        {
          RollBackTran();
          throw;
        }
      }
    }

    /// <summary>
    /// Saves a user setting and returns its key. AcceptChanges over the whole data set clears other
    /// pending edits, so the following Update carries only this save. When userDefault is set, the
    /// UserDefault flag is then cleared on the grid's other settings.
    /// </summary>
    public System.Guid SaveUserGridEinstellung(System.Guid pk_grideinstellung, string grid, System.Data.DataTable dtCols, bool userDefault,
                                                          bool temp, string name, bool saveGroup, bool saveSort,
                                                          bool saveCollapsed, bool saveFilter, byte[] gridStream,
                                                          System.Data.DataRowView drCurrentCmb, bool isPublic)
    {
      System.Data.DataRow dr;

      dr = GetGridEinstellung(pk_grideinstellung, grid, name, false, userDefault, temp);
      // Added can only mean GetGridEinstellung just created the row, since it accepted all earlier
      // additions.
      bool isNewRow = dr.RowState == System.Data.DataRowState.Added;
      DsDaten.AcceptChanges();
      // SetAdded restores the insert state that the preceding AcceptChanges removed, so Update
      // still inserts a new setting.
      if (isNewRow)
        dr.SetAdded();

      dr["SaveGroup"] = saveGroup;
      dr["SaveSort"] = saveSort;
      dr["SaveFilter"] = saveFilter;
      dr["Collapsed"] = saveCollapsed;
      dr["UltraGrid"] = gridStream;
      dr["UserDefault"] = userDefault;
      dr["IsPublic"] = isPublic;

      // Mirrors the values into the optional row view the caller has bound, which may be null.
      if (drCurrentCmb != null)
      {
        drCurrentCmb["SaveGroup"] = saveGroup;
        drCurrentCmb["SaveSort"] = saveSort;
        drCurrentCmb["SaveFilter"] = saveFilter;
        drCurrentCmb["Collapsed"] = saveCollapsed;
        drCurrentCmb["UltraGrid"] = gridStream;
        drCurrentCmb["UserDefault"] = userDefault;
        drCurrentCmb["isPublic"] = isPublic;
      }

      System.Guid fk_GridEinstellung = (System.Guid)dr["PK_GridEinstellung"];
      dtCols.AcceptChanges();
      SetCols(dtCols, fk_GridEinstellung);

      // Temporary settings stay in memory only.
      if (!temp)
        Update();

      if (userDefault)
      {
        // This runs after Update, and the final AcceptChanges marks the cleared flags as accepted.
        string statement = "grid='" + grid + "' and UserDefault=true and PK_GridEinstellung <> '" + fk_GridEinstellung.ToString() + "'";
        foreach (System.Data.DataRow r in _dtGrid.Select(statement))
          r["UserDefault"] = false;
      }

      DsDaten.AcceptChanges();
      return fk_GridEinstellung;
    }

    /// <summary>
    /// Marks all existing column rows of the setting as deleted, then adds one new row per row of
    /// dtCols with a fresh Guid in column 0. Columns 1 onwards are copied by name, so dtCols must
    /// contain every column of _dtSpalten after the first. Each source row is also stamped with the
    /// setting key and accepted.
    /// </summary>
    private void SetColsByPK(System.Data.DataTable dtCols, System.Guid fk_GridEinstellung)
    {
      // alle Cols puffern
      System.Data.DataRow[] drs = _dtSpalten.Select("FK_GridEinstellung = '" + fk_GridEinstellung.ToString() + "'");

      //via foreach lösung nicht möglich, da enumerator nicht mehr passt
      for (int i = 0; i < drs.Length; i++)
        drs[i].Delete();

      System.Data.DataRow drSpalten = null;
      foreach (System.Data.DataRow r in dtCols.Rows)
      {
        r["FK_GridEinstellung"] = fk_GridEinstellung;
        r.AcceptChanges();

        drSpalten = _dtSpalten.NewRow();
        drSpalten[0] = System.Guid.NewGuid();
        drSpalten["FK_GridEinstellung"] = fk_GridEinstellung;
        for (int i = 1; i < _dtSpalten.Columns.Count; i++)
        {
          drSpalten[_dtSpalten.Columns[i].ColumnName] = r[_dtSpalten.Columns[i].ColumnName];
        }
        drSpalten["FK_GridEinstellung"] = fk_GridEinstellung;
        _dtSpalten.Rows.Add(drSpalten);
      }
    }

    /// <summary>
    /// The setting row must exist when the user is a public setting admin, because the Find result
    /// is used unchecked. For a copy that references public setting P, the same columns are written
    /// to P first and then to the copy.
    /// </summary>
    private void SetCols(System.Data.DataTable dtCols, System.Guid fk_GridEinstellung)
    {
      if (IsPublicSettingAdmin)
      {
        System.Data.DataRow drGridEinstellung = _dtGrid.Rows.Find(fk_GridEinstellung);
        if (drGridEinstellung.IsNull("FK_GridEinstellungRef") == false)
          SetColsByPK(dtCols, (System.Guid)drGridEinstellung["FK_GridEinstellungRef"]);
      }

      SetColsByPK(dtCols, fk_GridEinstellung);
    }

    /// <summary>
    /// Overwrites each row of dtCols that has a match, searching by Spalte name in the setting's
    /// own columns and then in the referenced setting. All _dtSpalten columns are copied, including
    /// the key, and the rows are then restamped with this setting's key. Rows without a match keep
    /// their values. With no reference, the fallback searches Guid.Empty.
    /// </summary>
    public void LoadCols(System.Data.DataTable dtCols, System.Guid fk_GridEinstellung)
    {
      System.Data.DataRow drGridEinstellung = _dtGrid.Rows.Find(fk_GridEinstellung);
      System.Guid ruleGridEinstellung = System.Guid.Empty;

      if (drGridEinstellung.IsNull("FK_GridEinstellungRef") == false)
        ruleGridEinstellung = (System.Guid)drGridEinstellung["FK_GridEinstellungRef"];

      // Rolleneinstellung suchen
      // Nutzer Einstellung laden
      foreach (System.Data.DataRow r in dtCols.Rows)
      {
        System.Data.DataRow[] drs = _dtSpalten.Select("FK_GridEinstellung='" + fk_GridEinstellung.ToString() + "' and Spalte='" + r["Spalte"].ToString().Replace("'", "''") + "'");
        if (drs.Length == 0)
          drs = _dtSpalten.Select("FK_GridEinstellung='" + ruleGridEinstellung.ToString() + "' and Spalte='" + r["Spalte"].ToString().Replace("'", "''") + "'");

        if (drs.Length > 0)
        {
          for (int i = 0; i < _dtSpalten.Columns.Count; i++)
          {
            r[_dtSpalten.Columns[i].ColumnName] = drs[0][_dtSpalten.Columns[i].ColumnName];
          }
          r["FK_GridEinstellung"] = fk_GridEinstellung;
        }
      }
    }

    /// <summary>
    /// The param argument is not used. The defaults are set after loading, so they only fill rows
    /// created later: a new column row gets Visible true, Position 0, Size 50 and an empty Sort.
    /// </summary>
    public void GetDaten(string[] param)
    {
      _dtGrid = addDsTable("GridEinstellung", "GridEinstellung", true, true);
      _dtSpalten = addDsTable("GridSpalten", "GridSpalten", true, false);

      // Must come after both tables exist, since it reads _dtGrid and accepts changes on both
      // tables.
      CreatePublicSettingUserRows();

      DsDaten.AcceptChanges();

      _dtGrid.Columns["UserDefault"].DefaultValue = false;
      _dtGrid.Columns["ProgDefault"].DefaultValue = false;
      _dtGrid.Columns["Temp"].DefaultValue = false;
      _dtGrid.Columns["Collapsed"].DefaultValue = false;
      _dtGrid.Columns["SaveSort"].DefaultValue = false;
      _dtGrid.Columns["SaveGroup"].DefaultValue = false;
      _dtGrid.Columns["SaveFilter"].DefaultValue = false;
      _dtGrid.Columns["IsPublic"].DefaultValue = false;

      _dtSpalten.Columns["Visible"].DefaultValue = true;
      _dtSpalten.Columns["Position"].DefaultValue = 0;
      _dtSpalten.Columns["Size"].DefaultValue = 50;
      _dtSpalten.Columns["Sort"].DefaultValue = "";
    }

    /// <summary>
    /// For each public setting owned by another person that no row references yet, adds a copy
    /// owned by the current user with a new key and FK_GridEinstellungRef pointing to the original.
    /// No column rows are copied, so column lookups fall back to the original. The copies are
    /// accepted and count as loaded rows, not pending inserts.
    /// </summary>
    public void CreatePublicSettingUserRows()
    {
      System.Data.DataRow[] drs = _dtGrid.Select("IsPublic = true and FK_Person <> '" + Midetec.eCLib.User.PK_Person + "'", "", System.Data.DataViewRowState.CurrentRows);
      foreach (System.Data.DataRow dr in drs)
      {
        // Any row that references the public setting, whoever owns it, stops a further copy.
        bool bRow = _dtGrid.Select("FK_GridEinstellungRef = '" + dr["PK_GridEinstellung"].ToString() + "'",
                             "", System.Data.DataViewRowState.CurrentRows).Length > 0;
        if (bRow == false)
        {
          System.Data.DataRow drNewRuleSetting = _dtGrid.NewRow();
          // The copy keeps IsPublic, but its owner becomes the current user, so the filter above
          // does not pick it up again.
          drNewRuleSetting.ItemArray = dr.ItemArray;
          drNewRuleSetting["FK_GridEinstellungRef"] = dr["PK_GridEinstellung"];
          drNewRuleSetting["PK_GridEinstellung"] = System.Guid.NewGuid();
          drNewRuleSetting["FK_Person"] = System.Guid.Parse(Midetec.eCLib.User.PK_Person);
          _dtGrid.Rows.Add(drNewRuleSetting);
        }
      }
      _dtGrid.AcceptChanges();
      _dtSpalten.AcceptChanges();
    }

    /// <summary>
    /// Sends the settings table first, then the column rows that point to settings through
    /// FK_GridEinstellung.
    /// </summary>
    public void Update()
    {
      IDataAccessLayerBase.IDataAccessObject doGridEinstellungen = getDataAccessObject("GridEinstellung");
      IDataAccessLayerBase.IDataAccessObject doGridSpalten = getDataAccessObject("GridSpalten");
      doGridEinstellungen.Update(DsDaten.Tables["GridEinstellung"]);
      doGridSpalten.Update(DsDaten.Tables["GridSpalten"]);
    }
  }

  /// <summary>
  /// Zusammenfassende Beschreibung für GridEinstellung.
  /// </summary>
  public static class GridEinstellungStatic
  {
    /// <summary>
    /// Created and loaded on first read; assigning null makes the next read create and load a new
    /// instance.
    /// </summary>
    private static GridEinstellung _eg;
    public static GridEinstellung EinstellungGrid
    {
      get
      {
        if (_eg == null)
        {
          _eg = new GridEinstellung();
          _eg.GetDaten(null);
        }
        return _eg;
      }
      set
      {
        _eg = value;
      }
    }
  }
}
