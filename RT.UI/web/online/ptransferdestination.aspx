<%@ Page Language="C#" AutoEventWireup="true" Inherits="prirorel.RemoteTechWS.ptransferdestination" %>
<%@ Register TagPrefix="rt" Namespace="WebControls.Controls" Assembly="RT.WebControls" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title></title>
</head>
<body>
    <form id="form1" runat="server">
        <rt:pTitlebar ID="PTitlebar1" runat="server" />
        <div><asp:Label ID="lblSourceWarehouse" runat="server" /> <asp:Label ID="lblSourceWarehouseValue" runat="server" /></div>
        <div><asp:Label ID="lblSourceBin" runat="server" /> <asp:Label ID="lblSourceBinValue" runat="server" /></div>
        <div><asp:Label ID="lblDestinationWarehouse" runat="server" /> <asp:TextBox ID="txtDestinationWarehouse" runat="server" /></div>
        <div><asp:Label ID="lblDestinationBin" runat="server" /> <asp:TextBox ID="txtDestinationBin" runat="server" /> <asp:Button ID="btnFindDestinationBin" runat="server" OnClick="btnFindDestinationBin_Click" /></div>
        <div><asp:Button ID="btnCancel" runat="server" OnClick="btnCancel_Click" /> <asp:Button ID="btnContinue" runat="server" OnClick="btnContinue_Click" /></div>
    </form>
</body>
</html>
