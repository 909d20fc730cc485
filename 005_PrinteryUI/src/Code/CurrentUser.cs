/*
 * Holds the signed-in user's ID, names, password, permission flags and user type;
 * AppContext.HasPermission tests flags by masking Permission.
 */
using Printery.Model.System;

namespace Printery.UI.Code
{
    /// <summary>
    /// A copy of the logged-in Model.System.User.
    /// </summary>
    public class CurrentUser
    {
        public int UserID { get; set; }
        public string Name { get; set; }
        public string LoginName { get; set; }
        public string Password { get; set; }
        public Permissions Permission { get; set; }
        public UserType Type { get; set; }
    }
}
