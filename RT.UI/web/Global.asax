<%@ Application Language="C#" Inherits="RT.UI.MvcApplication" %>
