<%@ Page Language="C#" AutoEventWireup="false" Inherits="CalraNix.PlayerPal.__SysView" %>
