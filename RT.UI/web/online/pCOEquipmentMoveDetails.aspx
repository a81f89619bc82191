<%@ Page Language="C#" AutoEventWireup="true" Inherits="prirorel.RemoteTechWS.pCOEquipmentMoveDetails" %>
<%@ Register TagPrefix="rt" Namespace="WebControls.Controls" Assembly="RT.WebControls" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title></title>
</head>
<body>
    <form id="form1" runat="server">
        <rt:pTitlebar ID="PTitlebar1" runat="server" />
        <div><rt:pListControl ID="lstEqDetails" runat="server" /></div>
        <div><asp:Button ID="btnAddEqDetail" runat="server" OnClick="btnAddEqDetail_Click" /> <asp:Button ID="btnCompleted" runat="server" OnClick="btnCompleted_Click" /></div>
    </form>
</body>
</html>
