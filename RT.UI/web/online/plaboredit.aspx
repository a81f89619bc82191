<%@ Page Language="C#" AutoEventWireup="true" Inherits="prirorel.RemoteTechWS.plaboredit" %>
<%@ Register TagPrefix="rt" Namespace="WebControls.Controls" Assembly="RT.WebControls" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title></title>
</head>
<body>
    <form id="form1" runat="server">
        <rt:pTitlebar ID="PTitlebar1" runat="server" />
        <div><asp:Label ID="lblTechnicianNameLabel" runat="server" /> <asp:Label ID="lblTechnicianName" runat="server" /></div>
        <div><asp:Label ID="Label2" runat="server" /> <asp:DropDownList ID="ddlActivityCode" runat="server" /></div>
        <div><asp:Button ID="btnDispatch" runat="server" OnClick="btnDispatch_Click" /> <asp:TextBox ID="txtDispatch" runat="server" /></div>
        <div><asp:Button ID="btnArrival" runat="server" OnClick="btnArrival_Click" /> <asp:TextBox ID="txtArrival" runat="server" /></div>
        <div><asp:Button ID="btnDeparture" runat="server" OnClick="btnDeparture_Click" /> <asp:TextBox ID="txtDeparture" runat="server" /></div>
        <div><asp:Label ID="Label1" runat="server" /> <asp:TextBox ID="txtOdoStart" runat="server" /></div>
        <div><asp:Label ID="Label3" runat="server" /> <asp:TextBox ID="txtOdoEnd" runat="server" /></div>
        <div><asp:Label ID="lblRemarks" runat="server" /> <asp:TextBox ID="txtRemarks" runat="server" TextMode="MultiLine" /></div>
        <div><asp:Label ID="lblNotes" runat="server" /> <asp:TextBox ID="txtNotes" runat="server" TextMode="MultiLine" /></div>
        <div><asp:Label ID="lblInterruptions" runat="server" /></div>
        <asp:DataList ID="lstInterruptions" runat="server" OnItemDataBound="lstInterruptions_ItemDataBound" OnItemCommand="lstInterruptions_ItemCommand">
            <ItemTemplate>
                <asp:DropDownList ID="ddlInterruptCode" runat="server" />
                <asp:TextBox ID="txtDescription" runat="server" Text='<%# Eval("Description") %>' />
                <asp:TextBox ID="txtMinutes" runat="server" Text='<%# Eval("Minutes") %>' />
                <asp:Button ID="btnAddInterrupt" runat="server" Text='<%# Eval("BtnText") %>' CommandName='<%# Eval("BtnText") %>' CommandArgument='<%# Eval("DetailID") %>' />
            </ItemTemplate>
        </asp:DataList>
        <div><asp:DropDownList ID="ddlInterrupts" runat="server" /></div>
        <div><asp:CheckBox ID="chkDelete" runat="server" /></div>
        <div><asp:Button ID="btnCancel" runat="server" OnClick="btnCancel_Click" /> <asp:Button ID="btnOK" runat="server" OnClick="btnOK_Click" /></div>
    </form>
</body>
</html>
