using System;
using System.Data;
using BusinessLayerBase;
using BusinessLayerBase.Authentication;
using DataAccessLayerBase;
using IDataAccessLayerBase;
using Midetec.eCLib;
using Xunit;

namespace Tests.ECLibTop
{
    /// <summary>Clipboard types and their items, loaded through a stand-in data access object.</summary>
    public class ClipBoardAdminTests
    {
        class ClipBoardDao : DataAccessBaseObject
        {
            readonly string name;
            public ClipBoardDao(string name) { this.name = name; }
            public override DataTable GetDaten() { return GetDaten(new string[0]); }
            public override DataTable GetDaten(params string[] param)
            {
                var dt = new DataTable(name);
                dt.Columns.Add("PK_" + name, typeof(Guid));
                dt.Columns.Add("FK_ClipBoardTypes", typeof(Guid));
                dt.Columns.Add("Name", typeof(string));
                dt.Rows.Add(Guid.Empty, Guid.Empty, "Standard");
                setPK(dt);
                return dt;
            }
        }

        class Admin : ClipBoardAdmin
        {
            protected override IDataAccessObject getDataAccessObject(string name) { return new ClipBoardDao(name); }
        }

        [Fact]
        public void The_clipboard_editor_reloads_its_types_and_items()
        {
            ApplicationSettings.IsDesignMode = false;
            BusinessBaseObject.Ticket = new TicketExt(Guid.NewGuid(), "de-DE");
            var admin = new Admin();
            admin.GetDaten(null);

            admin.GetDaten(null);

            Assert.Single(admin.DsDaten.Tables["ClipBoardItemsZuClipBoardTypes"].Rows);
        }
    }
}
