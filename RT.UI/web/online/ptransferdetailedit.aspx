<%@ Page Language="C#" AutoEventWireup="true" Inherits="prirorel.RemoteTechWS.ptransferdetailedit" %>
<%@ Register TagPrefix="rt" Namespace="WebControls.Controls" Assembly="RT.WebControls" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title></title>
</head>
<body>
    <form id="form1" runat="server">
        <rt:pTitlebar ID="PTitlebar1" runat="server" />
        <div><asp:Label ID="lblItemLabel" runat="server" /> <asp:Label ID="lblItem" runat="server" /></div>
        <div><asp:Label ID="lblDescriptionLabel" runat="server" /> <asp:Label ID="lblDescription" runat="server" /></div>
        <div><asp:Label ID="lblCategoryLabel" runat="server" /> <asp:Label ID="lblCategory" runat="server" /></div>
        <div><asp:Label ID="lblQuantityLabel" runat="server" /> <asp:TextBox ID="txtQuantity" runat="server" /></div>
        <div><asp:Label ID="lblSerialNumberLabel" runat="server" /> <asp:TextBox ID="txtSerialNumber" runat="server" /> <asp:Button ID="btnFindSerialNumber" runat="server" OnClick="btnFindSerial_Click" /></div>
        <div><asp:CheckBox ID="chkDelete" runat="server" /></div>
        <div><asp:Button ID="btnCancel" runat="server" OnClick="btnCancel_Click" /> <asp:Button ID="btnOK" runat="server" OnClick="btnOK_Click" /></div>
    </form>
</body>
</html>
