// Stand-in for the Inter.IO library, which can't be had: a file posted with the request.
using System;
using System.IO;
using System.Linq;
using System.Web;
using AppBase.Headler;

namespace Inter.IO
{
    public enum FileMime { OctetStream, Jpeg, Gif, Bmp, Png }

    public class LoadedFile : IDisposable
    {
        // The content type of each FileMime; OctetStream allows any file.
        private static readonly string[] ContentTypes = { null, "image/jpeg", "image/gif", "image/bmp", "image/png" };
        private HttpPostedFile _file;
        private bool _IsError;
        private string _RandomName = Guid.NewGuid().ToString("N");

        /// <summary>
        /// The file posted under field; IsError when there is none, it is empty, larger than
        /// maxSize (0: no limit) or of a type not allowed.
        /// </summary>
        public static LoadedFile FromUpload(string field, int maxSize, params FileMime[] allowed)
        {
            LoadedFile loaded = new LoadedFile();
            HttpPostedFile file = HttpContext.Current.Request.Files[field];
            loaded._file = file;
            loaded._IsError = file == null || file.ContentLength == 0 || (maxSize > 0 && file.ContentLength > maxSize)
                || !allowed.Any(mime => mime == FileMime.OctetStream || ContentTypes[(int)mime] == file.ContentType.ToLower());
            return loaded;
        }

        public bool IsError
        {
            get { return _IsError; }
        }

        public string RandomName
        {
            get { return _RandomName; }
        }

        public string Extension
        {
            get { return Path.GetExtension(_file.FileName).ToLower(); }
        }

        /// <summary>
        /// Writes the file at path, relative to the site's root.
        /// </summary>
        public void Save(string path, bool createFolder)
        {
            string fullpath = Path.Combine(IssConfig.Instance.oadir, path);
            if (createFolder)
                Directory.CreateDirectory(Path.GetDirectoryName(fullpath));
            _file.SaveAs(fullpath);
        }

        public void Dispose()
        {
            if (_file != null)
                _file.InputStream.Dispose();
        }
    }
}
