<%@ Page Language="C#" Inherits="AppCms.Stagetor.WebLink" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>友情链接</title></head>
<body>
<% if (Sucess) { %><p id="sucess">操作成功</p><% } %>
<form method="post" action="WebLink.aspx">
  <input type="hidden" name="act" value="true" />
  <input type="hidden" name="id" value="<%= weblink.Id %>" />
  <p>标题 <input name="Title" value="<%: weblink.Title %>" /></p>
  <p>链接地址 <input name="Url" value="<%: weblink.Url %>" /></p>
  <p><label><input type="checkbox" name="IsShow" value="true"<%= weblink.IsShow ? " checked" : "" %> /> 显示</label></p>
  <p>说明 <textarea name="Description"><%: weblink.Description %></textarea></p>
  <p><input type="submit" value="保存" /> <a href="WebLink.aspx">新建链接</a></p>
</form>
<table>
<% foreach (var link in pagedata.list) { %>
  <tr><td><%: link.Title %></td><td><%: link.Url %></td><td><%= link.IsShow ? "显示" : "隐藏" %></td><td><a href="?wid=<%= link.Id %>">编辑</a></td></tr>
<% } %>
</table>
</body>
</html>
