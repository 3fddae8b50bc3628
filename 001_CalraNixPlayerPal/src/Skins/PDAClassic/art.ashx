<%@ WebHandler Language="C#" Class="CalraNix.PlayerPal.Art" %>
