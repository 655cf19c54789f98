/*
 * Prints one local report per selected inspection order. Execute needs a reporting service and at
 * least one available report. The user chooses a single report configuration, whose name, id, file
 * manager key, file kind and parameters are copied into the shared ReportStartInfo. The datasource
 * loader named in the configuration is created by reflection. Each item then gets its language
 * parameter set and its data loaded, and the "OpenReport" command runs with the same argument
 * object. A progress form tracks the items and is closed in the finally block; every shown path
 * returns null.
 */
using System;
using System.Collections.Generic;
using Ecert.Onsite.Core.Data;
using Ecert.Onsite.Core.Services.Reporting;
using Ecert.Onsite.UI;
using System.Windows.Forms;
using Ecert.Onsite.Core;
using Ecert.Onsite.Core.Commands.Reporting;
using Ecert.Onsite.Core.Commands;
using Ecert.Onsite.Core.Data.Classes;
using Ecert.Onsite.Core.Services;
using Ecert.Onsite.DocumentBase;
using Ecert.Onsite.Modules.InspectionOrder.ReportDatasources;
using ValnoVio.Shared;

namespace Ecert.Onsite.Modules.InspectionOrder.Commands
{
    public class PrintInspectionReportCommand : Command
    {
        public override CommandResult Execute(CommandArgument args)
        {
            // The cast throws InvalidCastException if the caller passes any other argument type.
            PrintInspectionReportCommandArgument typedArgs = (PrintInspectionReportCommandArgument)args;

            if (!ServiceManager.Current.ContainsService<IReportingService>())
            {
                return null;
            }

            IReportingService reportingService = ServiceManager.Current.GetService<IReportingService>();

            int count = reportingService.GetAvailableReports(false).Length;
            ReportConfiguration config = null;

            // With no reports available the command ends silently, before any form is shown.
            if (count > 0)
            {
                ReportConfiguration reportConfiguration = reportingService.GetAvailableReports(false)[0];

                // The dialog offers configurations for all selected items at once, so one choice
                // applies to every item.
                using (ReportSelectionForm form = new ReportSelectionForm(typedArgs.Items, false))
                {
                    if (form.ShowDialog() == DialogResult.Cancel)
                    {
                        return null;
                    }

                    config = form.SelectedConfiguration;
                }
            }
            else
            {
                // Keinerlei Berichte auf dem Report-Server gemeldet!
                return null;
            }

            typedArgs.ReportStartInfo.Reportname = config.Filename;
            typedArgs.ReportStartInfo.ReportId = config.PK_Document;
            typedArgs.ReportStartInfo.FilemanagerFormKey = config.FilemanagerFormKey;
            typedArgs.ReportStartInfo.Systemfileart = config.Systemfileart;
            
            // AddRange appends to whatever parameters ReportStartInfo already holds; they are not
            // cleared first.
            typedArgs.ReportStartInfo.Parameters.AddRange(config.Parameters);

            IRuntimeService runtimeService = ServiceManager.Current.GetService<IRuntimeService>();
            var  localization = ServiceManager.Current.GetService<ILocalizationService>();
            // The setting defaults to "App" and is lowercased, so only the value "order" (in any
            // case) selects each order's own language.
            string g_orderReportLanguage = ServiceManager.Current.GetService<ISystemSettingsService>().GetSetting<string>("Onsite.DefaultReportLanguage", "App").ToLower();

            // Type.GetType needs an assembly-qualified name unless the type lives in the calling
            // assembly or the core library. A bad name throws here, before the progress form
            // exists.
            Type loaderType = Type.GetType(config.LoaderType);
            if (loaderType == null)
            {
                throw new Exception("LoaderType " + config.LoaderType + " was not found!");
            }

            ProgressForm progressForm = new ProgressForm();
            progressForm.ShowProgressAll = false;
            progressForm.OperationStep = "Opening report...";
            progressForm.Title = "Opening reports";
            progressForm.StartupLocation = ProgressFormLocation.Center;
            // The runtime service is cast to a Form so that it can own the progress form; this
            // cast throws if the service is not a Form.
            progressForm.Show((Form)runtimeService);
            progressForm.Refresh();
            // DoEvents lets the progress form paint before the loop below blocks the UI thread.
            Application.DoEvents();
            
            typedArgs.ProgressForm = progressForm;
            
            try
            {
                IReportDatasourceLoader loader = (IReportDatasourceLoader)Activator.CreateInstance(loaderType);

                InspectionOrderStorageItem[] items = typedArgs.Items;
                int i = 0;
                foreach (InspectionOrderStorageItem item in items)
                {
                    progressForm.Title = item.CustomerName;

                    // Cancellation is checked before each item, so the item in progress always
                    // finishes.
                    if (progressForm.Canceled)
                    {
                        break;
                    }

                    try
                    {

                        foreach (ReportParameter param in typedArgs.ReportStartInfo.Parameters)
                        {
                            // For example, with the setting "order" and an item culture of de-DE,
                            // the value becomes "DE-DE". Otherwise the UI culture is used,
                            // uppercased in the same way.
                            if (param.Name == "@Sprache")
                            {
                                if (g_orderReportLanguage == "order")
                                {
                                    param.Value = item.Culture.Name.ToUpper();
                                }
                                else
                                {
                                    param.Value = localization.CurrentCultureUI.ToString().ToUpper();
                                }
                            }
                        }


                        // The loader's result is cast to DataSetReportDatasource; a loader that
                        // returns any other datasource type throws InvalidCastException, which the
                        // catch below handles.
                        DataSetReportDatasource datasource = (DataSetReportDatasource)loader.Load(item.Load());
                        // A new datasource wrapping the loaded DataSet is placed on the shared
                        // argument for OpenReport to read.
                        typedArgs.ReportStartInfo.Datasource = new DataSetReportDatasource(datasource.Data);

                        ICommandProviderService commandProviderService = ServiceManager.Current.GetService<ICommandProviderService>();

                        typedArgs.CurrentItem = item.ID;
                        typedArgs.CurrentItemText = item.CustomerName;
                        commandProviderService.Execute("OpenReport", typedArgs);
                    }
                    catch (Exception ex)
                    {
                        // The first failing item ends the whole run; later items are not printed.
                        // The finally block still closes the progress form.
                        Exceptions.Handle(ex, "Error printing order");

                        return null;
                    }

                    i++;
                    // For example, with 3 items, integer division gives 33 after the first, 66
                    // after the second and 100 after the third.
                    progressForm.ProgressStep = i * 100 / items.Length;
                }

                return null;
            }
            finally
            {
                progressForm.Close();
                progressForm.Dispose();
            }
        }


        public override Type ArgumentType
        {
            get { return typeof(PrintInspectionReportCommandArgument); }
        }

        #region overrides

        public override Type ResultType
        {
            get { return (typeof(OpenReportCommandResult)); }
        }
        #endregion
    }
}
