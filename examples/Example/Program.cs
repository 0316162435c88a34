/*
 * Creates a project through UstProjectInfo, adds two sub-item rows and prints them, then files a
 * travel claim through UstFareWipeInfo with one long-distance fare and two payroll lines, and
 * finally calls DataStat_FareWipeSumPay and prints the project's payroll rows from UstPayrollWipe.
 * The ID returned by AddProject keys the sub-items, the claim and the final statistics call. The
 * ID returned by the claim's DataAdd keys its fare and payroll rows, so the calls must run in this
 * order.
 */
using System;
using System.Data;
using DataAccess;

namespace Example
{
    // Does the Windows Forms program's part: a project with two sub-items, a travel claim with a
    // long-distance fare and payroll lines for two people, then the project's payroll totals.
    public static class Program
    {
        public static void Main()
        {
            UstProjectInfo projects = new UstProjectInfo();
            // The table for ID 0 serves only as a template: NewRow gives a detached row with that
            // table's columns, and AddProject then receives this row.
            DataRow project = projects.GetProjectInfo(0).NewRow();
            project["ProjectNumber"] = "P-2026-001";
            project["ProjectName"] = "城市居民满意度调查";
            project["ProjectTotalMoney"] = 50000m;
            project["City"] = "北京";
            project["ContractTime"] = new DateTime(2026, 3, 1);
            project["MainSupervise"] = "王五";
            project["IfInvoiced"] = false;
            int projectID = projects.AddProject(project);

            DataTable children = projects.GetChildType(projectID);
            // ID 1 gives the first project type, 100 samples and 5000. ID 2 gives the second type,
            // 200 samples and 10000.
            for (int id = 1; id <= 2; id++)
            {
                DataRow child = children.NewRow();
                child["ID"] = id;
                child["ProjectID"] = projectID;
                child["OrderID"] = id;
                child["ProjectType"] = id == 1 ? "入户访问" : "电话访问";
                child["SampleNumber"] = 100 * id;
                child["UnitPrice"] = 50m;
                child["ChildMoney"] = 5000m * id;
                child["Note"] = "";
                projects.DataAdd_Child(child);
            }
            foreach (DataRow child in projects.GetChildType(projectID).Rows)
                Console.WriteLine("Sub-item {0}: {1}, {2} samples, {3}", child["OrderID"], child["ProjectType"], child["SampleNumber"], child["ChildMoney"]);

            UstFareWipeInfo claims = new UstFareWipeInfo();
            DataTable claimTable = new DataTable();
            // Rows.Add below fills these columns by position, so its values must follow this
            // column order.
            foreach (string column in new[] { "ProjectID", "ProjectNumber", "ProjectName", "TravelCity", "SampleNumber", "Leader", "MainSupervise", "AidanceSupervise", "Visitor", "StartDate", "EndDate", "DayNumber" })
                claimTable.Columns.Add(column, typeof(object));
            int winfoID = claims.DataAdd(claimTable.Rows.Add(projectID, "P-2026-001", "城市居民满意度调查", "拉萨", 100, "张三", "王五", "", "李四", new DateTime(2026, 4, 1), new DateTime(2026, 4, 5), 5));

            DataTable fares = new DataTable();
            foreach (string column in new[] { "ID", "WInfoID", "OrderID", "TravelDate", "Personnel", "StartPoint", "EndPoint", "ThingPurpose", "Transport", "Number", "UnitPrice", "PayMoney", "Note" })
                fares.Columns.Add(column, typeof(object));
            // 2 tickets at 760 give the 1520 passed as PayMoney.
            claims.DataAdd_LongTraffic(fares.Rows.Add(1, winfoID, 1, new DateTime(2026, 4, 1), "张三", "北京", "拉萨", "入户访问", "火车", 2, 760m, 1520m, ""));

            DataTable payroll = claims.ListPayroll(winfoID);
            // Rows.Add fills the columns of the table that ListPayroll returns by position, and
            // also adds the row to that table.
            claims.DataAdd_Payroll(payroll.Rows.Add(1, winfoID, 1, "张三", 60, 30m, 0, 60, 1800m, 100m, 0m, 200m, 1900m, "张三", ""));
            claims.DataAdd_Payroll(payroll.Rows.Add(2, winfoID, 2, "李四", 40, 30m, 2, 38, 1140m, 50m, 0m, 0m, 1090m, "李四", ""));

            claims.DataStat_FareWipeSumPay(projectID);
            foreach (DataRow row in new UstPayrollWipe().ListByProjectID(projectID).Rows)
                Console.WriteLine("{0} {1}: {2}", row["OrderID"], row["Name"], row["FareWipeSumPay"]);
        }
    }
}
