<%@ Page Language="C#" Inherits="WebApp.Example.ExamplePage" %>
<%@ Register TagPrefix="ko" Namespace="WebApp.KnockoutControls" Assembly="WebApp.KnockoutControls" %>
<!DOCTYPE html>
<html>
<head><title>eCert WebApp example</title></head>
<body>
  <form id="form1" runat="server">
    <ko:KoMultiToolbar ID="T" runat="server" />
    <ko:KoPanel ID="pnlInspection" runat="server">
      <ko:KoTextBox ID="txtName" DataMember="Inspection.Name" runat="server" />
      <ko:KoNumeric ID="numPoints" DataMember="Inspection.Points" runat="server" />
      <ko:KoDate ID="dtpDue" DataMember="Inspection.Due" runat="server" />
      <ko:KoDropDown ID="ddlFarm" DataMember="Inspection.FK_Farm" DataItemMember="Farm.PK_Farm,Name" runat="server" />
      <ko:KoCheckBox ID="chkDone" DataMember="Inspection.Done" runat="server" />
      <ko:KoLabel ID="lblName" DataMember="Inspection.Name" runat="server" />
      <ko:KoButton ID="btnSave" Text="Save" runat="server" />
    </ko:KoPanel>
    <ko:NigGrid ID="grdMeasures" DataMember="Measure" UseUserSettings="false" Paging="true" PagingRemote="true" PagingPageSize="3" runat="server" />
  </form>
</body>
</html>
