<%@ Page Language="C#" AutoEventWireup="false" Inherits="CalraNix.PlayerPal.Default" %>
<html>
<head><title>PlayerPal</title></head>
<body>
<form id="f" runat="server">
<asp:PlaceHolder id="p" runat="server" />
</form>
</body>
</html>
