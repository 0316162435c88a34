/*
 * Exercises the system tables: daily messages, modules and their operations, the notice, per-user
 * permissions, and to-do items with their handlers. Each table is seeded through its class, or
 * with Db.Execute where the class has no writer. It is then read back through the class's list and
 * get methods.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using DataAccess;
using Model;
using Xunit;

public class SystemTests
{
    [Fact]
    public void DailyMessagesAreSavedAndListedInOrder()
    {
        SHeartEveryDay heart = new SHeartEveryDay();
        DataTable table = heart.List();
        // Rows.Add fills columns by position, so the values follow the column order that List
        // returns.
        table.Rows.Add("2026-01-02", "second", 2);
        table.Rows.Add("2026-01-01", "first", 1);
        // Content is saved as DBNull here; GetHeartContent later returns an empty string for it,
        // the same as for a day with no row.
        table.Rows.Add("2026-01-03", DBNull.Value, 3);
        heart.Save(table);

        table = heart.List();
        // The rows were added out of order, so this shows that List sorts by HeartDay.
        Assert.Equal(new[] { "2026-01-01", "2026-01-02", "2026-01-03" }, table.Rows.Cast<DataRow>().Select(r => (string)r["HeartDay"]));
        table.Rows[0]["HeartContent"] = "changed";
        // The reloaded table is saved again to write the edited content back.
        heart.Save(table);

        Assert.Equal("changed", heart.GetHeartContent("2026-01-01"));
        Assert.Equal("second", heart.GetHeartContent("2026-01-02"));
        Assert.Equal("", heart.GetHeartContent("2026-01-03"));
        Assert.Equal("", heart.GetHeartContent("2099-12-31"));
    }

    [Fact]
    public void ModulesAndOperationsAreListed()
    {
        Db.Execute("insert into S_Module(ModuleCode, FileCode, ModuleName) values(@ModuleCode, @FileCode, @ModuleName)",
            new SqlParameter("@ModuleCode", "M01"), new SqlParameter("@FileCode", "FrmProject"), new SqlParameter("@ModuleName", "项目"));
        Db.Execute("insert into S_ModuleOperation(ModuleCode, OperationCode, OperationName) values(@ModuleCode, @OperationCode, @OperationName)",
            new SqlParameter("@ModuleCode", "M01"), new SqlParameter("@OperationCode", "Add"), new SqlParameter("@OperationName", "添加"));

        Assert.Contains(new SModule().ListModule().Rows.Cast<DataRow>(), r => (string)r["ModuleCode"] == "M01" && (string)r["ModuleName"] == "项目");
        Assert.Equal("M01", new SModule().GetModuleCode("FrmProject"));
        // An unknown file code gives an empty string, not null.
        Assert.Equal("", new SModule().GetModuleCode("FrmUnknown"));
        Assert.Contains(new SModuleOperation().ListOperation().Rows.Cast<DataRow>(), r => (string)r["OperationCode"] == "Add" && (string)r["ModuleCode"] == "M01");
    }

    [Fact]
    public void NoticeIsSavedAndRead()
    {
        DateTime published = new DateTime(2026, 5, 4, 9, 30, 0);
        // The model property is Context while the column read back is Content, so SNotice maps the
        // one to the other.
        new SNotice().Save(new S_Notice { Context = "停电通知", People = "admin", PublishTime = published });

        // The test expects the saved notice to be the first row that Get returns.
        DataRow notice = new SNotice().Get().Rows[0];
        Assert.Equal("停电通知", notice["Content"]);
        Assert.Equal("admin", notice["People"]);
        Assert.Equal(published, notice["PublishTime"]);
    }

    [Fact]
    public void PermissionsOfOneUserAreSavedWithoutTouchingAnother()
    {
        SPermission permission = new SPermission();
        // Permissions for u2 are saved first so the later saves for u1 can be shown to leave them
        // alone.
        DataTable other = permission.ListPermission("u2");
        other.Rows.Add("u2", "M1", "Add");
        permission.SavePermission(other, "u2");

        DataTable table = permission.ListPermission("u1");
        table.Rows.Add("u1", "M1", "Add");
        table.Rows.Add("u1", "M2", "Add");
        permission.SavePermission(table, "u1");

        table = permission.ListPermission("u1");
        // One row is deleted and another edited in the reloaded table; the checks below show that
        // SavePermission applies both.
        table.Select("ModuleCode='M1'")[0].Delete();
        table.Select("ModuleCode='M2'")[0]["OperationCode"] = "Edit";
        permission.SavePermission(table, "u1");

        DataRow row = Assert.Single(permission.ListPermission("u1").Rows.Cast<DataRow>());
        Assert.Equal("Edit", row["OperationCode"]);
        // The two-argument overload takes the module code first, then the user code.
        Assert.Single(permission.ListPermission("M2", "u1").Rows.Cast<DataRow>());
        Assert.Empty(permission.ListPermission("M1", "u1").Rows.Cast<DataRow>());
        Assert.Equal("M1", Assert.Single(permission.ListPermission("u2").Rows.Cast<DataRow>())["ModuleCode"]);
    }

    [Fact]
    public void ToDoItemsAreAddedQueriedAndDeleted()
    {
        WaitDealwithThing things = new WaitDealwithThing();
        DateTime sent = new DateTime(2026, 6, 1, 8, 0, 0);
        // The item goes from u8 to u7. Query finds it for u8 but not for u7, so it matches on the
        // sender's code.
        things.Add(new S_WaitDealwithThing { Title = "审核", Content = "请审核项目", AcceptUserCode = "u7", AcceptPeople = "李四", SeenMark = false, FromUserCode = "u8", FromPeople = "张三", SendTime = sent });

        DataRow sentRow = Assert.Single(things.Query("u8").Rows.Cast<DataRow>());
        Assert.Empty(things.Query("u7").Rows);
        // ThingsID is assigned by the database, so it is taken from the query row for Get and
        // Delete.
        int thingsID = (int)sentRow["ThingsID"];
        DataRow row = things.Get(thingsID).Rows[0];
        Assert.Equal("请审核项目", row["Content"]);
        Assert.Equal(false, row["SeenMark"]);
        Assert.Equal(sent, row["SendTime"]);

        things.Delete(thingsID);
        Assert.Empty(things.Get(thingsID).Rows);
    }

    [Fact]
    public void ToDoHandlersAreListedAndDeleted()
    {
        // Two handlers share ThingsID 500, so deleting one can be checked against the other.
        foreach (string user in new[] { "h1", "h2" })
            Db.Execute("insert into S_WaitThingHandler(ThingsID, UserCode) values(@ThingsID, @UserCode)", new SqlParameter("@ThingsID", 500), new SqlParameter("@UserCode", user));

        WaitThingHandler handler = new WaitThingHandler();
        Assert.Single(handler.Get("h1", 500).Rows.Cast<DataRow>());
        Assert.Equal(500, Assert.Single(handler.List("h1").Rows.Cast<DataRow>())["ThingsID"]);

        // Delete takes the item ID, then the user code, and removes only that user's row.
        handler.Delete(500, "h1");
        Assert.Empty(handler.List("h1").Rows);
        Assert.Single(handler.List("h2").Rows.Cast<DataRow>());
    }
}
