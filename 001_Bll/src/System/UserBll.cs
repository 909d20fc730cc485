/*
 * Wraps the user data-access object, stamps OperateTime with the local clock on every add and
 * update, and guards the account whose LoginName is "admin": its login name and permission cannot
 * be changed, and it cannot be deleted. Each data call runs in a try block whose catch throws what
 * HandleException returns, so BllExceptions raised inside those blocks pass through it too. The
 * existence and admin checks throw before any try block and reach the caller directly.
 */
using System;
using System.Collections.Generic;
using Printery.Model.System;
using Printery.IDal;
using Printery.Common.Exceptions;
using Printery.Bll;

namespace Bll.System
{
    public class UserBll : BaseBll
    {
        private Dal.System.UserDal userDal = DalFactory.GetDal<Dal.System.UserDal>();
               
        public void AddUser(User user)
        {
            user.OperateTime = DateTime.Now;
            try
            {
                userDal.AddUser(user);
            }
            catch (Exception ex)
            {
                throw HandleException(ex, "添加用户失败");
            }
        }   

        public void UpdateUser(User user)
        {
            // The admin rule is judged from the stored row, so it holds even when the incoming
            // object carries a different login name.
            User storedUser = GetUser(user.UserID);
            if (storedUser == null)
            {
                throw new BllException("修改用户失败");
            }

            if (storedUser.LoginName == "admin" && user.LoginName != "admin") throw new BllException("您不能修改系统管理员的登录名");
            // Only the login name and Permission are locked for the admin; other fields of that
            // user may still be updated.
            if (storedUser.LoginName == "admin" && storedUser.Permission != user.Permission) throw new BllException("您不能修改系统管理员的权限设置");

            user.OperateTime = DateTime.Now;
            try
            {
                if (userDal.UpdateUser(user) <= 0)
                {
                    throw new BllException("没找到相应的用户");
                }
            }
            catch (Exception ex)
            {
                throw HandleException(ex, "修改用户失败");
            }
        }

        /// <summary>
        /// The password is passed to the data layer as given; a row count of zero or less is the
        /// only sign that no user had that ID.
        /// </summary>
        public void UpdateUserPassword(int userID, string password)
        {
            try
            {
                if (userDal.UpdateUserPassword(userID, password) <= 0)
                {
                    throw new BllException("修改用户密码失败");
                }
            }
            catch (Exception ex)
            {
                throw HandleException(ex, "修改用户密码失败");
            }
        }

        public User GetUser(int userID)
        {
            try
            {
                return userDal.GetUser(userID);
            }
            catch (Exception ex)
            {
                throw HandleException(ex, "获取用户信息失败");
            }
        }

        public string GetUserName(int userID)
        {
            // Failures from GetUser have already passed through HandleException and pass through
            // it again here with this method's message.
            try
            {
                User user = GetUser(userID);
                return user != null ? user.Name : "";
            }
            catch (Exception ex)
            {
                throw HandleException(ex, "获取用户名失败");
            }
        }

        public User GetUserByLoginName(string loginName, bool? isStop)
        {
            try
            {
                return userDal.GetUserByLoginName(loginName, isStop);
            }
            catch (Exception ex)
            {
                throw HandleException(ex,"根据登录名获取用户失败");
            }
        }
        
        public List<User> GetUserList(bool? isStop, UserType? type)
        {
            try
            {
                return userDal.GetUserList(isStop, type);
            }
            catch (Exception ex)
            {
                throw HandleException(ex, "获取用户列表失败");
            }
        }

        public int GetUserCount(bool? isStop)
        {
            try
            {
                return userDal.GetUserCount(isStop);
            }
            catch (Exception ex)
            {
                throw HandleException(ex, "获取用户数量失败");
            }
        }

        /// <summary>
        /// The user is looked up first, so both a missing ID and the admin account are refused
        /// before any delete runs.
        /// </summary>
        public void DeleteUser(int userID)
        {
            User user = GetUser(userID);
            if (user == null)
            {
                throw new BllException("删除用户失败");
            }
            if (user.LoginName == "admin") throw new BllException("您不能删除系统管理员");

            try
            {
                if (userDal.DeleteUser(userID) <= 0)
                {
                    throw new BllException("删除用户失败");
                }
            }
            catch (Exception ex)
            {
                throw HandleException(ex, "删除用户失败");
            }
        }
    }
}
