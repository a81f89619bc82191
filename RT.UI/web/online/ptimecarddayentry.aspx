<%@ Page Language="C#" AutoEventWireup="true" Inherits="prirorel.RemoteTechWS.ptimecarddayentry" %>
<%@ Register TagPrefix="rt" Namespace="WebControls.Controls" Assembly="RT.WebControls" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server">
    <title></title>
</head>
<body>
    <form id="form1" runat="server">
        <rt:pTitlebar ID="PTitlebar1" runat="server" />
        <table>
            <tr>
                <td><asp:Label ID="lblDate" runat="server" /></td>
                <td><asp:Label ID="lblDateValue" runat="server" /></td>
            </tr>
            <tr>
                <td><asp:Label ID="lblActivityCode" runat="server" /></td>
                <td>
                    <asp:DropDownList ID="ddlActivityCode" runat="server" />
                    <asp:RequiredFieldValidator ID="ActivityCodeValidator" runat="server" ControlToValidate="ddlActivityCode" InitialValue="0" />
                </td>
            </tr>
            <tr>
                <td><asp:Label ID="lblStart" runat="server" /></td>
                <td id="BeginTimePicker" runat="server"><rt:ThreePartTimePicker ID="tpStart" runat="server" /></td>
                <td id="BeginTimeLabel" runat="server"><asp:Label ID="tpStartlbl" runat="server" /></td>
            </tr>
            <tr>
                <td><asp:Label ID="lblEnd" runat="server" /></td>
                <td id="EndTimePicker" runat="server">
                    <rt:ThreePartTimePicker ID="tpEnd" runat="server" />
                    <asp:CustomValidator ID="EndTimeCompareValidator" runat="server" OnServerValidate="ServerValidateDates" />
                </td>
                <td id="EndTimeLabel" runat="server"><asp:Label ID="tpEndlbl" runat="server" /></td>
            </tr>
            <tr>
                <td><asp:Label ID="lblBeginOdometer" runat="server" /></td>
                <td id="BeginOdomEdit" runat="server">
                    <asp:TextBox ID="beginOdometer" runat="server" />
                    <asp:RangeValidator ID="BeginOdomValidator" runat="server" ControlToValidate="beginOdometer" Type="Double" MinimumValue="0" />
                    <asp:RequiredFieldValidator ID="RequiredBeginOdomValidator" runat="server" ControlToValidate="beginOdometer" />
                </td>
                <td id="BeginOdomLabel" runat="server"><asp:Label ID="beginOdometerlbl" runat="server" /></td>
            </tr>
            <tr>
                <td><asp:Label ID="lblEndOdometer" runat="server" /></td>
                <td id="EndOdomEdit" runat="server">
                    <asp:TextBox ID="endOdometer" runat="server" />
                    <asp:RangeValidator ID="EndOdomValidator" runat="server" ControlToValidate="endOdometer" Type="Double" MinimumValue="0" />
                    <asp:RequiredFieldValidator ID="RequiredEndOdomValidator" runat="server" ControlToValidate="endOdometer" />
                    <asp:CustomValidator ID="EndOdomCustomValidator" runat="server" ControlToValidate="endOdometer" OnServerValidate="ServerCheckEndOdom" />
                </td>
                <td id="EndOdomLabel" runat="server"><asp:Label ID="endOdometerlbl" runat="server" /></td>
            </tr>
            <tr>
                <td><asp:Label ID="lblSalesRep" runat="server" /></td>
                <td><asp:DropDownList ID="ddlSalesRep" runat="server" /></td>
            </tr>
            <tr>
                <td><asp:Label ID="Label3" runat="server" /></td>
                <td>
                    <asp:TextBox ID="txtCustomerNumber" runat="server" />
                    <asp:Button ID="btnCustomerLookup" runat="server" OnClick="btnCustomerLookup_Click" CausesValidation="false" />
                </td>
            </tr>
            <tr>
                <td><asp:Label ID="Label4" runat="server" /></td>
                <td>
                    <asp:Label ID="Desclbl" runat="server" />
                    <asp:TextBox ID="txtDescription" runat="server" TextMode="MultiLine" />
                    <asp:CustomValidator ID="DescriptionLengthValidator" runat="server" ControlToValidate="txtDescription" OnServerValidate="ServerCheckDescLength" />
                </td>
            </tr>
        </table>
        <div><asp:CheckBox ID="chkDelete" runat="server" /></div>
        <div><asp:Button ID="btnCancel" runat="server" OnClick="btnCancel_Click" CausesValidation="false" /> <asp:Button ID="btnAdd" runat="server" OnClick="btnAdd_Click" /></div>
    </form>
</body>
</html>
