/*
 * Maps five information-center tables to LINQ to SQL entity classes by table name; the classes
 * declare no columns.
 */
using System.Data.Linq.Mapping;

namespace Applications.InfoCenter
{
    // 信息中心实体（DataClassesDataContext 的五张表）
    [Table(Name = "dbo.App_Info_Directory")]
    public class App_Info_Directory { }

    [Table(Name = "dbo.App_Info_ReadLog")]
    public class App_Info_ReadLog { }

    [Table(Name = "dbo.App_Info_Document")]
    public class App_Info_Document { }

    [Table(Name = "dbo.App_Info_ModifyLog")]
    public class App_Info_ModifyLog { }

    [Table(Name = "dbo.App_Info_Purview")]
    public class App_Info_Purview { }
}
