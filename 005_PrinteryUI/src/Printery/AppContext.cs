using Printery.Model.System;
using Printery.UI.Code;

namespace Printery
{
    /// <summary>
    /// The logged-in user, set by LoginWindow. It is declared in namespace Printery, so code in
    /// Printery and Printery.UI finds it before System.AppContext, which its usings also bring in.
    /// </summary>
    public static class AppContext
    {
        public static CurrentUser CurrentUser { get; set; }

        public static int CurrentUserID
        {
            get { return CurrentUser == null ? 0 : CurrentUser.UserID; }
        }

        /// <summary>
        /// True when the user holds every flag of the given permission.
        /// </summary>
        public static bool HasPermission(Permissions permission)
        {
            return CurrentUser != null && (CurrentUser.Permission & permission) == permission;
        }
    }
}
