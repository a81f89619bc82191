<%@ Page Language="C#" AutoEventWireup="true" Inherits="prirorel.RemoteTechWS.pinventoryrequest" %>
<%@ Register TagPrefix="rt" Namespace="WebControls.Controls" Assembly="RT.WebControls" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title></title>
</head>
<body>
    <form id="form1" runat="server">
        <rt:pTitlebar ID="PTitlebar1" runat="server" />
        <div><asp:Label ID="lblDateNeeded" runat="server" /> <asp:TextBox ID="txtDateNeeded" runat="server" /></div>
        <div><asp:Label ID="lblRemarks" runat="server" /> <asp:TextBox ID="txtRemarks" runat="server" TextMode="MultiLine" /></div>
        <div><asp:Label ID="lblPartsNeeded" runat="server" /> <asp:Button ID="btnRemove" runat="server" OnClick="btnRemove_Click" /></div>
        <div><rt:ListBox2 ID="lstPartsNeeded" runat="server" /></div>
        <div><asp:Button ID="btnAddPart" runat="server" OnClick="btnAddPart_Click" /></div>
        <div><asp:TextBox ID="txtNeededPart" runat="server" /> <asp:Button ID="btnFindPart" runat="server" OnClick="btnFindPart_Click" /></div>
        <div><asp:Label ID="lblQty" runat="server" /> <asp:TextBox ID="txtQty" runat="server" /> <asp:Button ID="btnAddPart2" runat="server" OnClick="btnAddPart_Click" /></div>
        <div><asp:Button ID="btnCancel" runat="server" OnClick="btnCancel_Click" /> <asp:Button ID="btnOK" runat="server" OnClick="btnOK_Click" /></div>
    </form>
</body>
</html>
