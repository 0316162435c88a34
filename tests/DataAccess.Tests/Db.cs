using System.Data;
using System.Data.SqlClient;
using DataAccess;

// Reads and writes the tables that have no reader or writer in the library, with parameterised SQL.
public static class Db
{
    public static DataTable Select(string sql, params SqlParameter[] parameters)
    {
        DataSet dataSet = new DataSet();
        SQLHelper.FillDataset(DataBaseConnection.ConnectionString, CommandType.Text, sql, dataSet, null, parameters);
        return dataSet.Tables[0];
    }

    public static void Execute(string sql, params SqlParameter[] parameters)
    {
        SQLHelper.ExecuteNonQuery(DataBaseConnection.ConnectionString, CommandType.Text, sql, parameters);
    }
}
