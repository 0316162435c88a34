/*
 * Exercises the fare-claim data layer against the database. It covers claims in Ust_FareWipeInfo,
 * their four kinds of expense lines and their payroll lines, then the per-person payroll totals,
 * the month payroll query and the per-supervisor month results. Each new row is built on the
 * columns of a query for key 0, so it matches the stored schema. Rows are saved through the class
 * under test and read back through Db or a list method. Several tests use fixed keys such as
 * WInfoID 700 and 800, and their single-row asserts expect no other rows under those keys.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using DataAccess;
using Xunit;

public class FareWipeTests
{
    /// <summary>
    /// xUnit creates a new test-class instance for each test, so this instance is not shared
    /// between tests.
    /// </summary>
    private readonly UstFareWipeInfo claims = new UstFareWipeInfo();

    /// <summary>
    /// AddClaim calls this with 0 only to get the table's columns for NewRow; its rows are never
    /// read.
    /// </summary>
    private static DataTable Claim(int winfoID)
    {
        return Db.Select("select * from Ust_FareWipeInfo where WInfoID=@WInfoID", new SqlParameter("@WInfoID", winfoID));
    }

    // A claim of the project, as the claim form fills it; returns its WInfoID.
    private int AddClaim(int projectID, string travelCity, DateTime endDate)
    {
        DataRow row = Claim(0).NewRow();
        row["ProjectID"] = projectID;
        row["ProjectNumber"] = "P-" + projectID;
        row["ProjectName"] = "项目";
        row["TravelCity"] = travelCity;
        row["SampleNumber"] = 20;
        row["Leader"] = "张三";
        row["MainSupervise"] = "王五";
        row["AidanceSupervise"] = "";
        row["Visitor"] = "李四";
        row["StartDate"] = endDate.AddDays(-3);
        row["EndDate"] = endDate;
        // DayNumber is set directly, not worked out from the dates; StartDate is three days before
        // EndDate, which matches the 3.
        row["DayNumber"] = 3;
        // DataAdd returns the new WInfoID, which the later tests use as the claim key for payroll
        // lines.
        return claims.DataAdd(row);
    }

    /// <summary>
    /// Builds a payroll line without saving it. Every count is 1 and UnitPrice and the deduction
    /// and bonus columns are 1. ShouldPay is ConfirePay plus 2, so ConfirePay 40 gives ShouldPay
    /// 42, as the month payroll test checks.
    /// </summary>
    private DataRow PayrollLine(int winfoID, int id, string name, decimal confirePay)
    {
        DataRow row = claims.ListPayroll(0).NewRow();
        foreach (string column in new[] { "SampleNumber", "BlankOutNumber", "RegularNumber" })
            row[column] = 1;
        foreach (string column in new[] { "UnitPrice", "DetractTax", "DetractOtherMoney", "EncourageMoney" })
            row[column] = 1m;
        row["ID"] = id;
        row["WInfoID"] = winfoID;
        // OrderID starts equal to ID; the listing test overrides it to show that ListPayroll sorts
        // by OrderID.
        row["OrderID"] = id;
        row["Name"] = name;
        row["ShouldPay"] = confirePay + 2;
        row["ConfirePay"] = confirePay;
        row["SignAccept"] = name;
        row["Note"] = "";
        return row;
    }

    [Fact]
    public void ClaimIsAddedUpdatedAuditedAndDeleted()
    {
        int winfoID = AddClaim(1, "拉萨", new DateTime(2026, 7, 10));

        DataRow row = Claim(winfoID).Rows[0];
        // A new claim starts with IsAudit false.
        Assert.Equal(false, row["IsAudit"]);
        row["TravelCity"] = "成都";
        row["EndDate"] = new DateTime(2026, 7, 12);
        // ProjectName is changed here only to show that DataUpdate leaves the stored name alone
        // while it writes TravelCity and EndDate.
        row["ProjectName"] = "不改";
        claims.DataUpdate(row, winfoID);
        row = Claim(winfoID).Rows[0];
        Assert.Equal("成都", row["TravelCity"]);
        Assert.Equal(new DateTime(2026, 7, 12), row["EndDate"]);
        Assert.Equal("项目", row["ProjectName"]);

        Assert.True(claims.UpdateAudit(winfoID, true));
        Assert.Equal(true, Claim(winfoID).Rows[0]["IsAudit"]);
        // UpdateAudit returns false when no claim has the key 99999.
        Assert.False(claims.UpdateAudit(99999, true));

        claims.DataDelete(winfoID);
        Assert.Empty(Claim(winfoID).Rows);
    }

    [Fact]
    public void ClaimLinesAreAddedChangedAndDeleted()
    {
        // The four line tables go through the same add, update and delete steps, passed in as
        // delegates.
        CheckLines("Ust_FareWipe_LongTraffic", claims.DataAdd_LongTraffic, claims.DataUpdate_LongTraffic, claims.DataDelete_LongTraffic);
        CheckLines("Ust_FareWipe_InCity", claims.DataAdd_InCity, claims.DataUpdate_InCity, claims.DataDelete_InCity);
        CheckLines("Ust_FareWipe_Other", claims.DataAdd_Other, claims.DataUpdate_Other, claims.DataDelete_Other);
        CheckLines("Ust_FareWipe_Operation", claims.DataAdd_Operation, claims.DataUpdate_Operation, claims.DataDelete_Operation);
    }

    private static void CheckLines(string table, Action<DataRow> add, Action<DataRow> update, Action<int, int> delete)
    {
        string select = "select * from " + table + " where WInfoID=@WInfoID order by ID";
        DataRow row = Db.Select(select, new SqlParameter("@WInfoID", 0)).NewRow();
        // Fills every column by type. A string column gets its own name, a date column a fixed
        // date, and any other column 1 converted to its type, such as 1m for decimal.
        foreach (DataColumn column in row.Table.Columns)
            row[column] = column.DataType == typeof(string) ? column.ColumnName : column.DataType == typeof(DateTime) ? (object)new DateTime(2026, 7, 1) : Convert.ChangeType(1, column.DataType);
        // Overrides the 1 the loop gave WInfoID, so both lines sit under claim key 700.
        row["WInfoID"] = 700;
        add(row);
        // The same DataRow is added a second time with only ID changed; the loop gave the first
        // add ID 1.
        row["ID"] = 2;
        add(row);

        row["ID"] = 1;
        row["PayMoney"] = 88.8m;
        row["Note"] = "改";
        update(row);
        // Deleting ID 1 under WInfoID 701 must remove nothing, so the single row left, ID 1 with
        // the new PayMoney, shows that delete matches both keys.
        delete(2, 700);
        delete(1, 701);

        DataRow saved = Assert.Single(Db.Select(select, new SqlParameter("@WInfoID", 700)).Rows.Cast<DataRow>());
        Assert.Equal(88.8m, saved["PayMoney"]);
        Assert.Equal("改", saved["Note"]);
    }

    [Fact]
    public void PayrollLinesAreAddedChangedDeletedAndListedInOrder()
    {
        claims.DataAdd_Payroll(PayrollLine(800, 1, "甲", 10m));
        DataRow line = PayrollLine(800, 2, "乙", 20m);
        // With OrderID 0 this line must list first, ahead of the lines with OrderID 1 and 3.
        line["OrderID"] = 0;
        claims.DataAdd_Payroll(line);
        claims.DataAdd_Payroll(PayrollLine(800, 3, "丙", 30m));
        Assert.Equal(new object[] { "乙", "甲", "丙" }, claims.ListPayroll(800).Rows.Cast<DataRow>().Select(r => r["Name"]));

        line["ConfirePay"] = 25.5m;
        // The in-memory line keeps ID 2 under WInfoID 800, so this update targets the second line
        // added.
        claims.DataUpdate_Payroll(line);
        claims.DataDelete_Payroll(3, 800);
        DataTable table = claims.ListPayroll(800);
        Assert.Equal(new object[] { "乙", "甲" }, table.Rows.Cast<DataRow>().Select(r => r["Name"]));
        Assert.Equal(25.5m, table.Rows[0]["ConfirePay"]);
    }

    [Fact]
    public void PayrollTotalsAreSummedPerPersonAndAwayFromTheProjectCity()
    {
        int projectID = new UstProjectInfo().AddProject(ProjectTests.NewProject("P-500", "北京", "王五", new DateTime(2026, 8, 1), 100m));
        // One claim is in the project's own city and one is elsewhere.
        int local = AddClaim(projectID, "北京", new DateTime(2026, 8, 5));
        int away = AddClaim(projectID, "拉萨", new DateTime(2026, 8, 9));
        claims.DataAdd_Payroll(PayrollLine(local, 1, "张三", 100m));
        claims.DataAdd_Payroll(PayrollLine(local, 2, "李四", 50.25m));
        claims.DataAdd_Payroll(PayrollLine(away, 1, "张三", 30m));

        // The stat runs before and after StatRemoteWipeSumPay. The expected totals show that a
        // rerun neither doubles the sums nor clears the remote figure.
        claims.DataStat_FareWipeSumPay(projectID);
        claims.StatRemoteWipeSumPay(projectID);
        claims.DataStat_FareWipeSumPay(projectID);

        DataTable totals = new UstPayrollWipe().ListByProjectID(projectID);
        // FareWipeSumPay adds ConfirePay over both claims per person: 100 + 30 = 130.
        // RemoteWipeSumPay counts only the claim whose TravelCity differs from the project City
        // (30), and a person with no such line gets 0.
        Assert.Equal(new object[] { "张三", 1, 130m, 30m, "李四", 2, 50.25m, 0m },
            totals.Rows.Cast<DataRow>().SelectMany(r => new[] { r["Name"], r["OrderID"], r["FareWipeSumPay"], r["RemoteWipeSumPay"] }));
    }

    [Fact]
    public void MonthPayrollCountsOnlyClaimsEndingInThePeriod()
    {
        // The three claims end on the period's last day, an hour before it starts and the day
        // after it ends. Only the first (ConfirePay 40) is counted, so an end time just before the
        // start is excluded.
        int inside = AddClaim(2, "西安", new DateTime(2031, 1, 31));
        int before = AddClaim(2, "西安", new DateTime(2030, 12, 31, 23, 0, 0));
        int after = AddClaim(2, "西安", new DateTime(2031, 2, 1));
        claims.DataAdd_Payroll(PayrollLine(inside, 1, "月结", 40m));
        claims.DataAdd_Payroll(PayrollLine(before, 1, "月结", 400m));
        claims.DataAdd_Payroll(PayrollLine(after, 1, "月结", 4000m));

        DataRow row = Assert.Single(new UstMonthPayroll().Query(new DateTime(2031, 1, 1), new DateTime(2031, 1, 31)).Rows.Cast<DataRow>());
        Assert.Equal(new object[] { "月结", 42m, 1m, 1m, 1m, 40m },
            new[] { "Name", "ShouldPay", "DetractTax", "DetractOtherMoney", "EncourageMoney", "ConfirePay" }.Select(c => row[c]));
    }

    [Fact]
    public void MonthResultsAreCountedPerSupervisorAndUpdated()
    {
        Guid monthRepID = Guid.NewGuid();
        // Ust_MonthRep has no writer here, so the report period is inserted directly.
        Db.Execute("insert into Ust_MonthRep(MonthRepID, StartTime, EndTime) values(@MonthRepID, @StartTime, @EndTime)",
            new SqlParameter("@MonthRepID", monthRepID), new SqlParameter("@StartTime", new DateTime(2032, 3, 1)), new SqlParameter("@EndTime", new DateTime(2032, 3, 31)));
        UstProjectInfo projects = new UstProjectInfo();
        // The contract times fall on the first day, the last day and the day after the period.
        projects.AddProject(ProjectTests.NewProject("P-600", "北京", "监理孙八", new DateTime(2032, 3, 1), 100.5m));
        projects.AddProject(ProjectTests.NewProject("P-601", "北京", "监理孙八", new DateTime(2032, 3, 31), 200m));
        projects.AddProject(ProjectTests.NewProject("P-602", "北京", "监理孙八", new DateTime(2032, 4, 1), 400m));

        UstMonthYGYJ results = new UstMonthYGYJ();
        // Statistic runs twice for one report. A single row with count 2 and money 100.5 + 200 =
        // 300.5 shows that the rerun replaces the result and that the later project is left out.
        results.Statistic(monthRepID);
        results.Statistic(monthRepID);
        // Part of the stored supervisor name is enough to find the row.
        DataRow row = Assert.Single(results.List("孙八").Rows.Cast<DataRow>());
        Assert.Equal(new object[] { monthRepID, 2, 300.5m }, new[] { row["MonthRepID"], row["ProjectCount"], row["ProjectMoney"] });

        row["SuperviseFare"] = 66m;
        row["Note"] = "已核";
        results.Update(row);
        row = results.List("孙八").Rows[0];
        Assert.Equal(new object[] { 66m, "已核" }, new[] { row["SuperviseFare"], row["Note"] });
        // A name that matches nothing gives an empty table.
        Assert.Empty(results.List("无此人").Rows);
    }
}
