<%@ Page Language="C#" %>
<% Response.Redirect("../calldetails/#/"); %>
