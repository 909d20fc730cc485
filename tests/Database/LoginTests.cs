/*
 * Checks the seeded login data the way the login window uses it. The password hashing key and the
 * company and system names come from the environment table. The admin row's stored password must
 * equal the MD5 of the typed login text plus that key. The calculation caches are then warmed in
 * the window's order, and the test passes when every lookup matches and no InitCache call throws.
 */
using Bll;
using Bll.System;
using Printery.Bll;
using Printery.Configuration;
using Printery.Model.System;
using Torravio.Common.Cryptography;
using Xunit;

namespace Printery.Tests.Database
{
    public class LoginTests
    {
        [Fact]
        public void AdminLogsInWithTheFirstPasswordAsLoginWindowDoes()
        {
            var env = BllFactory.GetBll<EnvironmentBll>();
            string key = env.GetEnvironmentValue(EnvironmentKeys.PASSWORD_MD5KEY);
            Assert.NotEmpty(env.GetEnvironmentValue(EnvironmentKeys.COMPANY_NAME));
            Assert.NotEmpty(env.GetEnvironmentValue(EnvironmentKeys.COMPANY_FULLNAME));
            Assert.NotEmpty(env.GetEnvironmentValue(EnvironmentKeys.SYSTEM_NAME));
            User admin = BllFactory.GetBll<UserBll>().GetUserByLoginName("admin", false);
            // The hash depends on the case of the typed password: "admin" plus the key matches the
            // stored value, while "Admin" plus the key does not.
            Assert.Equal(MD5.ComputeHash("admin" + key), admin.Password);
            Assert.NotEqual(MD5.ComputeHash("Admin" + key), admin.Password);
            Assert.Equal(UserType.Manager, admin.Type);
            // With the flag set to true the same login name gives null, while false above returns
            // the admin row.
            Assert.Null(BllFactory.GetBll<UserBll>().GetUserByLoginName("admin", true));

            // The caches are filled one after another in this order, and any of them throwing
            // fails the test.
            BllFactory.GetBll<PrintArtsBll>().InitCache();
            BllFactory.GetBll<PrintArtsCalculateBll>().InitCache();
            BllFactory.GetBll<OpenSizeBll>().InitCache();
            BllFactory.GetBll<PrintFeeCalculateBll>().InitCache();
            BllFactory.GetBll<PostProcessTypeBll>().InitCache();
            BllFactory.GetBll<PostProcessCalculateBll>().InitCache();
            BllFactory.GetBll<PostProcessGroupBll>().InitCache();
            BllFactory.GetBll<PrintArtsGroupBll>().InitCache();
        }
    }
}
