<%@ Page Language="C#" AutoEventWireup="true" Inherits="prirorel.RemoteTechWS.plabor" %>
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
        <asp:Panel ID="pnlAddLabor" runat="server">
        <div><asp:Button ID="btnDispatch" runat="server" OnClick="btnDispatch_Click" /> <asp:TextBox ID="txtDispatch" runat="server" /></div>
        <div><asp:Button ID="btnArrive" runat="server" OnClick="btnArrive_Click" /> <asp:TextBox ID="txtArrival" runat="server" /></div>
        <div><asp:Button ID="btnDepart" runat="server" OnClick="btnDepart_Click" /> <asp:TextBox ID="txtDeparture" runat="server" /></div>
        <div><asp:Button ID="btnQuickAddLabor" runat="server" OnClick="btnQuickAddLabor_Click" /></div>
        </asp:Panel>
        <div><rt:pListControl ID="lstLabor" runat="server" /></div>
    </form>
</body>
</html>
