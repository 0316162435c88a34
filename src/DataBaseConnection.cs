using System;
using System.Data.SqlClient;

namespace DataAccess
{
    /// <summary>
    /// 判定连接字符串是不是为空，而且设置连接字符串等的类别。
    /// </summary>
    public sealed class DataBaseConnection
    {
        //构造函数
        private DataBaseConnection()
        { }



        //数据库连接字符串
        private static string connString = string.Empty;
        /// <summary>
        /// 数据库连接字符串属性
        /// </summary>
        public static string ConnectionString
        {
            // Loaded from BaseIni on first read and cached; an empty result is fetched again on
            // the next read.
            get 
            {
                if (connString.Equals(string.Empty))
                {
                    connString = BaseIni.GetConnStr();
                }

                return connString;
            }
        }

        /// <summary>
        /// 得到数据库连接属性
        /// </summary>
        public static SqlConnection Connection
        {
            get
            {
                // Reads configuration.ini through ConnectionString on first use. Each call gives a
                // new, unopened connection that the caller must dispose.
                if (ConnectionString.Equals(string.Empty))
                {
                    return null;
                }

                return new SqlConnection(connString);
            }
        }
    }
}
