<%@ Page Language="C#" AutoEventWireup="true" Inherits="prirorel.RemoteTechWS.pequipexchange" %>
<%@ Register TagPrefix="rt" Namespace="WebControls.Controls" Assembly="RT.WebControls" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title></title>
</head>
<body>
    <form id="form1" runat="server">
        <rt:pTitlebar ID="PTitlebar1" runat="server" />
        <div><rt:pMenu ID="PMenu1" runat="server" /></div>
        <div><asp:TextBox ID="txtEquipmentNumber" runat="server" /> <asp:Button ID="btnFindEquipment" runat="server" OnClick="btnFindEquipment_Click" /> <asp:Button ID="btnQuickAddEquipment" runat="server" OnClick="btnQuickAddEquipment_Click" /></div>
        <div><rt:pListControl ID="lstEquipments" runat="server" /></div>
        <div><asp:Label ID="lblWarningMsg" runat="server" /></div>
    </form>
</body>
</html>
