<%@ Page Language="C#" AutoEventWireup="true" Inherits="prirorel.RemoteTechWS.pfindpartresults" %>
<%@ Register TagPrefix="rt" Namespace="WebControls.Controls" Assembly="RT.WebControls" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title></title>
</head>
<body>
    <form id="form1" runat="server">
        <rt:pTitlebar ID="PTitlebar1" runat="server" />
        <div><asp:Button ID="btnPrev1" runat="server" OnClick="btnPrev_Click" /> <asp:Button ID="btnNext1" runat="server" OnClick="btnNext_Click" /></div>
        <div><rt:pListControl ID="lstParts" runat="server" /></div>
        <div><asp:Button ID="btnPrev2" runat="server" OnClick="btnPrev_Click" /> <asp:Button ID="btnNext2" runat="server" OnClick="btnNext_Click" /></div>
        <div><asp:Button ID="btnCancel" runat="server" OnClick="btnCancel_Click" /></div>
    </form>
</body>
</html>
