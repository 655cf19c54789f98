using System;
using System.Data;
using BusinessLayerBase;
using BusinessLayerBase.Authentication;
using DataAccessLayerBase;
using IDataAccessLayerBase;
using Midetec.eCLib;
using Midetec.eCLib.ARM;
using Xunit;

namespace Tests.ECLibTop
{
    public class SOPTests
    {
        class NoSave : DataAccessBaseObject
        {
            public override void Update(DataTable daten) { daten.AcceptChanges(); }
        }

        class Sop : SOP
        {
            protected override IDataAccessObject getDataAccessObject(string name, bool t1) { return new NoSave(); }
        }

        [Fact]
        public void Editing_the_shown_active_version_makes_no_second_set_of_drafts()
        {
            ApplicationSettings.IsDesignMode = false;
            BusinessBaseObject.Ticket = new TicketExt(Guid.NewGuid(), "de-DE");
            MetadatenBroker.CheckMetadaten(typeof(Sop).FullName);
            var sop = new Sop();
            DataTable versions = sop.DsDaten.Tables.Add(SOP._SOP);
            foreach (string c in new[] { "SOP_ID", "FK_Person", "FK_KDL", "Name", "VersionName" })
                versions.Columns.Add(c);
            versions.Columns.Add("PK_Sop", typeof(Guid));
            versions.Columns.Add("RowStateID", typeof(int));
            versions.Columns.Add("isNew", typeof(bool));
            versions.PrimaryKey = new[] { versions.Columns["PK_Sop"] };
            Guid active = Guid.NewGuid();
            versions.Rows.Add("1", "p", "k", "SOP", "V1", active, 0, false);
            versions.Rows.Add("1", "p", "k", "SOP", "Neu", Guid.NewGuid(), -1, false);
            versions.AcceptChanges();

            // The view works on its one-row copy of the active version (GetDatenForSpecificVersion).
            sop.Identifier = "Actual";
            DataTable shown = versions.Clone();
            shown.TableName = SOP._SOP + sop.Identifier;
            shown.ImportRow(versions.Rows.Find(active));
            sop.DsDaten.Tables.Add(shown);
            sop.EditVersion(active, "p");

            Assert.Equal(1, versions.Select("RowStateID = -1").Length);
        }
    }
}
