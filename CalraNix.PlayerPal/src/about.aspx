<%@ Page Language="C#" AutoEventWireup="false" Inherits="CalraNix.PlayerPal.About" %>
