/*
 * Wraps a DbDataReader so columns can be read by name: each getter resolves the name with
 * GetOrdinal and then calls the reader's typed method at that ordinal. Overloads taking a
 * nullValue check IsDBNull first and return that value for database NULL. The single-argument
 * forms hand NULL straight to the reader's typed getter. GetString and the generic Get turn NULL
 * into an empty string and default(T). Read, NextResult, Close and Dispose forward to the reader,
 * so Read must still return true before values of a row are taken.
 */
using System;
using System.Text;
using System.Data.Common;
using Torravio.Common;

namespace Torravio.Common.Data
{
    /// <summary>
    /// 提供节省大量字符的方法封装DbDataReader的功能
    /// </summary>
    public class DataReaderWrapper : IDisposable
    {
        /// <summary>
        /// Every member goes through the Reader property to this field, and Dispose disposes it, so
        /// the wrapper takes over the reader's lifetime.
        /// </summary>
        private DbDataReader _reader;
        /// <summary>
        /// 获取reader对象
        /// </summary>
        public DbDataReader Reader
        {
            get { return this._reader; }
        }
        /// <summary>
        /// 初始化包装器
        /// </summary>
        /// <param name="reader"></param>
        public DataReaderWrapper(DbDataReader reader)
        {
            // There is no null check; a null reader only fails when a member is first used.
            this._reader = reader;
        }
        /// <summary>
        /// 当前行中的列数。
        /// </summary>
        public int FieldCount
        {
            get
            {
                return this.Reader.FieldCount;
            }
        }
        /// <summary>
        /// 获取bool值，指示数据读取器是否包含有一个或多个行
        /// </summary>
        public bool HasRows
        {
            get
            {
                return this.Reader.HasRows;
            }
        }
        /// <summary>
        /// 获取数据读取器是否关闭
        /// </summary>
        public bool IsClosed
        {
            get
            {
                return this.Reader.IsClosed;
            }
        }
        /// <summary>
        /// 获取以本机格式表示的列的值。 [C#中的属性]
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public object this[string name]
        {
            get
            {
                return this.Reader[name];
            }
        }
        /// <summary>
        /// 获取以本机格式表示的列的值。 [C#中的属性]
        /// </summary>
        /// <param name="ordinal"></param>
        /// <returns></returns>
        public object this[int ordinal]
        {
            get
            {
                return this.Reader[ordinal];
            }
        }
        /// <summary>
        /// 关闭 DBDataReader 对象。
        /// </summary>
        public void Close()
        {
            this.Reader.Close();
        }
        /// <summary>
        /// 将读取器前进到下一个结果。 
        /// </summary>
        /// <returns></returns>
        public bool NextResult()
        {
            return this.Reader.NextResult();
        }
        /// <summary>
        /// 返回指定的列是否被设置为 NULL。
        /// </summary>
        /// <param name="ordinal"></param>
        /// <returns></returns>
        public bool IsDBNull(int ordinal)
        {
            return this.Reader.IsDBNull(ordinal);
        }
        /// <summary>
        /// 返回指定的列是否被设置为 NULL。
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public bool IsDBNull(string name)
        {
            // An unknown column name fails in GetOrdinal before any NULL test happens.
            return this.Reader.IsDBNull(this.Reader.GetOrdinal(name));
        }
        /// <summary>
        /// 向前读取下一条数据
        /// </summary>
        /// <returns></returns>
        public bool Read()
        {
            return this.Reader.Read();
        }
        /// <summary>
        /// 以 Boolean 的形式获取指定列的值。 
        /// </summary>
        /// <param name="name">要检索的列名。</param>
        /// <returns></returns>
        public bool GetBoolean(string name)
        {
            return this.Reader.GetBoolean(this.Reader.GetOrdinal(name));
        }
        public bool GetBoolean(string name, bool nullValue)
        {
            // The ordinal is looked up once and reused for both the NULL test and the read; every
            // nullValue overload below follows this pattern.
            int index = this.Reader.GetOrdinal(name);
            if (this.Reader.IsDBNull(index)) return nullValue;
            return this.Reader.GetBoolean(index);
        }

