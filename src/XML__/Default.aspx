<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="Default.aspx.cs" Inherits="XML测试._Default" %>

<!DOCTYPE html>
<html>
<head>
    <title>XML测试</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:GridView ID="GridView1" runat="server" />
        <asp:Button ID="Button1" runat="server" Text="插入" OnClick="Button1_Click" />
        <asp:Button ID="Button2" runat="server" Text="更新" OnClick="Button2_Click" />
    </form>
</body>
</html>
