<%@ Page Language="C#" AutoEventWireup="true" Inherits="prirorel.RemoteTechWS.pinventorymenu" %>
<%@ Register TagPrefix="rt" Namespace="WebControls.Controls" Assembly="RT.WebControls" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title></title>
</head>
<body>
    <form id="form1" runat="server">
        <rt:pTitlebar ID="PTitlebar1" runat="server" />
        <div><asp:Label ID="lblType" runat="server" /> <asp:DropDownList ID="ddlType" runat="server" /></div>
        <div><asp:Button ID="btnCancel" runat="server" OnClick="btnCancel_Click" /> <asp:Button ID="btnContinue" runat="server" OnClick="btnContinue_Click" /></div>
    </form>
</body>
</html>
