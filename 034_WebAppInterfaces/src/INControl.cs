using System.Data;
namespace WebApp.Interfaces
{

    /// <summary>
    /// Contract for a data control that is bound to a DataSet and processes its own postbacks.
    /// </summary>
    public interface INControl
    {
        // interface to get dataSource (could be set as well)
        DataSet DataSource { get; set; }
          
        // processes POST-BackS
        void processPostBack();
 
        // Localization / Isolation
        void LocSecBind(string objectName, string modus);
    }
}
