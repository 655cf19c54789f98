/*
 * Builds the JSON reply to an Ajax request and writes it to the ASP.NET response. Callers set
 * Status and add actions (model, grid, dialog, message, navigation), and each add re-sorts the
 * action list by SortIndex, so the client receives actions in index order rather than call order.
 * Most public helpers end by calling SendAndEnd, which serializes this object with Newtonsoft.Json
 * and ends the HTTP response. Helpers with a doFinish, sendAndEnd or endRequest flag set to false
 * only queue, so several actions can be collected before one final send. The request, when given,
 * decides whether dirty states are reset after save-like page buttons.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Text;
using System.Web;
using Midetec.Core.Data;
using Newtonsoft.Json;
using WebApp.ControlModel;
using WebApp.ControlModel.EventArgs;
using WebApp.ControlModel.Interfaces;
using WebApp.KnockoutControls.KnockoutSerializer;

namespace WebApp.KnockoutControls.Protokoll
{
    [DataContract(IsReference = false)]
    public class AjaxResponse : IDisposable
    {
        /// <summary>
        /// Button sets for Messagebox; the chosen value travels in AjaxMessageboxAction.Buttons.
        /// </summary>
        public enum MessageboxButtons
        {
            //Yes, No and Cancel buttons
            YesNoCancel = 0,
            //Yes and No buttons
            YesNo = 1,
            //OK and Cancel buttons
            OkCancel = 2,
            // Press OK to continue.
            Ok = 3
        }

        /// <summary>
        /// Target of OnlySend and SendAndEnd; Dispose sets it to null, so a send after Dispose
        /// throws NullReferenceException.
        /// </summary>
        private HttpResponse _response;
        /// <summary>
        /// Read only for the clicked page button; when null, the page-button dirty reset never
        /// fires unless forced.
        /// </summary>
        private AjaxRequest _AjaxRequest;

        public AjaxResponse(HttpResponse response, AjaxRequest request = null)
        {
            // Status starts as NotSet; every sending helper sets it first, SendErrorAndEnd to
            // Error and the others to OK, while OnlySend and SendAndEnd leave it as it is.
            Status = ReponseStatusEnum.NotSet;
            _response = response;
            _AjaxRequest = request;

            // Without a request the transfer key stays null, and the page-button checks below
            // treat no page button as clicked.
            if (request != null)
                TransferKey = request.TransferKey;

        }

        [DataMember(Name = "transferKey", IsRequired = true)]
        public string TransferKey { get; set; }

        [DataMember(Name = "status", IsRequired = true)]
        public ReponseStatusEnum Status { get; set; }

        [DataMember(Name = "error", EmitDefaultValue = false, IsRequired = false)]
        public string Error { get; set; }

        [DataMember(Name = "info", EmitDefaultValue = false, IsRequired = false)]
        public string Info { get; set; }

        [DataMember(Name = "warning", EmitDefaultValue = false, IsRequired = false)]
        public string Warning { get; set; }

        [DataMember(Name = "hint", EmitDefaultValue = false, IsRequired = false)]
        public string Hint { get; set; }

        [DataMember(Name = "autoHideMsg", EmitDefaultValue = false, IsRequired = false)]
        public bool AutoHideMessage { get; set; }

        /// <summary>
        /// Serialized from a fresh array copy of the private list; the setter is empty, so any
        /// value assigned through it is discarded.
        /// </summary>
        [DataMember(Name = "actions", EmitDefaultValue = false, IsRequired = false)]
        public AjaxResponseAction[] Actions
        {
            get { return actions.ToArray(); }
            private set { }
        }

        /// <summary>
        /// Kept in SortIndex order by AddAction; List.Sort is not stable, so actions with equal
        /// SortIndex may not keep the order they were added in.
        /// </summary>
        private List<AjaxResponseAction> actions = new List<AjaxResponseAction>();

        public void ClearActions()
        {
            actions.Clear();
        }

        /// <summary>
        /// Queues the dirty-only part of the model's serializable data as an updateModel action
        /// (index 20), addressed to the parent node's control ClientID, or to null when the model
        /// has no parent. A clean-state action may follow for save-like page buttons; with doFinish
        /// the response is sent with status OK.
        /// </summary>
        public void UpdateModel(IWebAppControlModelNode model, bool doFinish = true)
        {
            var ret = model.CollectSerializableData(new SerializableDataEventArgs() { RequestMode = SerializableDataMode.DirtyOnly });
            string id = null;
            if (model.ParentModelNode != null)
            {
                id = model.ParentModelNode.WebControl.ClientID;
            }

            AddAction(new AjaxUpdateKoModelAction(id, ret));
            // wenn speichern/übernehmen/commit geklickt wird alle Dirty-States von gespiced zurücksetzen (die eingelesenen Controls sind Clean)
            AddDirtyActionAfterPageButtonClicked(id, model);


            if (doFinish)
            {
                Status = ReponseStatusEnum.OK;
                SendAndEnd();
            }
        }

        /// <summary>
        /// Queues AjaxSetDirtyAction(false) for controlId when the request's page button is
        /// Uebernehmen, Speichern or Laden, or when forceNotDirty is set, even without a request. A
        /// non-null model must also track dirty state; a null model always qualifies, so the
        /// CloseDialog call with null, null, true always queues the reset.
        /// </summary>
        private void AddDirtyActionAfterPageButtonClicked(string controlId, IWebAppControlModelNode model, bool forceNotDirty = false)
        {
            if ((_AjaxRequest != null
                && (_AjaxRequest.PageButtonEnum == Interfaces.PageButtonsEnum.Uebernehmen
                || _AjaxRequest.PageButtonEnum == Interfaces.PageButtonsEnum.Speichern
                || _AjaxRequest.PageButtonEnum == Interfaces.PageButtonsEnum.Laden))
                | forceNotDirty)
            {
                if ((model != null && model.IsTrackDirty()) || model == null)
                {
                    AddAction(new AjaxSetDirtyAction(false, controlId));
                }
            }
        }

        public void SetDirty(IWebAppControlModelNode model, bool isDirty = true, bool doFinish = false, int sortIndex = 90)
        {
            // Addresses the action by the control's ID, not its ClientID; a null model gives a
            // null id.
            var setDirty = new AjaxSetDirtyAction(isDirty, model == null ? null : model.WebControl.ID);
            // Only a sortIndex other than 90 replaces the index the action was constructed with.
            if (sortIndex != 90)
            { // um nach einem UpdateGrid einen Setdirty machen zu können, muss die Sortierung höher sein !!!
                setDirty.SortIndex = sortIndex;
            }

            AddAction(setDirty);
            
            if (doFinish)
            {
                Status = ReponseStatusEnum.OK;
                SendAndEnd();
            }
        }

        /// <summary>
        /// Queues an action that carries nothing but its name, at the default index 99.
        /// </summary>
        public void AddAction(string name)
        {
            actions.Add(new AjaxResponseAction(name));
            actions.Sort();
        }

        public void AddAction(AjaxResponseAction action)
        {
            actions.Add(action);
            actions.Sort();
        }

        /// <summary>
        /// Zeigt eine Alertbox mit dem Text message einmalig an.
        /// </summary>
        /// <param name="message"></param>
        /// <param name="sendAndEnd"></param>
        public void ShowAlertMessage(String message, bool sendAndEnd = true)
        {
            Status = ReponseStatusEnum.OK;
            AddAction(new AjaxShowAlertAction(message));
            if (sendAndEnd) SendAndEnd();
        }

        /// <summary>
        /// Always ends the response; the confirm key, action data and postback flag travel with the
        /// confirm action.
        /// </summary>
        public void Confirm(string msg, string confirmKey = null, string actionData = null, bool postbackWhenNotConfirmed = false)
        {
            Status = ReponseStatusEnum.OK;
            AddAction(new AjaxConfirmAction(msg)
            {
                Key = confirmKey,
                ActionData = actionData,
                PostbackWhenNotConfirmed = postbackWhenNotConfirmed
            });
            SendAndEnd();
        }

        /// <summary>
        /// Like Confirm but with a selectable button set; it also ends the response at once.
        /// </summary>
        public void Messagebox(string msg, string confirmKey, MessageboxButtons buttons = MessageboxButtons.YesNoCancel, string actionData = null)
        {
            Status = ReponseStatusEnum.OK;
            AddAction(new AjaxMessageboxAction(msg) { Key = confirmKey, ActionData = actionData, Buttons = buttons });
            SendAndEnd();
        }

        public void ShowInfo(string infoMsg, string popUpTitle, bool sendAndEnd = true)
        {
            Status = ReponseStatusEnum.OK;
            AddAction(new AjaxShowInfoAction(infoMsg, popUpTitle));
            if (sendAndEnd) SendAndEnd();
        }

        public void HardReload()
        {
            Status = ReponseStatusEnum.OK;
            var react = new AjaxResponseAction("hardReload");
            // 999 sorts the reload after every other action type shown here, including a redirect
            // at 100.
            react.SortIndex = 999;
            AddAction(react);
            SendAndEnd();

        }

        public void Redirect(string url)
        {
            Status = ReponseStatusEnum.OK;
            AddAction(new AjaxRedirectAction(url));
            SendAndEnd();
        }

        /// <summary>
        /// Queues a download at index 90; with endRequest false further actions can be added before
        /// the send.
        /// </summary>
        public void OpenFile(string url, bool endRequest=true, bool showWaitCursor = false, string iframeId = null)
        {
            Status = ReponseStatusEnum.OK;
            AddAction(new AjaxDownLoadFileAction(url, showWaitCursor, iframeId));
            if (endRequest)
            {
                SendAndEnd();
            }
        }

        public void UpdateChart(string div, string data, string categoryData, bool sendAndEnd = true)
        {
            Status = ReponseStatusEnum.OK;
            AddAction(new AjaxUpdateChartAction(div, data, categoryData));
            if (sendAndEnd) SendAndEnd();
        }

        /// <summary>
        /// Replaces the whole grid source: serializes the grid data with null values omitted,
        /// forwards any tree output, and sends the grid's SelectedItem as the row to select. A
        /// dirty reset for save-like page buttons is then addressed by the grid's ClientID and
        /// checks the grid's model.
        /// </summary>
        public void UpdateGrid(NigGrid grd, bool holdPaging = false, bool endRequest = true)
        {
            string clientId = grd.ClientID;
            //Erstzung von string.Empty mit StringBuilder().ToString()
            //  Ist nur im Falle von BuildTree erforderlich
            var getDataSourceOptions = new NigGrid.GetDataSourceOptions(false, 0, 10, "", "", false, false, new StringBuilder(), null, null, false, null);

            var gridData = grd.getDataSourceJSON(getDataSourceOptions, NullValueHandling.Ignore);

            // getDataSourceJSON may write tree output into the options' StringBuilder; if the
            // builder is still empty, treeData stays null.
            string treeData = null;
            if (getDataSourceOptions.SbBuildTree.Length > 0)
                treeData = getDataSourceOptions.SbBuildTree.ToString();

            string selectRow = grd.SelectedItem;
            Status = ReponseStatusEnum.OK;
            AddAction(new AjaxUpdateGridAction(clientId, gridData, holdPaging, treeData, selectRow));
            
            AddDirtyActionAfterPageButtonClicked(clientId, grd.Model);

            if (endRequest)
            {
                SendAndEnd();
            }
        }

        /// <summary>
        /// Forwards rows that are already serialized, together with the name of the key column.
        /// </summary>
        public void UpdateGridRows(string gridClientId, string keyColName, string gridData, bool endRequest)
        {
            Status = ReponseStatusEnum.OK;
            AddAction(new AjaxUpdateGridRowsAction(gridClientId, keyColName, gridData));
            if (endRequest)
                SendAndEnd();
        }

        /// <summary>
        /// Builds row data from the grid with the filter applied; unlike UpdateGrid, it passes the
        /// filter and a different flag to GetDataSourceOptions and reads no tree data.
        /// </summary>
        public void UpdateGridRows(NigGrid grd, string pk_ColumnName, string filter, bool endRequest)
        {
            var getDataSourceOptions = new NigGrid.GetDataSourceOptions(false, 0, 10, "", filter, false, false, new StringBuilder(), null, null, true, null);

            var gridData = grd.getDataSourceJSON(getDataSourceOptions, NullValueHandling.Ignore);

            Status = ReponseStatusEnum.OK;
            AddAction(new AjaxUpdateGridRowsAction(grd.ClientID, pk_ColumnName, gridData));
            if (endRequest)
                SendAndEnd();
        }

        /// <summary>
        /// Builds data as in UpdateGridRows but keeps null values in the JSON
        /// (NullValueHandling.Include), and queues a single-row action keyed by pk with optional
        /// edit-cell details.
        /// </summary>
        public void UpdateGridRow(NigGrid grd, Guid pk, string filter, bool endRequest, string editCell = null, string editCellRowPK = null)
        {
            var getDataSourceOptions = new NigGrid.GetDataSourceOptions(false, 0, 10, "", filter, false, false, new StringBuilder(), null, null, true, null);

            var gridData = grd.getDataSourceJSON(getDataSourceOptions, NullValueHandling.Include);

            Status = ReponseStatusEnum.OK;
            AddAction(new AjaxUpdateGridRowAction(grd.ClientID, pk, gridData, editCell, editCellRowPK));
            if (endRequest)
                SendAndEnd();
        }

        public void OpenDialog(string url, string title, int width = 940, int height = 500, bool fullHeight = false, bool fullWidth = false
          , string dialogname = null, bool ensureDataStorage = true, bool openHidden = false, bool closeParentOnX = false
            , bool callParentOnXIfPageButtonUebernehmenUsed = false, bool callOnDialogClosedAfterDialogWasClosed = false
            , string dialogClass = ""
            )
        {
            // Packs the dialog options into an AjaxShowDialogAction and hands it to the overload
            // below, which always ends the response.
            OpenDialog(new AjaxShowDialogAction( url,  title,  width,  height,  fullHeight,  fullWidth
          ,  dialogname ,  ensureDataStorage ,  openHidden,  closeParentOnX
            ,  callParentOnXIfPageButtonUebernehmenUsed,  callOnDialogClosedAfterDialogWasClosed
            , dialogClass));
        }

        public void OpenDialog(AjaxShowDialogAction action)
        {
            Status = ReponseStatusEnum.OK;
            AddAction(action);
            SendAndEnd();
        }

        /// <summary>
        /// Both CloseDialogCallParent overloads build an AjaxCloseDialogAction and defer to
        /// CloseDialog; this one takes the URL as a string.
        /// </summary>
        public void CloseDialogCallParent(string url, bool callParent = false, string resultStr = null, 
            string objectKeyName = null, Interfaces.LookUpParam.ILookUpParameter lp = null
            , bool addDirtyActionAfterPageButtonClicked = true)
        {
            CloseDialog(new AjaxCloseDialogAction(url, callParent, resultStr, objectKeyName, lp), addDirtyActionAfterPageButtonClicked);
        }

        public void CloseDialogCallParent(HttpRequest request, bool callParent = false, string resultStr = null, string objectKeyName = null, Interfaces.LookUpParam.ILookUpParameter lp = null, bool addDirtyActionAfterPageButtonClicked = true)
        {
            // Uri.ToString gives the absolute URL of the current request, including the query
            // string.
            string url = request.Url.ToString( );
            CloseDialog( new AjaxCloseDialogAction(url, callParent, resultStr, objectKeyName, lp), addDirtyActionAfterPageButtonClicked);
        }

        /// <summary>
        /// With the flag set, a forced setDirty(false) with a null control id is queued before the
        /// close action, and the indexes of the two actions then fix the final order. It always
        /// ends the response.
        /// </summary>
        public void CloseDialog(AjaxCloseDialogAction action,  bool addDirtyActionAfterPageButtonClicked = true)
        {
            Status = ReponseStatusEnum.OK;
            if (addDirtyActionAfterPageButtonClicked)
            {
                AddDirtyActionAfterPageButtonClicked(null, null, true);
            }
            AddAction(action);
            SendAndEnd();
        }

        /// <summary>
        /// Always queues the forced dirty reset, then a bare "closeDialog" action at index 99, and
        /// sends.
        /// </summary>
        public void CloseDialog()
        {
            Status = ReponseStatusEnum.OK;
            AddDirtyActionAfterPageButtonClicked(null,null,true);
            AddAction(new AjaxResponseAction("closeDialog"));
            SendAndEnd();
        }

        /// <summary>
        /// The only helper that sets Status to Error; the warning and info variants below send OK
        /// with their own message field. autoHide defaults to true in all three.
        /// </summary>
        public void SendErrorAndEnd(string errormessage = "", bool autoHide = true)
        {
            Error = errormessage;
            Status = ReponseStatusEnum.Error;
            AutoHideMessage = autoHide;
            SendAndEnd();
        }

        public void SendWarningAndEnd(string warningmessage = "", bool autoHide = true)
        {
            Warning = warningmessage;
            Status = ReponseStatusEnum.OK;
            AutoHideMessage = autoHide;
            SendAndEnd();
        }

        public void SendInfoAndEnd(string infomessage = "", bool autoHide = true)
        {
            Info = infomessage;
            Status = ReponseStatusEnum.OK;
            AutoHideMessage = autoHide;
            SendAndEnd();
        }

        /// <summary>
        /// Sends whatever has been queued, with status OK.
        /// </summary>
        public void SendOkAndEnd()
        {
            Status = ReponseStatusEnum.OK;
            SendAndEnd();
        }

        public void OnlySend()
        {
            // Writes this object as JSON to the response output without ending the response.
            // Strings are HTML-escaped, DateTimes are written as UTC, and KoDataJsonConverter is
            // registered for the Knockout data.
            _response.ContentType = "application/json";
            var serializer = new JsonSerializer
            {
                StringEscapeHandling = StringEscapeHandling.EscapeHtml
               ,DateTimeZoneHandling = DateTimeZoneHandling.Utc
            };

            serializer.Converters.Add(KoDataJsonConverter.Instance);
            using (JsonTextWriter writer = new JsonTextWriter(_response.Output))
            {
                serializer.Converters.Add(KoDataJsonConverter.Instance);
                serializer.Serialize(writer, this);
            }

            _response.AddHeader("Cache-Control", "no-cache, no-store, must-revalidate");
            _response.AddHeader("Pragma", "no-cache");
            _response.AddHeader("Expires", "0");

        }

        public void SendAndEnd()
        {
            OnlySend();
            // HttpResponse.End stops request processing, in classic ASP.NET by raising
            // ThreadAbortException, so caller code after a sending helper does not run.
            _response.End();
        }



        public void Dispose()
        {
            // Only drops the references; it neither sends nor ends the response.
            _response = null;
            _AjaxRequest = null;
        }
    }
}
