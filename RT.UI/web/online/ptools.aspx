<%@ Page Language="C#" AutoEventWireup="true" Inherits="prirorel.RemoteTechWS.ptools" %>
<%@ Register TagPrefix="rt" Namespace="WebControls.Controls" Assembly="RT.WebControls" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title></title>
</head>
<body>
    <form id="form1" runat="server">
        <rt:pTitlebar ID="PTitlebar1" runat="server" />
        <div><asp:Button ID="btnPartsLookup" runat="server" OnClick="btnPartsLookup_Click" /></div>
        <div><asp:Button ID="btnCallSearch" runat="server" OnClick="btnCallSearch_Click" /></div>
        <div><asp:Button ID="btnInventory" runat="server" OnClick="btnInventory_Click" /></div>
        <div><asp:Button ID="btnFaxTest" runat="server" OnClick="btnFaxTest_Click" /></div>
        <div><asp:Button ID="btnCreateCall" runat="server" OnClick="btnCreateCall_Click" /></div>
        <div><asp:Button ID="btnRequestInfo" runat="server" OnClick="btnRequestInfo_Click" /></div>
        <div><asp:Button ID="btnChangeOrder" runat="server" OnClick="btnChangeOrder_Click" /></div>
        <div><asp:Button ID="btnTimeEntry" runat="server" OnClick="btnTimeEntry_Click" /></div>
        <div><asp:Button ID="btnAdmin" runat="server" OnClick="btnAdmin_Click" /></div>
        <div><asp:Button ID="btnChangePassword" runat="server" OnClick="btnChangePassword_Click" /></div>
        <div><asp:Button ID="btnClearCache" runat="server" OnClick="btnClearCache_Click" /></div>
        <div><asp:Button ID="btnClose" runat="server" OnClick="btnClose_Click" /></div>
        <div><a href="<%= RemoteTechHelpUrl %>"><%= RT.Localization.Strings.HELP %></a></div>
    </form>
</body>
</html>
