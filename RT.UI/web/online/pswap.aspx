<%@ Page Language="C#" AutoEventWireup="true" Inherits="prirorel.RemoteTechWS.pswap" %>
<%@ Register TagPrefix="rt" Namespace="WebControls.Controls" Assembly="RT.WebControls" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title></title>
</head>
<body>
    <form id="form1" runat="server">
        <rt:pTitlebar ID="PTitlebar1" runat="server" />
        <div><asp:Label ID="Label2" runat="server" /> <rt:TextBox2 ID="txtPartNumber" runat="server" /> <asp:Button ID="btnFindPart" runat="server" OnClick="btnFindPart_Click" /></div>
        <div><asp:Button ID="btnCancel" runat="server" OnClick="btnCancel_Click" /> <asp:Button ID="btnOK" runat="server" OnClick="btnOK_Click" /></div>
    </form>
</body>
</html>
