/*
 * Static helpers over System.Data.SqlClient. Every ExecuteNonQuery or FillDataset call opens its
 * own SqlConnection from the given string and disposes it, together with the command, when done.
 * The overloads that take object values run a stored procedure: they cast each value to
 * SqlParameter through ToParameters, then hand over to the CommandType overloads, which build the
 * command in CreateCommand. UpdateDataTable instead relies on the adapter already attached to the
 * builder.
 */
using System;
using System.Data;
using System.Data.SqlClient;

namespace DataAccess
{
    /// <summary>
    /// 数据库访问帮助类：执行SQL语句和存储过程，填充数据集，保存数据表
    /// </summary>
    public sealed class SQLHelper
    {
        /// <summary>
        /// Only static members are offered; the private constructor keeps instances from being
        /// made.
        /// </summary>
        private SQLHelper()
        { }

        /// <summary>
        /// 执行SQL语句或存储过程，返回受影响的行数
        /// </summary>
        public static int ExecuteNonQuery(string connectionString, CommandType commandType, string commandText, params SqlParameter[] commandParameters)
        {
            using (SqlConnection connection = new SqlConnection(connectionString))
            using (SqlCommand command = CreateCommand(connection, commandType, commandText, commandParameters))
            {
                connection.Open();
                return command.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// 执行存储过程，parameterValues为SqlParameter参数
        /// </summary>
        public static int ExecuteNonQuery(string connectionString, string spName, params object[] parameterValues)
        {
            // Every value must already be a SqlParameter; any other type throws
            // InvalidCastException in ToParameters.
            return ExecuteNonQuery(connectionString, CommandType.StoredProcedure, spName, ToParameters(parameterValues));
        }

        /// <summary>
        /// 执行SQL语句或存储过程，结果集依次填充到dataSet中，tableNames为各结果集的表名，可为null
        /// </summary>
        public static void FillDataset(string connectionString, CommandType commandType, string commandText, DataSet dataSet, string[] tableNames, params SqlParameter[] commandParameters)
        {
            using (SqlConnection connection = new SqlConnection(connectionString))
            using (SqlCommand command = CreateCommand(connection, commandType, commandText, commandParameters))
            using (SqlDataAdapter adapter = new SqlDataAdapter(command))
            {
                if (tableNames != null)
                {
                    //第一个结果集名为Table，其后为Table1、Table2……
                    for (int index = 0; index < tableNames.Length; index++)
                    {
                        // With tableNames {"A", "B"}, result set Table becomes A and Table1
                        // becomes B. Sets beyond the given names keep their default names.
                        adapter.TableMappings.Add(index == 0 ? "Table" : "Table" + index, tableNames[index]);
                    }
                }

                // Fill opens the closed connection itself and closes it again, so no Open call is
                // needed here.
                adapter.Fill(dataSet);
            }
        }

        /// <summary>
        /// 执行存储过程填充数据集，parameterValues为SqlParameter参数
        /// </summary>
        public static void FillDataset(string connectionString, string spName, DataSet dataSet, string[] tableNames, params object[] parameterValues)
        {
            FillDataset(connectionString, CommandType.StoredProcedure, spName, dataSet, tableNames, ToParameters(parameterValues));
        }

        /// <summary>
        /// 通过builder的DataAdapter保存数据表中新增、修改和删除的行
        /// </summary>
        public static void UpdateDataTable(SqlCommandBuilder builder, DataTable table)
        {
            // The builder must have a DataAdapter whose SelectCommand has a connection, because
            // the builder generates the insert, update and delete commands from it.
            builder.DataAdapter.Update(table);
        }

        private static SqlCommand CreateCommand(SqlConnection connection, CommandType commandType, string commandText, SqlParameter[] commandParameters)
        {
            SqlCommand command = new SqlCommand(commandText, connection);
            command.CommandType = commandType;

            if (commandParameters != null)
            {
                command.Parameters.AddRange(commandParameters);
            }

            return command;
        }

        private static SqlParameter[] ToParameters(object[] parameterValues)
        {
            return Array.ConvertAll(parameterValues, value => (SqlParameter)value);
        }
    }
}
