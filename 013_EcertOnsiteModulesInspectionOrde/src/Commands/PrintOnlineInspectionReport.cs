/*
 * Creates server-side reports for selected inspection orders, uploading each order first. After
 * checking for a reporting service and a successful login, it asks the user for a report
 * configuration per item and stores each choice in a dictionary keyed by item. A second loop loads
 * each order, uploads its data, then commits and saves it. It copies that item's configuration
 * into the shared ReportStartInfo, marked online, replaces the parameters, and runs the
 * "OpenReport" command. A progress form follows the loop and is closed in finally. Upload failures
 * are shown to the user and rethrown; report failures are handled and end the run.
 */
using System;
using System.Collections.Generic;
using Ecert.Onsite.Core;
using Ecert.Onsite.Core.Commands;
using Ecert.Onsite.Core.Commands.Reporting;
using Ecert.Onsite.Core.Data;
using Ecert.Onsite.Core.Data.Classes;
using Ecert.Onsite.Core.Services;
using Ecert.Onsite.Core.Services.Reporting;
using Ecert.Onsite.DocumentBase;
using Ecert.Onsite.Modules.InspectionOrder.ReportDatasources;
using Ecert.Onsite.UI;
using System.Windows.Forms;
using ValnoVio.Shared;

namespace Ecert.Onsite.Modules.InspectionOrder.Commands
{
    public class PrintOnlineInspectionReport : Command
    {
        public override CommandResult Execute(CommandArgument args)
        {
            PrintInspectionReportCommandArgument typedArgs = (PrintInspectionReportCommandArgument)args;

            if (!ServiceManager.Current.ContainsService<IReportingService>())
            {
                return null;
            }

            ILocalizationService localization = ServiceManager.Current.GetService<ILocalizationService>();

            IRuntimeService runtimeService = ServiceManager.Current.GetService<IRuntimeService>();

            // A null result from the login request ends the command before any dialog or upload.
            if (runtimeService.RequestLogin(false) == null)
            {
                return null;
            }

            InspectionOrderStorageItem[] items = typedArgs.Items;

            Dictionary<InspectionOrderStorageItem, ReportConfiguration> selectedConfigurations =
                new Dictionary<InspectionOrderStorageItem, ReportConfiguration>();

            foreach (InspectionOrderStorageItem item in items)
            {
                try
                {
                    // Each item gets its own selection dialog, so items can use different reports.
                    using (
                        ReportSelectionForm form = new ReportSelectionForm(new InspectionOrderStorageItem[] { item }, true)
                        )
                    {
                        // If the form reports no reports, the dialog is skipped and its
                        // SelectedConfiguration is stored unchanged. Cancelling any dialog aborts
                        // the whole command before anything is uploaded.
                        if (form.HasReports && form.ShowDialog() == DialogResult.Cancel)
                        {
                            return null;
                        }

                        // Dictionary.Add throws ArgumentException if the same item appears twice
                        // in items; the catch below shows that message and returns null.
                        selectedConfigurations.Add(item, form.SelectedConfiguration);
                    }
                }
                catch (Exception ex)
                {
                    Utils.ShowError(ex.Message);
                    return null;
                }
            }

            IReportingService reportingService = ServiceManager.Current.GetService<IReportingService>();
            
            ISystemSettingsService g_SystemSettingService = ServiceManager.Current.GetService<ISystemSettingsService>();
            ProgressForm progressForm = new ProgressForm();
            progressForm.ShowProgressAll = false;
            progressForm.OperationStep = "Opening reports...";
            progressForm.Title = "Opening reports";
            progressForm.StartupLocation = ProgressFormLocation.Center;
            progressForm.ProgressStep = 0;
            progressForm.Show((Form)runtimeService);
            progressForm.Refresh();
            Application.DoEvents();

            typedArgs.ProgressForm = progressForm;

            try
            {
                
                // The setting defaults to "App"; only "order" makes the language parameter follow
                // each order's culture.
                String orderReportLanguage = g_SystemSettingService.GetSetting<string>("Onsite.DefaultReportLanguage", "App").ToLower();

                int i = 0;
                foreach (InspectionOrderStorageItem item in items)
                {
                    
                    progressForm.Title = item.CustomerName;

                    if (progressForm.Canceled)
                    {
                        break;
                    }

                    progressForm.OperationStep = "Uploading data of " + item.CustomerName;

                    Ecert.Onsite.Core.Data.Classes.InspectionOrder order = InspectionOrderStorage.Instance.Load(item.ID);
                    // The order is loaded from local storage and its stored data set is sent to
                    // the server before the report is created.
                    UploadResult result = runtimeService.Loader.UploadOrder(order.IDKonzertSammelauftrag,
                                                                            order.Storage.Data, true, false);
                    if (!result.Success)
                    {
                        // A failed upload throws out of the loop to the outer catch, which shows
                        // the message and rethrows to the caller. The finally block still closes
                        // the progress form.
                        throw result.Error;
                    }

                    // Local changes are committed and saved only after the server accepted the
                    // upload.
                    order.CommitChanges();
                    order.Save();

                    try
                    {

                        // The lookup finds the configuration chosen for this item in the first
                        // loop.
                        ReportConfiguration config = selectedConfigurations[item];

                        typedArgs.ReportStartInfo.ReportId = config.PK_Document;
                        typedArgs.ReportStartInfo.Reportname = config.Filename;
                        typedArgs.ReportStartInfo.Subject = config.Subject;
                        typedArgs.ReportStartInfo.FilemanagerFormKey = config.FilemanagerFormKey;
                        typedArgs.ReportStartInfo.Systemfileart = config.Systemfileart;
                        typedArgs.ReportStartInfo.IsOnline = true;


                        // The argument object is reused for every item, so without Clear each
                        // item's parameters would pile up on top of the previous ones.
                        typedArgs.ReportStartInfo.Parameters.Clear();
                        typedArgs.ReportStartInfo.Parameters.AddRange(config.Parameters);




                        foreach (ReportParameter param in typedArgs.ReportStartInfo.Parameters)
                        {
                            if (param.Name == "@Sprache")
                            {
                                if (orderReportLanguage == "order")
                                {
                                    param.Value = item.Culture.Name.ToUpper();
                                }
                                else
                                {
                                    param.Value = localization.CurrentCultureUI.ToString().ToUpper();
                                }
                            }
                            else if (param.Name == "@PK_KonZertAuftrag")
                            {
                                // The order id parameter receives the item's ID, so the server
                                // report is bound to this order.
                                param.Value = item.ID;
                            }
                        }


                        progressForm.OperationStep = "Creating report on server";
                        ICommandProviderService commandProviderService =
                            ServiceManager.Current.GetService<ICommandProviderService>();

                        typedArgs.CurrentItem = item.ID;
                        typedArgs.CurrentItemText = item.CustomerName;

                        CommandResult res = commandProviderService.Execute("OpenReport", typedArgs);
                        // A failed OpenReport result is handled but the loop continues; an
                        // exception instead ends the run in the catch below.
                        if (!res.Success)
                        {
                            Exceptions.Handle(res.Exception, "Error printing order");
                        }
                    }

                    catch (Exception ex)
                    {
                        Exceptions.Handle(ex, "Error printing order");
                        return null;
                    }

                    i++;
                    // For example, with 4 items the step goes 25, 50, 75, 100.
                    progressForm.ProgressStep = i * 100 / items.Length;
                }

                return null;
            }
            catch (Exception ex)
            {
                Utils.ShowError(ex.Message);
                // Shows the message, then passes the exception on to the caller of Execute.
                throw ex;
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
