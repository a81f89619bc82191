<%@ Page Language="C#" AutoEventWireup="true" Inherits="prirorel.RemoteTechWS.paddassistingtech" %>
<%@ Register TagPrefix="rt" Namespace="WebControls.Controls" Assembly="RT.WebControls" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server">
    <title></title>
</head>
<body>
    <form id="form1" runat="server">
        <rt:pTitlebar ID="PTitlebar1" runat="server" />
        <div><asp:Label ID="lblMessage" runat="server" /></div>
        <asp:DataList ID="lstTechnicians" runat="server">
            <ItemTemplate>
                <asp:HiddenField ID="hTechnicianID" runat="server" Value='<%# Eval("ID") %>' />
                <asp:CheckBox ID="chkAction" runat="server" Text='<%# Eval("NumberAndName") %>' />
            </ItemTemplate>
        </asp:DataList>
        <div><asp:Button ID="btnCancel" runat="server" OnClick="btnCancel_Click" /> <asp:Button ID="btnAction" runat="server" OnClick="btnAction_Click" /></div>
    </form>
</body>
</html>
