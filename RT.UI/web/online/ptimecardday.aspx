<%@ Page Language="C#" AutoEventWireup="true" Inherits="prirorel.RemoteTechWS.ptimecardday" %>
<%@ Register TagPrefix="rt" Namespace="WebControls.Controls" Assembly="RT.WebControls" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title></title>
</head>
<body>
    <form id="form1" runat="server">
        <rt:pTitlebar ID="PTitlebar1" runat="server" />
        <div><asp:Label ID="lblPayPeriodLabel" runat="server" /> <asp:Label ID="lblPayPeriod" runat="server" /></div>
        <div><asp:Label ID="lblDateLabel" runat="server" /> <asp:Label ID="lblDate" runat="server" /></div>
        <div><asp:Label ID="lblBusinessHoursLabel" runat="server" /> <asp:Label ID="lblBusinessHours" runat="server" /></div>
        <div><asp:Label ID="lblPaidLabel" runat="server" /> <asp:Label ID="lblPaid" runat="server" /></div>
        <div><asp:Label ID="lblUnpaidLabel" runat="server" /> <asp:Label ID="lblUnpaid" runat="server" /></div>
        <div><asp:Label ID="lblTotalHoursLabel" runat="server" /> <asp:Label ID="lblTotalHours" runat="server" /></div>
        <div><asp:Label ID="lblNotesLabel" runat="server" /> <asp:Label ID="lblNotes" runat="server" /></div>
        <div><asp:Button ID="btnPrev" runat="server" OnClick="btnPrev_Click" CausesValidation="false" /> <asp:Button ID="btnNext" runat="server" OnClick="btnNext_Click" CausesValidation="false" /></div>
        <div><rt:pListControl ID="lstTimeList" runat="server" /></div>
        <div><asp:Label ID="Label3" runat="server" /> <rt:ThreePartTimePicker ID="tpStart" runat="server" /></div>
        <div><asp:Label ID="Label1" runat="server" /> <rt:ThreePartTimePicker ID="tpEnd" runat="server" /> <asp:CustomValidator ID="EndTimeCompareValidator" runat="server" OnServerValidate="ServerValidateDates" /></div>
        <div><asp:Label ID="Label2" runat="server" /> <asp:DropDownList ID="ddlActivityCode" runat="server" /> <asp:RequiredFieldValidator ID="ActivityCodeValidator" runat="server" ControlToValidate="ddlActivityCode" InitialValue="0" /></div>
        <div><asp:Button ID="btnQuickAdd" runat="server" OnClick="btnQuickAdd_Click" /> <asp:Button ID="btnAdd" runat="server" OnClick="btnAdd_Click" CausesValidation="false" /></div>
        <div><asp:Button ID="btnCancel" runat="server" OnClick="btnCancel_Click" CausesValidation="false" /></div>
    </form>
</body>
</html>
