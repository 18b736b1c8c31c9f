<%@ Application Codebehind="Global.asax.cs" Inherits="SelraNia.Mobile.Service.Global" Language="C#" %>