        /// <summary>
        /// 以字节形式获取指定列的值。 
        /// </summary>
        /// <param name="name">要检索的列名。</param>
        /// <returns></returns>
        public byte GetByte(string name)
        {
            return this.Reader.GetByte(this.Reader.GetOrdinal(name));
        }
        public byte GetByte(string name, byte nullValue)
        {
            int index = this.Reader.GetOrdinal(name);
            if (this.Reader.IsDBNull(index)) return nullValue;
            return this.Reader.GetByte(index);
        }

        /// <summary>
        /// 以字符形式获取指定列的值。 
        /// </summary>
        /// <param name="name">要检索的列名。</param>
        /// <returns></returns>
        public char GetChar(string name)
        {
            return this.Reader.GetChar(this.Reader.GetOrdinal(name));
        }
        public char GetChar(string name, char nullValue)
        {
            int index = this.Reader.GetOrdinal(name);
            if (this.Reader.IsDBNull(index)) return nullValue;
            return this.Reader.GetChar(index);
        }

        /// <summary>
        /// 以日期/时间值的形式获取指定列的值。 
        /// </summary>
        /// <param name="name">要检索的列名。</param>
        /// <returns></returns>
        public DateTime GetDateTime(string name)
        {
            return this.Reader.GetDateTime(this.Reader.GetOrdinal(name));
        }
        public DateTime GetDateTime(string name, DateTime nullValue)
        {
            int index = this.Reader.GetOrdinal(name);
            if (this.Reader.IsDBNull(index)) return nullValue;
            return this.Reader.GetDateTime(index);
        }

        /// <summary>
        /// 以 Decimal 形式获取指定列的值。 
        /// </summary>
        /// <param name="name">要检索的列名。</param>
        /// <returns></returns>
        public decimal GetDecimal(string name)
        {
            return this.Reader.GetDecimal(this.Reader.GetOrdinal(name));
        }
        public decimal GetDecimal(string name, decimal nullValue)
        {
            int index = this.Reader.GetOrdinal(name);
            if (this.Reader.IsDBNull(index)) return nullValue;
            return this.Reader.GetDecimal(index);
        }

        /// <summary>
        /// 以双精度浮点数形式获取指定列的值。
        /// </summary>
        /// <param name="name">要检索的列名。</param>
        /// <returns></returns>
        public double GetDouble(string name)
        {
            return this.Reader.GetDouble(this.Reader.GetOrdinal(name));
        }
        public double GetDouble(string name, double nullValue)
        {
            int index = this.Reader.GetOrdinal(name);
            if (this.Reader.IsDBNull(index)) return nullValue;
            return this.Reader.GetDouble(index);
        }

        /// <summary>
        /// 以单精度浮点数形式获取指定列的值。
        /// </summary>
        /// <param name="name">要检索的列名。</param>
        /// <returns></returns>
        public float GetFloat(string name)
        {
            return this.Reader.GetFloat(this.Reader.GetOrdinal(name));
        }
        public float GetFloat(string name, float nullValue)
        {
            int index = this.Reader.GetOrdinal(name);
            if (this.Reader.IsDBNull(index)) return nullValue;
            return this.Reader.GetFloat(index);
        }

        /// <summary>
        /// 以 16 位带符号整数形式获取指定列的值。
        /// </summary>
        /// <param name="name">要检索的列名。</param>
        /// <returns></returns>
        public short GetShort(string name)
        {
            return this.Reader.GetInt16(this.Reader.GetOrdinal(name));
        }
        public short GetShort(string name, short nullValue)
        {
            int index = this.Reader.GetOrdinal(name);
            if (this.Reader.IsDBNull(index)) return nullValue;
            return this.Reader.GetInt16(index);
        }

        /// <summary>
        /// 以 32 位带符号整数形式获取指定列的值。 
        /// </summary>
        /// <param name="name">要检索的列名。</param>
        /// <returns></returns>
        public int GetInt(string name)
        {
            return this.Reader.GetInt32(this.Reader.GetOrdinal(name));
        }
        public int GetInt(string name, int nullValue)
        {
            int index = this.Reader.GetOrdinal(name);
            if (this.Reader.IsDBNull(index)) return nullValue;
            return this.Reader.GetInt32(index);
        }

