/*
 * Tests the environment key store and user management. Values set under a key are updated by a
 * second set and read back as int, bool or text. Users go through add, update, password change,
 * listing and delete. The admin account refuses deletion, renaming and permission changes, each
 * with a fixed message.
 */
using System;
using Bll.System;
using Printery.Bll;
using Printery.Common.Exceptions;
using Printery.Configuration;
using Printery.Model.System;
using Xunit;

namespace Printery.Tests.Database
{
    public class SystemTests
    {
        [Fact]
        public void EnvironmentValuesAreAddedThenUpdatedAndReadTyped()
        {
            var env = BllFactory.GetBll<EnvironmentBll>();
            env.SetEnvironmentValue("TEST_INT", 42);
            // Setting an existing key updates it, so the later 43 is the value read back.
            env.SetEnvironmentValue("TEST_INT", 43);
            env.SetEnvironmentValue("TEST_BOOL", true);
            env.SetEnvironmentValue("TEST_TEXT", "印");
            Assert.Equal(43, env.GetEnvironmentInt("TEST_INT"));
            Assert.True(env.GetEnvironmentBool("TEST_BOOL"));
            Assert.Equal("印", env.GetEnvironmentValue("TEST_TEXT"));
            // These seeded keys hold defaults: the material ratio is 100 and fixed material price
            // is off.
            Assert.Equal(100, env.GetEnvironmentInt(EnvironmentKeys.DEFAULT_MATERIAL_RATIO));
            Assert.False(env.GetEnvironmentBool(EnvironmentKeys.FIXED_MATERIAL_PRICE));
            // A missing key read as an int throws BllException instead of returning 0.
            Assert.Throws<BllException>(() => env.GetEnvironmentInt("NO_SUCH_KEY"));
        }

        [Fact]
        public void UserIsAddedUpdatedListedCountedAndDeleted()
        {
            var bll = BllFactory.GetBll<UserBll>();
            int count = bll.GetUserCount(false);
            var u = new User { Name = "职员", LoginName = "u" + Guid.NewGuid().ToString("N"), Password = "x", Permission = Permissions.Materials };
            bll.AddUser(u);
            Assert.Equal(count + 1, bll.GetUserCount(false));
            u.Name = "新名";
            bll.UpdateUser(u);
            // The password is stored as given: the read below expects "y", not a hash of it.
            bll.UpdateUserPassword(u.UserID, "y");
            User got = bll.GetUser(u.UserID);
            Assert.Equal(new object[] { "新名", "y", Permissions.Materials, false }, new object[] { got.Name, got.Password, got.Permission, got.IsStop });
            // The new user, added without a Type, lists as Staff and is not stopped.
            Assert.Contains(bll.GetUserList(false, UserType.Staff), x => x.UserID == u.UserID);
            Assert.DoesNotContain(bll.GetUserList(null, UserType.Manager), x => x.UserID == u.UserID);
            bll.DeleteUser(u.UserID);
            Assert.Null(bll.GetUser(u.UserID));
            Assert.Throws<BllException>(() => bll.DeleteUser(u.UserID));
        }

        [Fact]
        public void AdminCannotBeRenamedRepermittedOrDeleted()
        {
            var bll = BllFactory.GetBll<UserBll>();
            User admin = bll.GetUserByLoginName("admin", null);
            Assert.Equal("您不能删除系统管理员", Assert.Throws<BllException>(() => bll.DeleteUser(admin.UserID)).Message);
            admin.LoginName = "root";
            Assert.Equal("您不能修改系统管理员的登录名", Assert.Throws<BllException>(() => bll.UpdateUser(admin)).Message);
            // The login name is restored first so that only the permission rule trips.
            admin.LoginName = "admin";
            admin.Permission = Permissions.Materials;
            Assert.Equal("您不能修改系统管理员的权限设置", Assert.Throws<BllException>(() => bll.UpdateUser(admin)).Message);
            // After all three refusals the admin row is still present.
            Assert.NotNull(bll.GetUserByLoginName("admin", false));
        }
    }
}
