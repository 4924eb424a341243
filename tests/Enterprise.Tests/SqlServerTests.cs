using System;
using System.Configuration;
using System.Data.SqlClient;
using Xunit;

namespace Enterprise.Tests
{
    public class SqlServerTests
    {
        [Fact]
        public void ConnectsThroughStandIn()
        {
            using (var cn = new SqlConnection(ConfigurationManager.ConnectionStrings["JALSALIAApplicationConnectionString"].ConnectionString))
            {
                cn.Open();
                Assert.Equal(2, Convert.ToInt32(new SqlCommand("select 1+1", cn).ExecuteScalar()));
            }
        }
    }
}
