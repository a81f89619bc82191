<%@ Page Language="C#" AutoEventWireup="true" Inherits="prirorel.RemoteTechWS.pequipexchangedetail" %>
<%@ Register TagPrefix="rt" Namespace="WebControls.Controls" Assembly="RT.WebControls" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title></title>
</head>
<body>
    <form id="form1" runat="server">
        <rt:pTitlebar ID="PTitlebar1" runat="server" />
        <div><asp:Label ID="Label1" runat="server" /> <asp:TextBox ID="txtEquipmentNumber" runat="server" /> <asp:Button ID="btnFindEquipment" runat="server" OnClick="btnFindEquipment_Click" /></div>
        <div><asp:Label ID="Label2" runat="server" /> <asp:Label ID="lblSerialNumber" runat="server" /></div>
        <div><asp:Label ID="Label3" runat="server" /> <asp:Label ID="lblMake" runat="server" /></div>
        <div><asp:Label ID="Label4" runat="server" /> <asp:Label ID="lblModel" runat="server" /></div>
        <div><asp:Label ID="Label5" runat="server" /> <asp:Label ID="lblSrcLocation" runat="server" /></div>
        <div><asp:Label ID="Label6" runat="server" /> <asp:Label ID="lblDestLocation" runat="server" /></div>
        <div><asp:Label ID="Label7" runat="server" /> <asp:TextBox ID="txtLocationRemarks" runat="server" /> <asp:Label ID="lblLocationRemarks" runat="server" /></div>
        <div><asp:Label ID="Label8" runat="server" /> <asp:Label ID="lblLinkedEquipNumber" runat="server" /></div>
        <div><asp:CheckBox ID="chkDelete" runat="server" /></div>
        <div><asp:Button ID="btnAddDetail" runat="server" OnClick="btnAddDetail_Click" /> <asp:Button ID="btnCancel" runat="server" OnClick="btnCancel_Click" /> <asp:Button ID="btnOK" runat="server" OnClick="btnOK_Click" /></div>
    </form>
</body>
</html>
