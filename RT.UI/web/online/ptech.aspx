<%@ Page Language="C#" AutoEventWireup="true" Inherits="prirorel.RemoteTechWS.ptech" %>
<%@ Register TagPrefix="rt" Namespace="WebControls.Controls" Assembly="RT.WebControls" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title></title>
</head>
<body>
    <form id="form1" runat="server">
        <rt:pTitlebar ID="PTitlebar1" runat="server" />
        <div><asp:Label ID="Label2" runat="server" /> <asp:Label ID="lblTechnician" runat="server" /></div>
        <div><asp:Label ID="Label1" runat="server" /> <rt:DropDownListWithGroups ID="ddlTechnicians" runat="server" /></div>
        <div><asp:Button ID="btnCancel" runat="server" OnClick="btnCancel_Click" /> <asp:Button ID="btnOK" runat="server" OnClick="btnOK_Click" /></div>
    </form>
</body>
</html>
