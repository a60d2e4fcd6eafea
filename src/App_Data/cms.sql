-- Schema of the module's tables, one column per property of src/Model.
CREATE TABLE ArticleClass (Id integer PRIMARY KEY AUTOINCREMENT, Name nvarchar(20), ParentId int, Depth int, Dir nvarchar(200), Enm nvarchar(50), Template nvarchar(200), AtricleTemplate nvarchar(200), Odr int, IsShow bit, Url nvarchar(200));
CREATE TABLE Article (Id guid PRIMARY KEY, Mid int, Anid int, Title nvarchar(100), Url nvarchar(200), Review nvarchar(200), CreateTime datetime, UpdateTime datetime, Icon nvarchar(200), Recycled bit, Pageview int, IsTop bit, IsScroll bit, IsRecommend bit, IsImage bit, Template nvarchar(200));
CREATE TABLE ArticleContent (Id guid PRIMARY KEY, Content ntext, CreateTime datetime);
CREATE TABLE ArticleAttachment (Id guid PRIMARY KEY, Aid guid, Name nvarchar(200), AttachType tinyint, CreateTime datetime, Size decimal, Path nvarchar(200));
CREATE TABLE WebLink (Id integer PRIMARY KEY AUTOINCREMENT, Mid int, Title nvarchar(50), Description nvarchar(200), Url nvarchar(200), Icon nvarchar(200), IsShow bit, CreateTime datetime);
