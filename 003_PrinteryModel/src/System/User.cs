/*
 * A system user record whose every property setter goes through ModelBase.Set; the constructor
 * makes each new user Staff unless Type is assigned afterwards.
 */
using System;

namespace Printery.Model.System
{
    /// <summary>
    /// 系统用户
    /// </summary>
    public class User : ModelBase
    {
        /// <summary>
        /// Only Type gets a non-default starting value; every other field starts at its type's
        /// default (0, null, false, DateTime.MinValue).
        /// </summary>
        public User()
        {
            Type = UserType.Staff;
        }

        int _userID; public int UserID { get => _userID; set => Set(ref _userID, value); }
        int _operator; public int Operator { get => _operator; set => Set(ref _operator, value); }
        string _name; public string Name { get => _name; set => Set(ref _name, value); }
        string _loginName; public string LoginName { get => _loginName; set => Set(ref _loginName, value); }
        string _password; public string Password { get => _password; set => Set(ref _password, value); }
        Permissions _permission; public Permissions Permission { get => _permission; set => Set(ref _permission, value); }
        UserType _type; public UserType Type { get => _type; set => Set(ref _type, value); }
        bool _isStop; public bool IsStop { get => _isStop; set => Set(ref _isStop, value); }
        DateTime _operateTime; public DateTime OperateTime { get => _operateTime; set => Set(ref _operateTime, value); }
    }
}
