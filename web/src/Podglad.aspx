<%@ Page Language="C#" AutoEventWireup="true" CodeFile="Podglad.aspx.cs" Inherits="Podglad" Title="Podgląd wniosku o dofinansowanie" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">

<html xmlns="http://www.w3.org/1999/xhtml" >
<head runat="server" id="Head1">
    <title>Untitled Page</title>
</head>
<body>
 <form id="form1" runat="server">
    <div>
        <asp:Xml ID="Xml1" runat="server"></asp:Xml>&nbsp;</div>
    </form>
</body>
</html>
