using System.Data;
using System.Windows.Forms;

namespace ValnoVio.eCInterfaces
{
    /// <summary>
    /// Interface stellt Funktionen zur Verfügung um Dataset an Form zu binden bzw. Dataset mit der übergebenen dbKonstante zu binden.
    /// </summary>
    public interface IForm
    {
        /// <summary>
        /// Verhandelten Dataset an Form binden.
        /// </summary>
        /// <param name="control"></param>
        /// <param name="metaDaten"></param>
        void ProccessMetaDaten(Control control, DataSet metaDaten);

        /// <summary>
        /// Daten in BindingManger binden.
        /// </summary>
        /// <param name="control">Übergebene Control</param>
        /// <param name="daten">Übergebender Dataset</param>
        void ProcessBinding(Control control, DataSet daten);
    }
}
