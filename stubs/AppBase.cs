// Stand-in for the AppBase library, which can't be had: the site's root, the signed-in member,
// the menus of Web.config and the base of the back-office pages.
using System;
using System.Configuration;
using System.Web;
using System.Web.UI;
using AppBase.Agent.Signon;
using AppBase.Config;
using AppBase.Model;

namespace AppBase.Headler
{
    public class IssConfig
    {
        private static readonly IssConfig _Instance = new IssConfig();

        public static IssConfig Instance
        {
            get { return _Instance; }
        }

        public string oadir
        {
            get { return HttpRuntime.AppDomainAppPath; }
        }
    }
}

namespace AppBase.Model
{
    public class MemberInfo
    {
        private int _Id;

        public int Id
        {
            get { return _Id; }
            set { _Id = value; }
        }
    }
}

namespace AppBase.Agent.Signon
{
    /// <summary>
    /// Stand-in for the sign-in service, which is not rebuilt: the member is the id in the
    /// cookie "member".
    /// </summary>
    public static class SystemSignon
    {
        public static MemberInfo GetIdentity(HttpContext context)
        {
            HttpCookie cookie = context.Request.Cookies["member"];
            int id;
            if (cookie == null || !int.TryParse(cookie.Value, out id) || id <= 0)
                return null;
            MemberInfo member = new MemberInfo();
            member.Id = id;
            return member;
        }
    }
}

namespace AppBase.Config
{
    public class ValidateConfig
    {
        private static readonly ValidateConfig _Instance = new ValidateConfig();

        public static ValidateConfig Instance
        {
            get { return _Instance; }
        }

        /// <summary>
        /// The setting of that key in the application's config, empty when absent.
        /// </summary>
        public string GetVal(string key)
        {
            return ConfigurationManager.AppSettings[key] ?? string.Empty;
        }
    }
}

namespace AppBase.Stagetor
{
    /// <summary>
    /// Base of the back-office pages. The setting Masters lists the master members, Menus.{id}
    /// the menus of one member, both separated by commas.
    /// </summary>
    public abstract class MgmtBase : Page
    {
        private MemberInfo _member;
        private bool _Sucess;

        protected MemberInfo member
        {
            get
            {
                if (_member == null)
                    _member = SystemSignon.GetIdentity(Context);
                return _member;
            }
        }

        protected bool IsMaster
        {
            get { return Listed("Masters", member.Id.ToString()); }
        }

        protected bool Sucess
        {
            get { return _Sucess; }
            set { _Sucess = value; }
        }

        protected abstract bool EnableValidateOption { get; }

        protected bool CheckMenu(string menu)
        {
            return Listed("Menus." + member.Id, menu);
        }

        private static bool Listed(string key, string item)
        {
            return Array.IndexOf(ValidateConfig.Instance.GetVal(key).Split(','), item) >= 0;
        }

        // The pages run their operations in OnInit, so a member is refused before that.
        protected override void OnPreInit(EventArgs e)
        {
            if (member == null || !EnableValidateOption)
            {
                Response.StatusCode = 403;
                Response.End();
            }
            base.OnPreInit(e);
        }
    }
}
