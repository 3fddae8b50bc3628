<%@ Page Language="C#" AutoEventWireup="false" Inherits="CalraNix.PlayerPal.TrialExpired" %>
<html>
<head><title>PlayerPal - trial expired</title></head>
<body>
<h3>Your PlayerPal trial has expired</h3>
<p>Thank you for trying PlayerPal. To go on using it, please buy a license and install it on the PC that PlayerPal runs on.</p>
</body>
</html>
