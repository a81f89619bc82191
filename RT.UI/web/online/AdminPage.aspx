<%@ Page Language="C#" AutoEventWireup="true" Inherits="prirorel.RemoteTechWS.AdminPage" %>
<!DOCTYPE html>
<html>
<head>
    <title>RemoteTech</title>
</head>
<body>
    <form id="Form1" runat="server">
        <rt:pTitlebar ID="pTitlebar1" runat="server" />
        <p><asp:Button ID="btnFeatures" runat="server" OnClick="btnFeatures_Click" /></p>
        <p><asp:Button ID="btnLicensing" runat="server" OnClick="btnLicensing_Click" /></p>
        <p><asp:Button ID="btnOpenSource" runat="server" OnClick="btnOpenSource_Click" /></p>
        <p><asp:Button ID="btnBack" runat="server" OnClick="btnBack_Click" /></p>
    </form>
</body>
</html>
