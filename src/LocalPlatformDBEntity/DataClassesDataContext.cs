#pragma warning disable 1591

namespace Applications.InfoCenter
{
	using System.Data.Linq;
	using System.Data.Linq.Mapping;
	using System.Data;
	using System.Linq.Expressions;

	[global::System.Data.Linq.Mapping.DatabaseAttribute(Name="JALSALIAApplication")]
	internal partial class DataClassesDataContext : System.Data.Linq.DataContext
	{
		/// <summary>
		/// One attribute-based mapping source is static, so every instance created without an
		/// explicit mapping source shares it.
		/// </summary>
		private static System.Data.Linq.Mapping.MappingSource mappingSource = new AttributeMappingSource();

		/// <summary>
		/// Partial hook that each constructor calls last; if no other part of the class implements
		/// it, the call compiles away.
		/// </summary>
		partial void OnCreated();
    	
		/// <summary>
		/// Reads the named connection string from the application configuration; if that entry is
		/// absent, the indexer returns null and reading ConnectionString throws.
		/// </summary>
		public DataClassesDataContext() : 
				base(global::System.Configuration.ConfigurationManager.ConnectionStrings["JALSALIAApplicationConnectionString"].ConnectionString, mappingSource)
		{
			OnCreated();
		}
		
		public DataClassesDataContext(string connection) : 
				base(connection, mappingSource)
		{
			OnCreated();
		}
		
		public DataClassesDataContext(System.Data.IDbConnection connection) : 
				base(connection, mappingSource)
		{
			OnCreated();
		}
		
		/// <summary>
		/// These two overloads let the caller supply its own mapping source instead of the shared
		/// static one.
		/// </summary>
		public DataClassesDataContext(string connection, System.Data.Linq.Mapping.MappingSource mappingSource) : 
				base(connection, mappingSource)
		{
			OnCreated();
		}
		
		public DataClassesDataContext(System.Data.IDbConnection connection, System.Data.Linq.Mapping.MappingSource mappingSource) : 
				base(connection, mappingSource)
		{
			OnCreated();
		}

      /// <summary>
      /// Each table property calls GetTable on every access.
      /// </summary>
      public System.Data.Linq.Table<App_Info_Directory> App_Info_Directory
		{
			get
			{
				return this.GetTable<App_Info_Directory>();
			}
		}
		
		public System.Data.Linq.Table<App_Info_ReadLog> App_Info_ReadLog
		{
			get
			{
				return this.GetTable<App_Info_ReadLog>();
			}
		}
		
		public System.Data.Linq.Table<App_Info_Document> App_Info_Document
		{
			get
			{
				return this.GetTable<App_Info_Document>();
			}
		}
		
		public System.Data.Linq.Table<App_Info_ModifyLog> App_Info_ModifyLog
		{
			get
			{
				return this.GetTable<App_Info_ModifyLog>();
			}
		}
		
		public System.Data.Linq.Table<App_Info_Purview> App_Info_Purview
		{
			get
			{
				return this.GetTable<App_Info_Purview>();
			}
		}
	}
}
#pragma warning restore 1591
