/*
 * Exercises UstProjectInfo against the database. It adds, finds and updates projects, lists
 * project types, keeps per-project sub-items and writes audit flags. NewProject builds a row on
 * the columns returned for project 0, and FareWipeTests uses it too for the projects its claims
 * and month results refer to.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using DataAccess;
using Model;
using Xunit;

public class ProjectTests
{
    // A project row as the form fills it, on the table that GetProjectInfo gives.
    public static DataRow NewProject(string number, string city, string supervisor, DateTime contractTime, decimal money)
    {
        // Columns not set here stay DBNull; the add test relies on this when it reads Note back.
        DataRow row = new UstProjectInfo().GetProjectInfo(0).NewRow();
        row["ProjectNumber"] = number;
        row["ProjectName"] = "项目" + number;
        row["ProjectTotalMoney"] = money;
        row["City"] = city;
        row["ContractTime"] = contractTime;
        row["MainSupervise"] = supervisor;
        row["IfInvoiced"] = false;
        return row;
    }

    [Fact]
    public void ProjectIsAddedFoundAndUpdated()
    {
        UstProjectInfo projects = new UstProjectInfo();
        int first = projects.AddProject(NewProject("P-100", "北京", "王五", new DateTime(2026, 2, 1), 1000m));
        int second = projects.AddProject(NewProject("P-101", "北京", "王五", new DateTime(2026, 2, 1), 2000m));
        // AddProject returns the new ProjectID, and each insert gets a larger one.
        Assert.True(second > first);

        DataRow row = projects.GetProjectInfo(first).Rows[0];
        Assert.Equal("P-100", row["ProjectNumber"]);
        Assert.Equal(1000m, row["ProjectTotalMoney"]);
        // Note was never set yet reads back as an empty string, so AddProject stores an empty
        // string in it.
        Assert.Equal("", row["Note"]);

        // The second argument selects the check. With 0 the number is looked up over all projects.
        // With 1 the project with the given ID is ignored, so the result is false when that
        // project is the only holder and true when another holds it. With 2 and these values the
        // result is false.
        Assert.True(projects.IsExistProjectNumber("P-100", 0, 0));
        Assert.False(projects.IsExistProjectNumber("P-999", 0, 0));
        Assert.False(projects.IsExistProjectNumber("P-100", 1, first));
        Assert.True(projects.IsExistProjectNumber("P-100", 1, second));
        Assert.False(projects.IsExistProjectNumber("P-100", 2, second));

        row["ProjectName"] = "改名";
        row["EncourageDetract"] = 12.5m;
        Assert.True(projects.UpdateProject(row));
        Assert.Equal("改名", projects.GetProjectInfo(first).Rows[0]["ProjectName"]);
        Assert.Equal(12.5m, projects.GetProjectInfo(first).Rows[0]["EncourageDetract"]);
        row["ProjectID"] = 99999;
        // A ProjectID that matches no row makes UpdateProject return false rather than throw.
        Assert.False(projects.UpdateProject(row));

        DataRow undated = NewProject("P-102", "北京", "王五", DateTime.Now, 0m);
        undated["ContractTime"] = DBNull.Value;
        // A DBNull ContractTime makes AddProject throw FormatException, so callers must supply a
        // contract time.
        Assert.Throws<FormatException>(() => projects.AddProject(undated));
    }

    [Fact]
    public void ProjectTypesAreListedByID()
    {
        UstProjectInfo projects = new UstProjectInfo();
        // Before any type exists, the result has no columns at all, not only no rows.
        Assert.Empty(projects.GetProjectType().Columns.Cast<DataColumn>());

        // IDs are inserted in descending order so the listing shows that GetProjectType sorts by
        // ID.
        foreach (int id in new[] { 2, 1 })
            Db.Execute("insert into Sys_ProjectType(ID, TypeName) values(@ID, @TypeName)", new SqlParameter("@ID", id), new SqlParameter("@TypeName", "类别" + id));
        Assert.Equal(new object[] { 1, 2 }, projects.GetProjectType().Rows.Cast<DataRow>().Select(r => r["ID"]));
    }

    [Fact]
    public void SubItemsAreAddedChangedAndDeleted()
    {
        UstProjectInfo projects = new UstProjectInfo();
        int projectID = projects.AddProject(NewProject("P-200", "上海", "赵六", new DateTime(2026, 3, 1), 500m));
        DataTable table = projects.GetChildType(projectID);
        foreach (int id in new[] { 1, 2 })
        {
            DataRow child = table.NewRow();
            child["ID"] = id;
            child["ProjectID"] = projectID;
            // OrderID is 3 minus ID, so item 2 gets OrderID 1 and item 1 gets 2; the saved order
            // 2, 1 shows that GetChildType sorts by OrderID.
            child["OrderID"] = 3 - id;
            child["ProjectType"] = "类别" + id;
            child["SampleNumber"] = 10 * id;
            child["UnitPrice"] = 2.5m;
            child["ChildMoney"] = 25m * id;
            child["Note"] = DBNull.Value;
            projects.DataAdd_Child(child);
            // The row is also kept in the local table so that item 1 can be sent again below.
            table.Rows.Add(child);
        }
        // Adding item 1 again throws SqlException instead of being skipped or overwriting the
        // existing item.
        Assert.Throws<SqlException>(() => projects.DataAdd_Child(table.Rows[0]));

        DataTable saved = projects.GetChildType(projectID);
        Assert.Equal(new object[] { 2, 1 }, saved.Rows.Cast<DataRow>().Select(r => r["ID"]));
        // A DBNull note on a sub-item stays NULL, unlike the project Note.
        Assert.Equal(DBNull.Value, saved.Rows[0]["Note"]);

        saved.Rows[0]["ChildMoney"] = 99.99m;
        projects.DataUpdate_Child(saved.Rows[0]);
        // saved.Rows[0] is item 2, so the single item left must carry the updated 99.99.
        projects.DataDelete_Child(1, projectID);
        DataRow left = Assert.Single(projects.GetChildType(projectID).Rows.Cast<DataRow>());
        Assert.Equal(99.99m, left["ChildMoney"]);
    }

    [Fact]
    public void AuditIsWrittenToTheColumnsOfItsType()
    {
        UstProjectInfo projects = new UstProjectInfo();
        int projectID = projects.AddProject(NewProject("P-300", "广州", "钱七", new DateTime(2026, 4, 1), 100m));

        Assert.True(projects.UpdateAudit(projectID, EmProjectAuditType.AuditType.预算审核, true, "甲"));
        Assert.True(projects.UpdateAudit(projectID, EmProjectAuditType.AuditType.车船票, true, "乙"));
        Assert.True(projects.UpdateAudit(projectID, EmProjectAuditType.AuditType.伙食补助费, false, "丙"));
        DataRow row = projects.GetProjectInfo(projectID).Rows[0];
        // In call order, the three audit types write the Budget_, FareWipe_ and LocalWipe_ pairs
        // of flag and auditor.
        Assert.Equal(new object[] { true, "甲", true, "乙", false, "丙" },
            new[] { "Budget_IsAudit", "Budget_Auditor", "FareWipe_IsAudit", "FareWipe_Auditor", "LocalWipe_IsAudit", "LocalWipe_Auditor" }.Select(c => row[c]));

        // Project ID 0 and an unknown ID both make UpdateAudit return false.
        Assert.False(projects.UpdateAudit(0, EmProjectAuditType.AuditType.预算审核, true, "甲"));
        Assert.False(projects.UpdateAudit(99999, EmProjectAuditType.AuditType.预算审核, true, "甲"));
    }
}
