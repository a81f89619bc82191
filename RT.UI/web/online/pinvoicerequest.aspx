<%@ Page Language="C#" AutoEventWireup="true" Inherits="prirorel.RemoteTechWS.pinvoicerequest" %>
<%@ Register TagPrefix="rt" Namespace="WebControls.Controls" Assembly="RT.WebControls" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title></title>
</head>
<body>
    <form id="frmInvoiceRequest" runat="server">
        <rt:pTitlebar ID="PTitlebar1" runat="server" />
        <div><asp:RadioButton ID="radNone" runat="server" GroupName="InvoiceRequest" /></div>
        <div><asp:RadioButton ID="radEmail" runat="server" GroupName="InvoiceRequest" /> <asp:TextBox ID="txtEmail" runat="server" /></div>
        <div><asp:RadioButton ID="radFax" runat="server" GroupName="InvoiceRequest" /> <asp:TextBox ID="txtFax" runat="server" /></div>
        <div><asp:Button ID="btnOK" runat="server" OnClick="btnOK_Click" /></div>
    </form>
</body>
</html>
