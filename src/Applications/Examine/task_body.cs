/*
 * Reads and writes rows of the app_examine_task table through OleDb DataSets, with no state kept
 * between calls. The three query methods sort tasks by their left-joined app_examine_task_instance
 * rows: tasks with no instance, tasks with an instance holding a value, and tasks with an instance
 * whose value is null. Insert, update and delete each load the target row into a DataSet and
 * attach an OleDbCommandBuilder. They change the row in memory and then call Update, which turns
 * the change into SQL. Each call gets its connection from helper.GetConnection() and builds its
 * own adapter.
 */
using System.Data;
using System.Web;
using System.Data.OleDb;

namespace Applications.Examine
{
    public class task_body
    {
        public task_body()
        {       
        }

        public static DataSet get_all_task_bodys()
        {
            DataSet ds = new DataSet();
            // The left join keeps tasks that have no instance, and the filter on a null instance
            // id keeps only those tasks, so the result is tasks that have never had an instance
            // row.
            string sql = "select * from app_examine_task where id in (select distinct id from (select app_examine_task.id, app_examine_task_instance.id as instance_id, app_examine_task_instance.value as value from app_examine_task left join app_examine_task_instance on app_examine_task.id = app_examine_task_instance.task_id where app_examine_task_instance.id is null and app_examine_task_instance.value is null) a) order by id";
            OleDbDataAdapter da = new OleDbDataAdapter(sql, helper.GetConnection());
            da.Fill(ds);
            return ds;
        }

        public static void insert_task_body(string name, int type, int model_id, bool is_execute, string members, bool is_expand, string task_content)
        {
            DataSet ds = new DataSet();

            // The condition is never true, so no rows come back and only the table layout is
            // loaded for the command builder to generate an INSERT from.
            string sql = "select * from app_examine_task where 1 = 2";
            OleDbDataAdapter da = new OleDbDataAdapter(sql, helper.GetConnection());
            OleDbCommandBuilder cb = new OleDbCommandBuilder(da);
            // Brackets quote column names such as name and type in the SQL that the builder
            // generates.
            cb.QuotePrefix = "[";
            cb.QuoteSuffix = "]";
            // FillSchema loads column types and the key, which the command builder needs to
            // generate its statements.
            da.FillSchema(ds, SchemaType.Mapped);
            da.Fill(ds);

            DataTable dt = ds.Tables[0];
            DataRow dr = dt.NewRow();
            dr["name"] = name;
            dr["type"] = type;
            dr["model_id"] = model_id;
            dr["is_execute"] = is_execute;
            dr["members"] = members;
            dr["is_expand"] = is_expand;
            dr["task_content"] = task_content;
            dt.Rows.Add(dr);
            // Update sends the single added row as an INSERT; id is never set here, so its value
            // comes from the database side.
            da.Update(ds);
        }

        public static void update_task_body(int original_id, string name, int type, int model_id, bool is_execute, string members, bool is_expand, string task_content)
        {
            DataSet ds = new DataSet();

            // original_id is an int, so the concatenated text is only digits.
            string sql = "select * from app_examine_task where id = " + original_id.ToString();
            OleDbCommand cmd = new OleDbCommand(sql, helper.GetConnection());
            OleDbDataAdapter da = new OleDbDataAdapter(cmd);
            OleDbCommandBuilder cb = new OleDbCommandBuilder(da);
            cb.QuotePrefix = "[";
            cb.QuoteSuffix = "]";
            da.FillSchema(ds, SchemaType.Mapped);
            da.Fill(ds);

            DataTable dt = ds.Tables[0];
            // When no row has that id, nothing is written and no error is raised.
            if (dt.Rows.Count > 0)
            {
                DataRow dr = dt.Rows[0];
                dr["name"] = name;
                dr["type"] = type;
                dr["model_id"] = model_id;
                dr["is_execute"] = is_execute;
                dr["members"] = members;
                dr["is_expand"] = is_expand;
                dr["task_content"] = task_content;
                da.Update(ds);
            }
        }

        public static void delete_task_body(int original_id)
        {
            DataSet ds = new DataSet();

            string sql = "select * from app_examine_task where id = " + original_id.ToString();
            OleDbCommand cmd = new OleDbCommand(sql, helper.GetConnection());
            OleDbDataAdapter da = new OleDbDataAdapter(cmd);
            OleDbCommandBuilder cb = new OleDbCommandBuilder(da);
            cb.QuotePrefix = "[";
            cb.QuoteSuffix = "]";
            da.FillSchema(ds, SchemaType.Mapped);
            da.Fill(ds);

            DataTable dt = ds.Tables[0];
            if (dt.Rows.Count > 0)
            {
                DataRow dr = dt.Rows[0];
                // Delete only marks the row; the DELETE statement is issued by the following
                // Update.
                dr.Delete();
                da.Update(ds);
            }
        }

        public static DataSet get_task_bodys_1()
        {
            DataSet ds = new DataSet();
            // Selects tasks with at least one instance that has a non-null value.
            string sql = "select * from app_examine_task where id in (select distinct id from (select app_examine_task.id, app_examine_task_instance.id as instance_id, app_examine_task_instance.value as value from app_examine_task left join app_examine_task_instance on app_examine_task.id = app_examine_task_instance.task_id where app_examine_task_instance.id is not null and app_examine_task_instance.value is not null) a) order by id";
            OleDbDataAdapter da = new OleDbDataAdapter(sql, helper.GetConnection());
            da.Fill(ds);
            return ds;
        }

        public static DataSet get_task_bodys_2()
        {
            DataSet ds = new DataSet();
            // Selects tasks with at least one instance whose value is null; a task with both kinds
            // of instance also appears in get_task_bodys_1.
            string sql = "select * from app_examine_task where id in (select distinct id from (select app_examine_task.id, app_examine_task_instance.id as instance_id, app_examine_task_instance.value as value from app_examine_task left join app_examine_task_instance on app_examine_task.id = app_examine_task_instance.task_id where app_examine_task_instance.id is not null and app_examine_task_instance.value is null) a) order by id";
            OleDbDataAdapter da = new OleDbDataAdapter(sql, helper.GetConnection());
            da.Fill(ds);
            return ds;
        }
    }
}
