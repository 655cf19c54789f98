/*
 * Loads lookup tables and runs a person search for the Non-GMO area. GetMetaDaten builds the
 * group, status, delivery-country, control body and service tables into DsMeta and merges them
 * into DsDaten. GetDaten merges the meta data only when DsDaten is still empty, then fills
 * NonGmoPerson from seven filter values; the string[] GetDaten and Update throw
 * NotSupportedException.
 */
using BusinessLayerBase;
using Midetec.Core;
using Midetec.Core.Data;
using Midetec.DataServices;
using ValnoVio.eCInterfaces;
using IDataAccessLayerBase;
using System;
using System.Data;

namespace Midetec.eCLib.NonGmo
{
    public class NonGmoPerson : eCDataLib, IDataLib
    {
        protected override System.Data.DataSet _DsMeta { get; set; }

        #region public Methodes

        public void GetDaten(string[] param)
        {
            throw new NotSupportedException();
        }

        public void Update()
        {
            throw new NotSupportedException();
        }
        #endregion


        public override void GetMetaDaten()
        {
            DsMeta = new DataSet();

            DataSet ds = DsMeta;
            ds.Tables.Add(GetAlleGruppen("Gruppe"));
            ds.Tables.Add(GetHilfsDatenLeer("KontrollvertragsStatus", eCDataLib.StDeletedRow.Show));
            ds.Tables.Add(GetLaender(new object[] { "DeliveryArea" }));
            // ISOCode becomes the key of hilDeliveryArea, so its rows can be found by country
            // code.
            ds.Tables["hilDeliveryArea"].PrimaryKey = new[] { ds.Tables["hilDeliveryArea"].Columns["ISOCode"] };

            ds.Merge(FillDaten("GruppeZuPersonSystem", new string[1] { "71" }, BusinessBaseObject.SearchMethod.LikeEnd, "Kontrollstelle"));
            ds.Tables.Add(GetAlleKonZertDienstleistungen("Konzertdienstleistung"));
            DsDaten.Merge(DsMeta);
        }

        public void GetDaten(string name, int group, Guid kdl, int status, Guid cb, string Country, bool isCB)
        {
            if (DsDaten.Tables.Count == 0)
                DsDaten.Merge(DsMetaDaten);

            // The query receives name, status, kdl, group, cb, Country, isCB in this order, which
            // differs from the method's parameter order.
            FillDaten(
                "NonGmoPerson",
                new string[] {
                    name, status.ToString(), kdl.ToString(), group.ToString(), cb.ToString(), Country, isCB.ToString()
                },
                BusinessBaseObject.SearchMethod.LikeEnd
             );
        }
    }
}
