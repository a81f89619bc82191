<%@ Page Language="C#" AutoEventWireup="true" Inherits="prirorel.RemoteTechWS.pfindbin" %>
<%@ Register TagPrefix="rt" Namespace="WebControls.Controls" Assembly="RT.WebControls" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title></title>
</head>
<body>
    <form id="form1" runat="server">
        <rt:pTitlebar ID="PTitlebar1" runat="server" />
        <div><asp:TextBox ID="txtBinNumber" runat="server" /> <asp:Button ID="btnSearch" runat="server" OnClick="btnSearch_Click" /></div>
        <div><asp:Button ID="btnCancel" runat="server" OnClick="btnCancel_Click" /></div>
    </form>
</body>
</html>
