<%@ Page Language="C#" AutoEventWireup="true" Inherits="prirorel.RemoteTechWS.error" %>
<!DOCTYPE html>
<html>
<head>
    <title>RemoteTech</title>
    <meta name="viewport" content="width=device-width, initial-scale=1" />
</head>
<body>
    <form id="form1" runat="server">
        <rt:pTitlebar ID="PTitlebar1" runat="server" />
        <p>The call could not be opened.</p>
        <p><a href="../calldetails/#/">&lt;&lt; Calls</a></p>
    </form>
</body>
</html>
