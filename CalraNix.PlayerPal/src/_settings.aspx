<%@ Page Language="C#" AutoEventWireup="false" Inherits="CalraNix.PlayerPal.__settings" %>
<html>
<head><title>PlayerPal - settings</title></head>
<body>
<form id="f" runat="server">
<h3>Choose a skin</h3>
<asp:DropDownList id="skins" runat="server" />
</form>
</body>
</html>
