<%@ Page Language="C#" AutoEventWireup="true" Inherits="prirorel.RemoteTechWS.ptransferdetails" %>
<%@ Register TagPrefix="rt" Namespace="WebControls.Controls" Assembly="RT.WebControls" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title></title>
</head>
<body>
    <form id="form1" runat="server">
        <rt:pTitlebar ID="PTitlebar1" runat="server" />
        <div><asp:Label ID="lblSource" runat="server" /></div>
        <div><asp:Label ID="lblDestination" runat="server" /></div>
        <div><asp:TextBox ID="txtPartNumber" runat="server" /> <asp:Button ID="btnFindPart" runat="server" OnClick="btnFindPart_Click" /></div>
        <div><asp:TextBox ID="txtQuantity" runat="server" /> <asp:Button ID="btnQuickAddPart" runat="server" /></div>
        <div><rt:pListControl ID="lstParts" runat="server" /></div>
        <div><asp:Button ID="btnCancel" runat="server" OnClick="btnCancel_Click" /> <asp:Button ID="btnTransfer" runat="server" OnClick="btnTransfer_Click" /></div>
    </form>
</body>
</html>
