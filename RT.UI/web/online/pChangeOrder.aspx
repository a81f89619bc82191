<%@ Page Language="C#" AutoEventWireup="true" Inherits="prirorel.RemoteTechWS.pChangeOrder" %>
<%@ Register TagPrefix="rt" Namespace="WebControls.Controls" Assembly="RT.WebControls" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server">
    <title></title>
</head>
<body>
    <form id="form1" runat="server">
        <rt:pTitlebar ID="PTitlebar1" runat="server" />
        <div><asp:Label ID="Label1" runat="server" /> <asp:TextBox ID="txtCustomerNumber" runat="server" /> <asp:Button ID="btnCustomerLookup" runat="server" OnClick="btnCustomerLookup_Click" /></div>
        <div><asp:Label ID="Label4" runat="server" /> <asp:DropDownList ID="ddlChangeOrderType" runat="server" /></div>
        <div><asp:Label ID="Label5" runat="server" /> <asp:DropDownList ID="ddlChangeOrderStatus" runat="server" /></div>
        <div><asp:Label ID="Label6" runat="server" /> <asp:TextBox ID="txtDescription" runat="server" /></div>
        <div><asp:Label ID="Label3" runat="server" /> <asp:TextBox ID="txtRemarks" runat="server" TextMode="MultiLine" /></div>
        <div><asp:Button ID="btnCancel" runat="server" OnClick="btnCancel_Click" /> <asp:Button ID="btnContinue" runat="server" OnClick="btnContinue_Click" /></div>
    </form>
</body>
</html>
