/*
 * Tests that DataBaseConnection.Connection opens after its private static connString has been
 * emptied by reflection. It then checks that BaseIni.GetConnStr returns the expected string and
 * that DataBaseConnection.ConnectionString equals it. Parallel test runs are turned off for the
 * whole assembly.
 */
using System.Data;
using System.Data.SqlClient;
using System.Reflection;
using DataAccess;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class ConnectionTests
{
    [Fact]
    public void ConnectionOpensWithTheDecodedPasswordOnFirstUse()
    {
        // As in a new program: nothing has read ConnectionString yet.
        typeof(DataBaseConnection).GetField("connString", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, string.Empty);

        using (SqlConnection connection = DataBaseConnection.Connection)
        {
            connection.Open();
            Assert.Equal(ConnectionState.Open, connection.State);
        }
        Assert.Equal("Data Source=127.0.0.1,14331;Initial Catalog=Survey;Persist Security Info=True;User ID=survey;Password=surveyPass;", BaseIni.GetConnStr());
        Assert.Equal(BaseIni.GetConnStr(), DataBaseConnection.ConnectionString);
    }
}
