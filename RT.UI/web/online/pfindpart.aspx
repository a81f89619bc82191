<%@ Page Language="C#" AutoEventWireup="true" Inherits="prirorel.RemoteTechWS.pfindpart" %>
<%@ Register TagPrefix="rt" Namespace="WebControls.Controls" Assembly="RT.WebControls" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title></title>
</head>
<body>
    <form id="form1" runat="server">
        <rt:pTitlebar ID="PTitlebar1" runat="server" />
        <div><asp:TextBox ID="txtPartNumber" runat="server" /> <asp:Button ID="btnSearch" runat="server" OnClick="btnSearch_Click" /></div>
        <div><asp:CheckBox ID="chkBinLimit" runat="server" /></div>
        <div><asp:CheckBox ID="chkRelatedLimit" runat="server" /></div>
        <div><asp:CheckBox ID="chkAllowedLimit" runat="server" /></div>
        <div><asp:Button ID="btnCancel" runat="server" OnClick="btnCancel_Click" /></div>
    </form>
</body>
</html>
