using System.Data;
using System.Windows.Forms;

namespace Ecert.Onsite.Modules.InspectionOrder.InspectionPages
{
    /// <summary>
    /// A page showing one table of the order in a grid; editable only where the order can be
    /// edited and the page allows it. Base of the pages the form factory names whose layout is not
    /// in the repository.
    /// </summary>
    public abstract class TablePageBase : InspectionPageBase
    {
        protected readonly DataGridView grid = new DataGridView();

        protected TablePageBase()
        {
            grid.Dock = DockStyle.Fill;
            grid.AllowUserToAddRows = false;
            grid.AllowUserToDeleteRows = false;
            grid.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.AllCells;
            this.Controls.Add(grid);
        }

        /// <summary>
        /// The table the page shows, from the order's data.
        /// </summary>
        protected abstract DataTable GetTable(Ecert.Onsite.Core.Data.Classes.InspectionOrder inspectionOrder);

        protected virtual bool Editable
        {
            get { return false; }
        }

        internal override void DataBind(Ecert.Onsite.Core.Data.Classes.InspectionOrder inspectionOrder)
        {
            base.DataBind(inspectionOrder);
            grid.DataSource = GetTable(inspectionOrder);
            grid.ReadOnly = !(this.Editable && this.CanEdit);
        }

        internal override void EndEdit()
        {
            base.EndEdit();
            grid.EndEdit();
        }
    }

    /// <summary>
    /// The products of the collective order ("kzaprodukte").
    /// </summary>
    public class KzaProduktePage : TablePageBase
    {
        protected override DataTable GetTable(Ecert.Onsite.Core.Data.Classes.InspectionOrder inspectionOrder)
        {
            return inspectionOrder.m_DataStorage.Data.Tables[ValnoVio.Shared.InspectionDataSetStorage._KzaProdukte];
        }
    }

    /// <summary>
    /// The IFS rating knock-out entries of the order's checklist ("ifs_rating").
    /// </summary>
    public class IFSRatingSuchePage : TablePageBase
    {
        protected override DataTable GetTable(Ecert.Onsite.Core.Data.Classes.InspectionOrder inspectionOrder)
        {
            return inspectionOrder.ChecklistData.GetIFSRatingDataSource().DtIFS_RatingSuche;
        }
    }

    /// <summary>
    /// The GRASP fulfilment degrees of the order ("grasp erfüllungsgrad").
    /// </summary>
    public class ErfGradGRASPPage : TablePageBase
    {
        protected override DataTable GetTable(Ecert.Onsite.Core.Data.Classes.InspectionOrder inspectionOrder)
        {
            return inspectionOrder.m_DataStorage.GetErfGradGRASPKO();
        }
    }

    /// <summary>
    /// The order's inspections with their service remark, which the inspector checks and may
    /// edit ("dienstleistung prüfen").
    /// </summary>
    public class CheckservicePage : TablePageBase
    {
        protected override bool Editable
        {
            get { return true; }
        }

        protected override DataTable GetTable(Ecert.Onsite.Core.Data.Classes.InspectionOrder inspectionOrder)
        {
            return inspectionOrder.m_DataStorage.Dt_Kontrolle;
        }
    }
}
