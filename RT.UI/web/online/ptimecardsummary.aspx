<%@ Page Language="C#" AutoEventWireup="true" Inherits="prirorel.RemoteTechWS.ptimecardsummary" %>
<%@ Register TagPrefix="rt" Namespace="WebControls.Controls" Assembly="RT.WebControls" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title></title>
</head>
<body>
    <form id="form1" runat="server">
        <rt:pTitlebar ID="PTitlebar1" runat="server" />
        <div><asp:Label ID="lblFromLabel" runat="server" /> <asp:Label ID="lblFromDate" runat="server" /></div>
        <div><asp:Label ID="lblToLabel" runat="server" /> <asp:Label ID="lblToDate" runat="server" /></div>
        <div><asp:Label ID="lblStatusLabel" runat="server" /> <asp:Label ID="lblStatus" runat="server" /></div>
        <div><rt:pListControl ID="lstTimecardSummary" runat="server" /></div>
        <div><asp:Button ID="btnCancel" runat="server" OnClick="btnCancel_Click" /> <asp:Button ID="btnSubmit" runat="server" OnClick="btnSubmit_Click" /></div>
    </form>
</body>
</html>
