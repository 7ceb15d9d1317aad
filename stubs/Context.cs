// Stand-ins for the platform's sign-in: the signed-in user's context
// (UFIDA.U8.Framework.Lib.Context) and the login handed to the platform
// (SelsaRo.U8.Framework.Login.UI). Whoever signs in (the example, a test) fills them.
namespace UFIDA.U8.Framework.Lib.Context
{
    public static class UFPlatformContext
    {
        private static readonly UserData currentUserData = new UserData();

        /// <summary>
        /// The signed-in user; never null.
        /// </summary>
        public static UserData CurrentUserData
        {
            get { return currentUserData; }
        }
    }

    public class UserData
    {
        public string UserId { get; set; }

        public string AccID { get; set; }

        public string AppServer { get; set; }
    }
}

namespace SelsaRo.U8.Framework.Login.UI
{
    public class clsLogin
    {
        /// <summary>
        /// The language the user signed in with, such as zh-CN.
        /// </summary>
        public string LanguageID { get; set; }

        /// <summary>
        /// The session's period info: [2] its start date, [3] its end date, [4] the voucher date.
        /// </summary>
        public string[] PeriodInfo { get; set; }
    }
}
