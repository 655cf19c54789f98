/*
 * Loads and saves the VerknuepfungsArt rows of a certificate monitor through
 * CertMonitorZuCMFilterTyp, which is constructed with filter type None. GetDaten loads the table
 * by monitor key alone. Update writes the base filter via updateFilter and then this table in one
 * transaction.
 */
using System;
using System.Data;
using ValnoVio.eCInterfaces;
using IDataAccessLayerBase;
using System.ServiceModel;
using Midetec.Core.Data;
namespace Midetec.eCLib.CertMonitor
{
    /// <summary>
    /// In-Memory Abbild der Zuordnung einen Filters für einen Zertifikatsmonitor.
    /// Diese Datenklasse kann um weitere Unterklassen (MDI) ergänzt werden, die die Filter einstellungen abbilden.
    /// </summary> 
    public class CertMonitorZuVerknuepfungsArt : CertMonitorZuCMFilterTyp
	{
		#region DataTable-Namen
			public const string _CertMonitorZuVerknuepfungsArt = "CertMonitorZuVerknuepfungsArt";
		#endregion
	    /// <summary>
	    /// Passes FilterTypEnum.None, whereas the other filter classes here give the base
	    /// constructor their own type.
	    /// </summary>
	    public CertMonitorZuVerknuepfungsArt() : base(CertMonitorFilterTypEnum.None) { }
		#region Properties
        public DataTable DtCertMonitorZuVerknuepfungsArt { get { return DsDaten.Tables[_CertMonitorZuVerknuepfungsArt]; } }
		#endregion

		#region Methoden
        #region Öffentliche Methoden (Service)
        public void GetDaten(
            Guid fk_CertMonitor)
        {
            DataTable dtWkz = addDsTable(_CertMonitorZuVerknuepfungsArt,
                new[]
                    {
                        fk_CertMonitor.ToString()
                    });
        }
        #endregion
        #region Interne Methoden (kein Service)
            #region nicht öffentlich
            public override void Update()
            {
                IDataAccessObject doCertMonitorZuVerknuepfungsArt = getDataAccessObject(_CertMonitorZuVerknuepfungsArt, true);

                try
                {
                    // Unlike the Kontrollstelle class, the table is passed without a null check,
                    // so call GetDaten first. Any failure also rolls back the updateFilter
                    // changes.
                    BeginnTran();
                    updateFilter(true);
                    doCertMonitorZuVerknuepfungsArt.Update(DtCertMonitorZuVerknuepfungsArt);

                    CommitTran();
                }
                catch
                {
                    RollBackTran();

                    throw;
                }
            }
			#endregion
		#endregion
        #endregion
	}
}
