<%@ Page Language="C#" Inherits="AppCms.Stagetor.Article" %>
<%@ Import Namespace="Inter.Common.Extensions" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>文章管理</title></head>
<body>
<% if (Sucess) { %><p id="sucess">操作成功<% if (articleid != null) { %>：<a href="?aid=<%= articleid %>">查看文章</a><% } %></p><% } %>
<form method="post" action="Article.aspx" enctype="multipart/form-data">
  <input type="hidden" name="act" value="true" />
  <input type="hidden" name="Id" value="<%= article.Id %>" />
  <p>栏目 <select name="Anid" id="Anid"><option value="0">（请选择）</option></select> <%: artcls.Name %> <%: GetDir() %></p>
  <p>标题 <input name="Title" value="<%: article.Title %>" /></p>
  <p>摘要 <textarea name="Review"><%: article.Review %></textarea></p>
  <p>内容 <textarea name="articlecontent"><%: Content %></textarea></p>
  <p><label><input type="checkbox" name="IsTop" value="true"<%= article.IsTop ? " checked" : "" %> /> 置顶</label>
    <label><input type="checkbox" name="IsScroll" value="true"<%= article.IsScroll ? " checked" : "" %> /> 滚动</label>
    <label><input type="checkbox" name="IsRecommend" value="true"<%= article.IsRecommend ? " checked" : "" %> /> 推荐</label>
    <label><input type="checkbox" name="IsImage" value="true"<%= article.IsImage ? " checked" : "" %> /> 图片</label></p>
  <p>缩略图 <input type="file" name="Icon" /> <% if (article.Icon.Length > 0) { %><img src="<%: article.Icon %>" height="40" /><% } %></p>
  <p>附件 <input type="file" id="attachfile" /> <input type="button" value="上传" onclick="upload()" /></p>
  <ul id="attachments"></ul>
  <p><input type="submit" value="保存" /> <a href="Article.aspx">新建文章</a></p>
</form>
<p>文章列表<% if (ClassId != 0) { %>：<%: thisartcls.Name %><% } %></p>
<table>
<% foreach (var a in pagedata.list) { %>
  <tr><td><%: a.Title %></td><td><%: GetArticleClass(a.Anid).Name %></td><td><%= IsAttach(a.Id) ? "有附件" : "" %></td>
  <td><a href="?aid=<%= a.Id %>">编辑</a> <a href="?deleteid=<%= a.Id %>">删除</a></td></tr>
<% } %>
</table>
<p><a href="?clsid=<%= ClassId %>&amp;pi=<%= Request.GetInt("pi", 1) - 1 %>">上一页</a> <a href="?clsid=<%= ClassId %>&amp;pi=<%= Request.GetInt("pi", 1) + 1 %>">下一页</a></p>
<script>
// The categories without a link, as options of the category select.
function load(pid) {
  var xhr = new XMLHttpRequest();
  xhr.open("POST", "../Ajax/ArticleClass.ashx", false);
  xhr.setRequestHeader("Content-Type", "application/x-www-form-urlencoded");
  xhr.send("pid=" + pid + "&inside=true");
  JSON.parse(xhr.responseText).forEach(function (cls) {
    document.getElementById("Anid").add(new Option(new Array(cls.depth).join("　") + cls.name, cls.id, false, cls.id == <%= article.Anid > 0 ? article.Anid.ToString() : articleanid %>));
    load(cls.id);
  });
}
// An attachment of the article: its path and name as hidden inputs of the form.
function attach(path, name) {
  var li = document.createElement("li");
  li.appendChild(document.createTextNode(name));
  [["attachment", path], ["attnm", name]].forEach(function (field) {
    var input = document.createElement("input");
    input.type = "hidden";
    input.name = field[0];
    input.value = field[1];
    li.appendChild(input);
  });
  document.getElementById("attachments").appendChild(li);
}
function upload() {
  var file = document.getElementById("attachfile").files[0], data = new FormData(), xhr = new XMLHttpRequest();
  data.append("attachment", file);
  xhr.open("POST", "../Ajax/ArticleAttachmentUpLoad.ashx");
  xhr.onload = function () {
    if (xhr.responseText != "{}") attach(xhr.responseText.split(",")[0], file.name);
  };
  xhr.send(data);
}
load(0);
var xhr = new XMLHttpRequest();
xhr.open("GET", "../Ajax/ArticleGetAttachment.ashx?aid=<%= article.Id %>", false);
xhr.send();
JSON.parse(xhr.responseText).forEach(function (att) { attach(att.path, att.name); });
</script>
</body>
</html>
