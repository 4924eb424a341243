/*
 * Reads rows of app_examine_task_instance for one task into a DataSet through OleDb adapters on
 * the connection from helper.GetConnection(). It can return every row of the task, only the rows
 * with one instance_number, or one summary row per instance_number. Each method builds its own
 * adapter, and Fill opens and closes the connection itself.
 */
using System.Data;
using System.Data.OleDb;

namespace Applications.Examine
{
    public class task_instance_body
    {
        public task_instance_body()
        {
        }

        public DataSet get_all_task_instance_bodys(int task_id)
        {
            DataSet ds = new DataSet();

            // task_id is an int, so its text holds only digits and a possible minus sign; rows
            // come back in id order.
            string queryString = "select * from app_examine_task_instance where task_id = " + task_id.ToString()+" order by id";

            OleDbDataAdapter dAdapter = new OleDbDataAdapter(queryString, helper.GetConnection());
            dAdapter.Fill(ds);

            return ds;
        }

        public DataSet get_all_task_instance_bodys(int task_id, string instance_number)
        {
            DataSet ds = new DataSet();

            string queryString = "select * from app_examine_task_instance where task_id = " + task_id.ToString()+" and instance_number = ? order by id";

            OleDbDataAdapter dAdapter = new OleDbDataAdapter(queryString, helper.GetConnection());
            // OleDb binds the ? placeholder by position, not by the parameter name. A null
            // instance_number is sent as an empty string, so only rows with an empty
            // instance_number match.
            dAdapter.SelectCommand.Parameters.AddWithValue("@instance_number", instance_number ?? string.Empty);
            dAdapter.Fill(ds);

            return ds;
        }

        public DataSet get_all_task_instance_number(int task_id)
        {
            DataSet ds = new DataSet();

            // sum(id) gives each instance_number group a sort key, and the largest total comes
            // first: ids 1 and 2 under A sum to 3, id 5 under B gives 5, so B is listed before A.
            string queryString = "select instance_number, sum(id) as id from app_examine_task_instance where task_id = " + task_id.ToString() + " group by instance_number order by id desc";

            OleDbDataAdapter dAdapter = new OleDbDataAdapter(queryString, helper.GetConnection());
            dAdapter.Fill(ds);

            return ds;
        }
    }
}
