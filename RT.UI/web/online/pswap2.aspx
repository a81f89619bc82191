<%@ Page Language="C#" AutoEventWireup="true" Inherits="prirorel.RemoteTechWS.pswap2" %>
<%@ Register TagPrefix="rt" Namespace="WebControls.Controls" Assembly="RT.WebControls" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title></title>
</head>
<body>
    <form id="form1" runat="server">
        <rt:pTitlebar ID="PTitlebar1" runat="server" />
        <div><asp:Label ID="Label1" runat="server" /> <asp:Label ID="lblItem" runat="server" /></div>
        <div><asp:Label ID="Label2" runat="server" /> <asp:Label ID="lblDescription" runat="server" /></div>
        <div><asp:Label ID="Label5" runat="server" /> <asp:Label ID="lblCategory" runat="server" /></div>
        <div><asp:Label ID="Label3" runat="server" /> <asp:TextBox ID="txtQuantity" runat="server" /></div>
        <div><asp:Label ID="Label4" runat="server" /> <asp:TextBox ID="txtSerialNumber" runat="server" /> <asp:Button ID="btnFindSerial" runat="server" OnClick="btnFindSerial_Click" /></div>
        <div><asp:Button ID="btnCancel" runat="server" OnClick="btnCancel_Click" /> <asp:Button ID="btnOK" runat="server" OnClick="btnOK_Click" /></div>
    </form>
</body>
</html>