        /// <summary>
        /// 以 64 位带符号整数形式获取指定列的值。 
        /// </summary>
        /// <param name="name">要检索的列名。</param>
        /// <returns></returns>
        public long GetLong(string name)
        {
            return this.Reader.GetInt64(this.Reader.GetOrdinal(name));
        }
        public long GetLong(string name, long nullValue)
        {
            int index = this.Reader.GetOrdinal(name);
            if (this.Reader.IsDBNull(index)) return nullValue;
            return this.Reader.GetInt64(index);
        }

        /// <summary>
        /// Reads the column as raw bytes rather than as a typed value and returns them as one
        /// signed 64-bit number.
        /// </summary>
        public long GetTimestamp(string name)
        {
            int index = this.Reader.GetOrdinal(name);
            // If GetBytes fills fewer than 8 bytes, the rest stay zero and are still shifted in.
            // For example, the bytes 01 02 alone give 0x0102000000000000.
            byte[] byteArray = new byte[8];
            this.Reader.GetBytes(index, 0, byteArray, 0, byteArray.Length);
            long lResult = 0;
            int i = 0;
            foreach (byte b in byteArray)
            {
                // Each byte after the first shifts the total left by one byte, so byte 0 ends up
                // most significant. For example, 00 00 00 00 00 00 01 02 gives 0x0102 = 258, and a
                // first byte of 0x80 or more gives a negative result.
                if (i++ > 0) lResult <<= 8;
                lResult |= b;
            }
            return lResult;
        }

        /// <summary>
        /// 以字符串形式获取指定列的值。
        /// </summary>
        /// <param name="name">要检索的列名。</param>
        /// <returns></returns>
        public string GetString(string name)
        {
            int index = this.Reader.GetOrdinal(name);
            // Unlike the typed getters, NULL here becomes an empty string, with no overload to
            // pick another value.
            if (this.Reader.IsDBNull(index)) return "";
            return this.Reader.GetString(index);
        }

        /// <summary>
        /// Converts a column value to T and accepts Nullable&lt;&gt; and enum targets. Example: a
        /// column holding long 3, read as int?, unwraps to Int32, converts 3L to 3, then builds
        /// int?(3).
        /// </summary>
        public T Get<T>(string name)
        {
            Type ret_type = typeof(T);
            int index = this.Reader.GetOrdinal(name);
            // NULL gives default(T): null for reference and Nullable types, zero for numbers and
            // enums.
            if (this.Reader.IsDBNull(index)) return default(T);
            object value = this.Reader.GetValue(index);
            // For a Nullable<X> target, the conversion is done to X and the Nullable is built at
            // the end.
            Type underType = Nullable.GetUnderlyingType(ret_type);
            if (underType != null) ret_type = underType;
            // Enums are converted to their underlying integer type, because ChangeType does not
            // target enum types. A boxed value of that type can be unboxed to the enum by the
            // final cast. Values that do not fit the target make ChangeType throw.
            object cvt_value = Convert.ChangeType(value, ret_type.IsEnum ? Enum.GetUnderlyingType(ret_type) : ret_type);
            // Unless EnumUtils.HasFlagsAttribute reports true, an integer not declared in the enum
            // throws. For example, with members 1 and 2, a stored 5 is rejected; when it reports
            // true, any integer passes.
            if (ret_type.IsEnum && !EnumUtils.HasFlagsAttribute(ret_type))
            {
                if (!Enum.IsDefined(ret_type, cvt_value))
                    throw new Exception("枚举类型\"" + ret_type.ToString() + "\"中没有定义\"" + (cvt_value == null ? "null" : cvt_value.ToString()) + "\"");
            }
            if (underType != null)
            {
                // The Nullable<X> is created through its single-argument constructor, taking the
                // converted value.
                System.Reflection.ConstructorInfo ctr = typeof(T).GetConstructor(new Type[] { underType });
                return (T)ctr.Invoke(new object[] { cvt_value });
            }
            else
                return (T)(cvt_value);
        }

        /// <summary>
        /// 释放使用器占用的所有资源。
        /// </summary>
        public void Dispose()
        {
            // Disposing the wrapper disposes the reader it was given.
            this.Reader.Dispose();
        }
    }
}
