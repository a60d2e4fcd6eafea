<%@ WebHandler Language="C#" Class="AppCms.Ajax.ArticleClass" %>
