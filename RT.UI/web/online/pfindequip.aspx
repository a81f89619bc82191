<%@ Page Language="C#" AutoEventWireup="true" Inherits="prirorel.RemoteTechWS.pfindequip" %>
<%@ Register TagPrefix="rt" Namespace="WebControls.Controls" Assembly="RT.WebControls" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title></title>
</head>
<body>
    <form id="form1" runat="server">
        <rt:pTitlebar ID="PTitlebar1" runat="server" />
        <div><asp:TextBox ID="txtSearch" runat="server" /> <asp:Button ID="btnSearch" runat="server" OnClick="btnSearch_Click" /></div>
        <div><asp:CheckBox ID="chkHostOnly" runat="server" /></div>
        <div><asp:CheckBox ID="chkLocationRemarks" runat="server" /></div>
        <div><asp:Button ID="btnCancel" runat="server" OnClick="btnCancel_Click" /></div>
    </form>
</body>
</html>
