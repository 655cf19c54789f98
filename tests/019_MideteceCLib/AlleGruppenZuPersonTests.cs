using System;
using System.Data;
using System.Linq;
using BusinessLayerBase;
using BusinessLayerBase.Authentication;
using DataAccessLayerBase;
using IDataAccessLayerBase;
using Midetec.eCLib;
using Xunit;

namespace Tests.ECLibTop
{
    public class AlleGruppenZuPersonTests
    {
        /// <summary>Answers with one system group (81) and one free group (82) of the person asked for.</summary>
        class GroupsOfPerson : DataAccessBaseObject
        {
            public override DataTable GetDaten(params string[] param)
            {
                var dt = new DataTable("AlleGruppenZuPerson");
                dt.Columns.Add("FK_ST", typeof(int));
                dt.Columns.Add("AnzeigePersonTab", typeof(bool));
                dt.Columns.Add("Person", typeof(string));
                dt.Rows.Add(81, true, param[0]);
                dt.Rows.Add(82, true, param[0]);
                return dt;
            }
        }

        class Groups : AlleGruppenZuPerson
        {
            protected override IDataAccessObject getDataAccessObject(string name) { return new GroupsOfPerson(); }
        }

        static string[] Persons(DataTable dt)
        {
            return dt.Rows.Cast<DataRow>().Select(r => (string)r["Person"]).ToArray();
        }

        [Fact]
        public void Loading_another_person_shows_only_that_persons_groups()
        {
            ApplicationSettings.IsDesignMode = false;
            BusinessBaseObject.Ticket = new TicketExt(Guid.NewGuid(), "de-DE");
            var groups = new Groups();
            groups.GetDaten("A");
            groups.GetDaten("B");

            Assert.Equal(new[] { "B" }, Persons(groups.DsDaten.Tables["SystemGruppenZuPerson"]));
            Assert.Equal(new[] { "B" }, Persons(groups.DsDaten.Tables["FreieGruppenZuPerson"]));
        }
    }
}
