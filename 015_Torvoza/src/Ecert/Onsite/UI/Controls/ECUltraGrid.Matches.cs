using System.Linq;
using System.Windows.Forms;
using Infragistics.Win;

namespace Ecert.Onsite.UI.Controls
{
    /// <summary>
    /// The number of rows the filters leave shown ("matches"), in the grid's caption.
    /// </summary>
    public partial class ECUltraGrid
    {
        /// <summary>
        /// Whether SetMatches shows the count in the caption; on unless a form turns it off.
        /// </summary>
        public bool _ShowMatches { get; set; } = true;

        /// <summary>
        /// Shows the count of shown rows as the caption, or hides the caption when _ShowMatches is off.
        /// </summary>
        public void SetMatches()
        {
            if (!this._ShowMatches)
            {
                this.DisplayLayout.CaptionVisible = DefaultableBoolean.False;
                return;
            }
            this.Text = ((DataGridView)this).Rows.Cast<DataGridViewRow>().Count(r => r.Visible && !r.IsNewRow).ToString();
            this.DisplayLayout.CaptionVisible = DefaultableBoolean.True;
        }
    }
}
