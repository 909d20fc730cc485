using System;

namespace Bll.System
{
    /// <summary>
    /// 环境变量
    /// </summary>
    public class EnvironmentBll : Printery.Bll.BaseBll
    {
        /// <summary>
        /// 获取环境变量
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public Printery.Model.System.Environment GetEnvironment(string key)
        {
            try
            {
                return envDal.GetEnvironment(key);
            }
            catch (Exception ex) { throw HandleException(ex, "获取环境变量失败"); }
        }

        /// <summary>
        /// 设置环境变量
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        public void SetEnvironmentValue(string key, string value)
        {
            // Looked up outside the try, so a lookup failure is reported with the read message
            // rather than the set message.
            Printery.Model.System.Environment env = GetEnvironment(key);
            try
            {
                // A missing key is inserted and an existing key is updated by key; the two steps
                // are not atomic, so concurrent first writes can both insert.
                if (env == null)
                {
                    env = new Printery.Model.System.Environment();
                    env.Key = key;
                    env.Value = value;
                    envDal.AddEnvironment(env);
                }
                else
                {
                    envDal.UpdateEnvironment(key, value);
                }
            }
            catch (Exception ex) { throw HandleException(ex, "设置环境变量失败"); }
        }

        /// <summary>
        /// 设置环境变量
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        public void SetEnvironmentValue(string key, int value)
        {
            SetEnvironmentValue(key, value.ToString());
        }

        /// <summary>
        /// 设置环境变量
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        public void SetEnvironmentValue(string key, bool value)
        {
            // Stored as "True" or "False", which bool.Parse reads back.
            SetEnvironmentValue(key, value.ToString());
        }

        /// <summary>
        /// 设置环境变量
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        public void SetEnvironmentValue(string key, DateTime value)
        {
            // Stored with a fixed 24-hour format, with no time zone kept. Example: 2:05:09 PM is
            // stored as HH 14, mm 05, ss 09.
            SetEnvironmentValue(key, value.ToString("yyyy-MM-dd HH:mm:ss"));
        }

        /// <summary>
        /// 设置环境变量
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        public void SetEnvironmentValue(string key, DateTime? value)
        {
            // A null value is stored as an empty string, which GetEnvironmentNullableDateTime reads
            // back as null.
            string text = value.HasValue ? value.Value.ToString("yyyy-MM-dd HH:mm:ss") : "";
            SetEnvironmentValue(key, text);
        }

        /// <summary>
        /// 获取环境变量的值
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public string GetEnvironmentValue(string key)
        {
            Printery.Model.System.Environment env = GetEnvironment(key);
            // A missing key and a stored empty value both give "".
            return env != null ? env.Value : "";
        }

        /// <summary>
        /// 获取整数环境变量
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public int GetEnvironmentInt(string key)
        {
            string value = GetEnvironmentValue(key);
            // Missing or empty values throw, and a non-numeric value makes int.Parse throw
            // FormatException.
            if (string.IsNullOrEmpty(value)) throw new Printery.Common.Exceptions.BllException("不包含环境变量" + key);
            return int.Parse(value);
        }

        /// <summary>
        /// 获取布尔环境变量
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public bool GetEnvironmentBool(string key)
        {
            string value = GetEnvironmentValue(key);
            if (string.IsNullOrEmpty(value)) throw new Printery.Common.Exceptions.BllException("不包含环境变量" + key);
            return bool.Parse(value);
        }

        /// <summary>
        /// 获取日期环境变量
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public DateTime GetEnvironmentDateTime(string key)
        {
            string value = GetEnvironmentValue(key);
            if (string.IsNullOrEmpty(value)) throw new Printery.Common.Exceptions.BllException("不包含环境变量" + key);
            // DateTime.Parse uses the current culture, so a format that culture cannot read will
            // throw.
            return DateTime.Parse(value);
        }

        /// <summary>
        /// 获取可空日期环境变量
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public DateTime? GetEnvironmentNullableDateTime(string key)
        {
            string value = GetEnvironmentValue(key);
            // Empty means null here, unlike the non-nullable getter, which throws.
            if (string.IsNullOrEmpty(value)) return null;
            return DateTime.Parse(value);
        }

        Dal.System.EnvironmentDal envDal = Printery.IDal.DalFactory.GetDal<Dal.System.EnvironmentDal>();
    }
}
