<%@ Application Language="C#" Inherits="CalraNix.PlayerPal.Global" %>
