/*
 * Declares what an exporter offers: it is fed through ExportData or FlatExportTable, started with
 * ExportStart and stopped with ExportAbort. It reports through ExportStep, ExportError and
 * ExportComplete, while ExportActStep and ExportMaxSteps expose its position. Options cross
 * SetOptions and GetOptions as plain object, so their type is not fixed here.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Data;

namespace Midetec.eCLib.PExport
{
    public interface IExportBase
    {
        event ExporterBase.EventHandlerExportStep ExportStep;
        event ExporterBase.EventHandlerExportError ExportError;
        event EventHandler ExportComplete;

        void ExportStart();
        void ExportAbort();
        DataSet ExportData { get; set; }
        DataTable FlatExportTable { get; set; }
        Dictionary<String, TableOptions> TableOptions { get; }
        int ExportMaxSteps { get; }
        int ExportActStep { get; }
        int ExportPossibilitieID { get; }
        String ExportPossibilitieName { get; }

        String DateiFilter { get; }
        String DateiDefaultExt { get; }
        Boolean SupportsTabs { get; }

        ExportPropertiesBase Properties { get; set; }
        Boolean CanSetOptions { get; }
        void SetOptions(object Options);
        object GetOptions();
    }
}
