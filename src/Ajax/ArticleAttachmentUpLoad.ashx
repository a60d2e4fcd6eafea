<%@ WebHandler Language="C#" Class="AppCms.Ajax.ArticleAttachmentUpLoad" %>
