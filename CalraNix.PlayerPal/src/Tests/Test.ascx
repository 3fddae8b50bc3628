<%@ Control Language="C#" AutoEventWireup="false" Inherits="CalraNix.PlayerPal.Tests.Test" %>
