using System;

/// <summary>
/// Purview 的摘要说明
/// </summary>
public class Purview
{
	public Purview()
	{
	}
    /// <summary>
    /// 添加
    /// </summary>
    /// <param name="UserId">用户ID</param>
    /// <param name="Dept">管理机构</param>
    /// <param name="Purview">权限列表</param>
    /// <returns></returns>
    public int AddNew(string UserId, string Dept, string Purview)
    {
        // Quotes are doubled so each value stays inside its literal. A null argument is stored as
        // an empty string.
        string sqlstr = "insert into app_assets_purview(userid,managedept,purview) values('" + SqlText(UserId) + "','" + SqlText(Dept) + "','" + SqlText(Purview) + "')";
        return Conn.ExecuteSql(sqlstr);
    }

    /// <summary>
    /// 删除
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    public int Delete(string id)
    {
        long idValue;
        // An ID that is not a number returns 0 without running any SQL.
        if (!long.TryParse(id, out idValue))
            return 0;
        string sqlstr = "delete app_assets_purview where id=" + idValue;
        return Conn.ExecuteSql(sqlstr);

    }

    /// <summary>
    /// 编辑
    /// </summary>
    /// <param name="Dept"></param>
    /// <param name="Purview"></param>
    /// <param name="Id"></param>
    /// <returns></returns>
    public int Modify(string Dept, string Purview, string Id)
    {
        long idValue;
        if (!long.TryParse(Id, out idValue))
            return 0;
        string sqlstr = "update app_assets_purview set managedept='" + SqlText(Dept) + "',purview='" + SqlText(Purview) + "' where id=" + idValue;
        return Conn.ExecuteSql(sqlstr);
    }

    /// <summary>
    /// 转义SQL字符串中的单引号
    /// </summary>
    private static string SqlText(string value)
    {
        // Null passes through unchanged, and string concatenation then turns it into an empty
        // string.
        return value == null ? null : value.Replace("'", "''");
    }
};
