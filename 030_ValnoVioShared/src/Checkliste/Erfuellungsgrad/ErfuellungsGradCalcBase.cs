/*
 * Shared base for fulfilment-degree calculators. The constructor pulls the inspection key,
 * guideline, service key and finished flag out of the inspection row. Subclasses append name pairs
 * to dataTables, and GetChildRows walks the checklist hierarchy down to its criterion points.
 */
namespace ValnoVio.Shared.Checkliste.Erfuellungsgrad
{
    using System;
    using System.Collections.Generic;
    using System.Data;

    public class ErfuellungsGradCalcBase : IDisposable
    {
        public readonly Guid PK_Kontrolle;
        public readonly Guid FK_Leitfaden;
        public readonly Guid FK_KDL;
        public readonly bool koFertig;

        public DataRow DrKontrolle { get; private set; }
        protected List<Tuple<string, string>> dataTables = new List<Tuple<string, string>>();

        public Tuple<string, string>[] DataTables
        {
            get
            {
                // Returns a new array, so callers cannot alter the list through it.
                return dataTables.ToArray();
            }
        }

        public ErfuellungsGradCalcBase(DataRow drKontrolle, IErfGradBerechnValues data)
        {
            this.DrKontrolle = drKontrolle;
            // Each cast throws if the column is DBNull or of another type, so the row must carry
            // all four values.
            this.PK_Kontrolle = (Guid)DrKontrolle["PK_Kontrolle"];
            this.FK_Leitfaden = (Guid)DrKontrolle["FK_Leitfaden"];
            this.FK_KDL = (Guid)DrKontrolle["FK_KonZertDienstleistung"];
            this.koFertig = (bool)DrKontrolle["KontrollorFertig"];
        }

        protected IEnumerable<DataRow> GetChildRows(DataTable dtKCL, Guid pk_Checkliste, Guid pk_Kontrolle)
        {
            // Depth-first and lazy: rows are matched by parent and inspection. Criterion points
            // are yielded, and any other row is descended into through its FK_Checkliste, so
            // nested groups flatten to their leaf points.
            DataRow[] rows = dtKCL.Select(string.Format("FK_Vorgaenger = '{0}' and FK_Kontrolle = '{1}'", pk_Checkliste, pk_Kontrolle));
            for (int i = 0; i < rows.Length; i++)
            {
                if ((int)rows[i]["Art"] == (int)ChecklieteArt._Kriterienpunkt)
                {
                    yield return rows[i];
                }
                else
                {
                    foreach (DataRow rKriteriumspunkt in GetChildRows(dtKCL, (Guid)rows[i]["FK_Checkliste"], pk_Kontrolle))
                        yield return rKriteriumspunkt;
                }
            }
        }

        public virtual void Dispose()
        {
            DrKontrolle = null;
        }
    }
}
