<%@ WebHandler Language="C#" Class="AppCms.Ajax.ArticleGetAttachment" %>
