<%@ Page Language="C#" AutoEventWireup="true" Inherits="prirorel.RemoteTechWS.pshowgaps" %>
<%@ Register TagPrefix="rt" Namespace="WebControls.Controls" Assembly="RT.WebControls" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title></title>
</head>
<body>
    <form id="form1" runat="server">
        <rt:pTitlebar ID="PTitlebar1" runat="server" />
        <div><asp:Label ID="lblMessage1" runat="server" /> <asp:Button ID="btnEdit" runat="server" OnClick="btnEdit_Click" /></div>
        <div><asp:Label ID="lblDate" runat="server" /> <asp:Label ID="lblDateValue" runat="server" /></div>
        <div><asp:Label ID="lblGapStart" runat="server" /> <rt:ThreePartTimePicker ID="tpStart" runat="server" /></div>
        <div><asp:Label ID="lblGapEnd" runat="server" /> <rt:ThreePartTimePicker ID="tpEnd" runat="server" /></div>
        <div><asp:Label ID="lblActivityCode" runat="server" /> <asp:DropDownList ID="ddlActivityCode" runat="server" /></div>
        <div><asp:Label ID="lblDescription" runat="server" /> <asp:TextBox ID="txtDescription" runat="server" /></div>
        <div><asp:Button ID="btnCancel" runat="server" OnClick="btnCancel_Click" /> <asp:Button ID="btnUpdate" runat="server" OnClick="btnUpdate_Click" /></div>
    </form>
</body>
</html>
