// Stands in for Microsoft.ApplicationBlocks.Data.SqlHelper (Microsoft's Data Access Application Block 2.0,
// outside code not served by NuGet): only the overload the project calls,
// ExecuteDataset(connection string, command type, text, parameters), done as the block does it.
using System;
using System.Data;
using System.Data.SqlClient;

namespace Microsoft.ApplicationBlocks.Data
{
    public sealed class SqlHelper
    {
        private SqlHelper() { }

        public static DataSet ExecuteDataset(string connectionString, CommandType commandType, string commandText, params SqlParameter[] commandParameters)
        {
            using (SqlConnection connection = new SqlConnection(connectionString))
            using (SqlCommand command = new SqlCommand(commandText, connection))
            {
                command.CommandType = commandType;
                if (commandParameters != null)
                {
                    foreach (SqlParameter p in commandParameters)
                    {
                        if ((p.Direction == ParameterDirection.InputOutput || p.Direction == ParameterDirection.Input) && p.Value == null)
                            p.Value = DBNull.Value;
                        command.Parameters.Add(p);
                    }
                }
                DataSet ds = new DataSet();
                using (SqlDataAdapter da = new SqlDataAdapter(command))
                {
                    da.Fill(ds);
                }
                command.Parameters.Clear();
                return ds;
            }
        }
    }
}
