<%@ Page Language="C#" Inherits="AppCms.Stagetor.Articleclass" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>栏目管理</title></head>
<body>
<% if (Sucess) { %><p id="sucess">操作成功</p><% } %>
<p>位置：<% if (clspath != null) foreach (var cls in clspath) { %><a href="?clsid=<%= cls.Id %>"><%: cls.Name %></a> / <% } %><%: artcls.Name %></p>
<form method="post" action="Articleclass.aspx">
  <input type="hidden" name="act" value="true" />
  <input type="hidden" name="id" value="<%= artcls.Id %>" />
  <p>上级栏目 <select name="ParentId" id="ParentId"><option value="0">（顶级栏目）</option></select></p>
  <p>栏目名称 <input name="Name" value="<%: artcls.Name %>" /></p>
  <p><label><input type="checkbox" name="IsShow" value="true"<%= artcls.IsShow ? " checked" : "" %> /> 显示</label></p>
  <p>链接地址 <input name="Url" value="<%: artcls.Url %>" /></p>
  <p><input type="submit" value="保存" /> <a href="Articleclass.aspx">新建栏目</a></p>
</form>
<ul id="tree"></ul>
<script>
// The categories as a tree, each also an option of the parent select.
function load(pid, ul) {
  var xhr = new XMLHttpRequest();
  xhr.open("POST", "../Ajax/ArticleClass.ashx", false);
  xhr.setRequestHeader("Content-Type", "application/x-www-form-urlencoded");
  xhr.send("pid=" + pid);
  JSON.parse(xhr.responseText).forEach(function (cls) {
    var li = document.createElement("li");
    li.appendChild(document.createTextNode(cls.name + " "));
    li.insertAdjacentHTML("beforeend", '<a href="?clsid=' + cls.id + '">编辑</a> <a href="?deleteid=' + cls.id + '" onclick="return confirm(\'删除该栏目及其子栏目？\')">删除</a><ul></ul>');
    ul.appendChild(li);
    document.getElementById("ParentId").add(new Option(new Array(cls.depth).join("　") + cls.name, cls.id, false, cls.id == <%= artcls.ParentId %>));
    load(cls.id, li.lastChild);
  });
}
load(0, document.getElementById("tree"));
</script>
</body>
</html>
