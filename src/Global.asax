<%@ Application Codebehind="Global.asax.cs" Inherits="ElevatorWebApi.WebApiApplication" Language="C#" %>
