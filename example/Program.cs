// The README's example: makes a little data, then calls a few of the library's operations against the SQL Server stand-in.
using System;
using System.Linq;
using Applications.TimeCard;
using JALSALIA.Comm;
using JALSALIA.MeterialManage;
using JALSALIA.MeterialManage.Base;
using JALSALIA.MeterialManage.Web.Stat;

class Program
{
    /// <summary>
    /// Runs one statement on a new connection to the application database and ignores the
    /// affected-row count.
    /// </summary>
    static void Sql(string sql)
    {
        DBHelper.ExecCommand(DBHelper.CreateDataConnection(Config.JALSALIAApplicationConnectString), sql);
    }

    static void Main()
    {
        // 一个仓库、一种物资
        int id = new Random().Next(1000000, 2000000000);
        // The same random id (1,000,000 up to 1,999,999,999) keys the depot, logic depot, material
        // and breed, so the rows can point at each other; it is concatenated into the SQL text.
        Sql("insert into Stock_PhysicsDepot (PDID, Name) values (" + id + ", '一号库')");
        Sql("insert into Stock_LogicDepot (LogicDepotID, Name, PDID, MasterManagerID) values (" + id + ", '材料库', " + id + ", 0)");
        Sql("insert into Stock_Meterial (MeterialID, Code, Name, Unit, IsTurnOverMeterial) values (" + id + ", 'M" + id + "', '水泥', '吨', 0)");
        Sql("insert into Stock_MeterialBreed (MeterialBreedID, MeterialID, Name) values (" + id + ", " + id + ", '海螺')");

        // 入库单：开单、编号、明细、执行入库
        Stock_Input bill = new Stock_Input { InputDate = DateTime.Now, LogicDepotID = id, InputMode = 0, MemberID = id, ProviderID = id };
        // The bill is stored first, and only after that is its code built from GetSn and saved
        // with Edit.
        Stock_InputOP.Add(bill);
        bill.Code = Code.InputCode((int)bill.GetSn());
        Stock_InputOP.Edit(bill);
        // The detail line ties to the bill through InputID; Money is Num × Price, 10 × 350 = 3500.
        Stock_InputDetailOP.Add(new Stock_InputDetail { InputID = bill.InputID, MeterialID = id, MeterialBreedID = id, Num = 10, Price = 350, Money = 3500 });
        bill.ExecRK();
        // Single throws unless exactly one stock row exists for this depot and material after
        // ExecRK.
        Stock_Store store = new Stock_StoreOP().GetData(" StockDepotID=" + id + " and MeterialID=" + id).Single();
        Console.WriteLine("Receipt {0} executed: stock {1} at {2}", bill.Code, store.StockNum, store.StockPrice);

        // 价格分析报表（T5）的表格脚本
        Console.WriteLine(new T5 { MeterialID = id, BeginDate = DateTime.Today, EndDate = DateTime.Today, BeginRow = 1 }.BindData());

        // 一个人员的工作日历
        TimeCardUtility card = new TimeCardUtility(Guid.NewGuid());
        Console.WriteLine("Work time {0}-{1}, workdays this month: {2}", card.GetWorkTimeStart(), card.GetWorkTimeEnd(), card.GetWorkdays(DateTime.Today).Count);
    }
}
