/*
 * Stores and loads stock store log records in SQL Server through stored procedures and built-up
 * select statements, and keeps an in-memory list of the records it has loaded or added. The
 * instance methods work on that list: both GetData overloads clear and refill it from query rows,
 * AddNew inserts a new record and appends it, UpdateAll writes changed records back, and Remove
 * drops a record from it and deletes its row. The static methods Open, OpenOne, Add, Edit and Del
 * do the same database work without touching any list. An insert is a two-step save: the insert
 * procedure's first cell becomes the record's StoreLogID, and then Edit runs the update procedure
 * for the full record. Every call gets its connection from DBHelper.CreateDataConnection with
 * Config.JALSALIAApplicationConnectString.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using JALSALIA.Comm;

namespace JALSALIA.MeterialManage
{

	/// <summary>
	/// Instance state is only the record list, so separate instances hold separate lists but write
	/// to the same table.
	/// </summary>
	public class Stock_Store_LogOP
	{
       

        /// <summary>
        /// GetData fills this list, AddNew appends to it, UpdateAll reads it and Remove takes from
        /// it. List returns this same instance, so entries a caller adds through List are saved by
        /// the next UpdateAll.
        /// </summary>
        private System.Collections.Generic.List<Stock_Store_Log> list = new System.Collections.Generic.List<Stock_Store_Log>();
        public System.Collections.Generic.List<Stock_Store_Log> List 
        {
            get { return list; }
        }

        /// <summary>
        /// Inserts a record that IsNewData marks as new and keeps it in the list. A record not
        /// marked new is ignored: it is neither listed nor saved.
        /// </summary>
        public void AddNew(Stock_Store_Log tmp)
        { 
             if(tmp.IsNewData)
             {
                 // The Contains check keeps the list free of duplicates. It also lets UpdateAll
                 // pass in a record that is already listed without the list changing while
                 // UpdateAll's foreach runs.
                 if (!list.Contains(tmp)) list.Add(tmp);
				string spName="Insert_Stock_Store_Log";
				DataSet ds;
                // Twenty-one inputs, in the same order as the update call but without StoreLogID,
                // because the insert procedure's result supplies the key.
                SqlParameter[] spParams = new SqlParameter[21];
         
				// ID columns are bound as decimal with precision 18 and scale 0. Price, quantity
				// and money columns further down use scale 4.
				spParams[0] = new SqlParameter("@StockDepotID", SqlDbType.Decimal,18,ParameterDirection.Input,true,18,0,"StockDepotID",DataRowVersion.Current,tmp.StockDepotID);

				spParams[1] = new SqlParameter("@MeterialID", SqlDbType.Decimal,18,ParameterDirection.Input,true,18,0,"MeterialID",DataRowVersion.Current,tmp.MeterialID);

				spParams[2] = new SqlParameter("@BillID", SqlDbType.VarChar,200);
                spParams[2].Value = tmp.BillID;

				spParams[3] = new SqlParameter("@OriginalStockPrice", SqlDbType.Decimal,18,ParameterDirection.Input,true,18,4,"OriginalStockPrice",DataRowVersion.Current,tmp.OriginalStockPrice);

				spParams[4] = new SqlParameter("@OriginalStockNum", SqlDbType.Decimal,18,ParameterDirection.Input,true,18,4,"OriginalStockNum",DataRowVersion.Current,tmp.OriginalStockNum);

				spParams[5] = new SqlParameter("@OriginalStockMoney", SqlDbType.Decimal,18,ParameterDirection.Input,true,18,4,"OriginalStockMoney",DataRowVersion.Current,tmp.OriginalStockMoney);

				spParams[6] = new SqlParameter("@StockPrice", SqlDbType.Decimal,18,ParameterDirection.Input,true,18,4,"StockPrice",DataRowVersion.Current,tmp.StockPrice);

				spParams[7] = new SqlParameter("@StockNum", SqlDbType.Decimal,18,ParameterDirection.Input,true,18,4,"StockNum",DataRowVersion.Current,tmp.StockNum);

				spParams[8] = new SqlParameter("@StockMoney", SqlDbType.Decimal,18,ParameterDirection.Input,true,18,4,"StockMoney",DataRowVersion.Current,tmp.StockMoney);

				spParams[9] = new SqlParameter("@R_MeterialName", SqlDbType.VarChar,200);
                spParams[9].Value = tmp.R_MeterialName;

				spParams[10] = new SqlParameter("@R_MeterialCode", SqlDbType.VarChar,200);
                spParams[10].Value = tmp.R_MeterialCode;

				spParams[11] = new SqlParameter("@R_IsTurnOverMeterial", SqlDbType.Int);
                spParams[11].Value = tmp.R_IsTurnOverMeterial;

				spParams[12] = new SqlParameter("@R_LogicDepotID", SqlDbType.Decimal,18,ParameterDirection.Input,true,18,0,"R_LogicDepotID",DataRowVersion.Current,tmp.R_LogicDepotID);

				spParams[13] = new SqlParameter("@R_PhyDepotID", SqlDbType.Decimal,18,ParameterDirection.Input,true,18,0,"R_PhyDepotID",DataRowVersion.Current,tmp.R_PhyDepotID);

				spParams[14] = new SqlParameter("@R_LogincDepotName", SqlDbType.VarChar,200);
                spParams[14].Value = tmp.R_LogincDepotName;

				spParams[15] = new SqlParameter("@R_PhyDepotName", SqlDbType.VarChar,200);
                spParams[15].Value = tmp.R_PhyDepotName;

				spParams[16] = new SqlParameter("@R_MeterialTypeID", SqlDbType.Decimal,18,ParameterDirection.Input,true,18,0,"R_MeterialTypeID",DataRowVersion.Current,tmp.R_MeterialTypeID);

				spParams[17] = new SqlParameter("@R_MeterialTypeName", SqlDbType.VarChar,200);
                spParams[17].Value = tmp.R_MeterialTypeName;

				spParams[18] = new SqlParameter("@R_MeterialTypeCode", SqlDbType.VarChar,200);
                spParams[18].Value = tmp.R_MeterialTypeCode;

				spParams[19] = new SqlParameter("@R_Unit", SqlDbType.VarChar,200);
                spParams[19].Value = tmp.R_Unit;

				spParams[20] = new SqlParameter("@IsLeasehold", SqlDbType.Int);
                spParams[20].Value = tmp.IsLeasehold;

                // Only SqlException is wrapped, with the procedure name in the message. Any other
                // exception passes up unchanged, and the record stays in the list.
                try
                {
			        ds=DBHelper.ReadDataByStoredProcedure(DBHelper.CreateDataConnection(Config.JALSALIAApplicationConnectString),spName, spParams);
				}
				catch(SqlException e)
				{
					throw new Exception("插入新数据时错误:过程"+spName,e);
				}
				// A null DataSet or one with no tables skips both the key assignment and Edit, so
				// the record is saved only by the insert.
				if (null!=ds)
				{
					if (ds.Tables.Count>0)
					{
						if (ds.Tables[0].Rows.Count>0)
						{
							// The first cell of the first row is taken as the new key.
							// decimal.Parse throws a FormatException if that cell is DBNull,
							// because its text is empty.
							tmp.StoreLogID=decimal.Parse(ds.Tables[0].Rows[0][0].ToString());
						}
						// Edit runs even when the insert returned no rows; the update then uses
						// whatever StoreLogID the record already had. Edit also calls
						// UpdateRedundanceData before it binds the fields.
						Edit(tmp);
					}
				}
             }
        }

        /// <summary>
        /// Walks the list and saves each record whose IsChange is set. New ones go through AddNew,
        /// and existing ones get an update by key. The first failure throws and stops the loop, and
        /// the records before it stay saved.
        /// </summary>
        public void UpdateAll()
        {
            foreach (Stock_Store_Log tmp in list)
            {
                if (tmp.IsChange)
                {
                    if (tmp.IsNewData)
                        AddNew(tmp);
                    else
                    {
                        // Redundant fields are refreshed before binding, so the update writes
                        // their current values.
                        tmp.UpdateRedundanceData();
                        string spName = "Update_Stock_Store_Log";
                        // The same 22 parameters as Edit. StoreLogID comes last and picks the row
                        // to update.
                        SqlParameter[] spParams = new SqlParameter[22];

                        spParams[0] = new SqlParameter("@StockDepotID", SqlDbType.Decimal, 18, ParameterDirection.Input, true, 18, 0, "StockDepotID", DataRowVersion.Current, tmp.StockDepotID);

                        spParams[1] = new SqlParameter("@MeterialID", SqlDbType.Decimal, 18, ParameterDirection.Input, true, 18, 0, "MeterialID", DataRowVersion.Current, tmp.MeterialID);

                        spParams[2] = new SqlParameter("@BillID", SqlDbType.VarChar, 200);
                        spParams[2].Value = tmp.BillID;

                        spParams[3] = new SqlParameter("@OriginalStockPrice", SqlDbType.Decimal, 18, ParameterDirection.Input, true, 18, 4, "OriginalStockPrice", DataRowVersion.Current, tmp.OriginalStockPrice);

                        spParams[4] = new SqlParameter("@OriginalStockNum", SqlDbType.Decimal, 18, ParameterDirection.Input, true, 18, 4, "OriginalStockNum", DataRowVersion.Current, tmp.OriginalStockNum);

                        spParams[5] = new SqlParameter("@OriginalStockMoney", SqlDbType.Decimal, 18, ParameterDirection.Input, true, 18, 4, "OriginalStockMoney", DataRowVersion.Current, tmp.OriginalStockMoney);

                        spParams[6] = new SqlParameter("@StockPrice", SqlDbType.Decimal, 18, ParameterDirection.Input, true, 18, 4, "StockPrice", DataRowVersion.Current, tmp.StockPrice);

                        spParams[7] = new SqlParameter("@StockNum", SqlDbType.Decimal, 18, ParameterDirection.Input, true, 18, 4, "StockNum", DataRowVersion.Current, tmp.StockNum);

                        spParams[8] = new SqlParameter("@StockMoney", SqlDbType.Decimal, 18, ParameterDirection.Input, true, 18, 4, "StockMoney", DataRowVersion.Current, tmp.StockMoney);

                        spParams[9] = new SqlParameter("@R_MeterialName", SqlDbType.VarChar, 200);
                        spParams[9].Value = tmp.R_MeterialName;

                        spParams[10] = new SqlParameter("@R_MeterialCode", SqlDbType.VarChar, 200);
                        spParams[10].Value = tmp.R_MeterialCode;

                        spParams[11] = new SqlParameter("@R_IsTurnOverMeterial", SqlDbType.Int);
                        spParams[11].Value = tmp.R_IsTurnOverMeterial;

                        spParams[12] = new SqlParameter("@R_LogicDepotID", SqlDbType.Decimal, 18, ParameterDirection.Input, true, 18, 0, "R_LogicDepotID", DataRowVersion.Current, tmp.R_LogicDepotID);

                        spParams[13] = new SqlParameter("@R_PhyDepotID", SqlDbType.Decimal, 18, ParameterDirection.Input, true, 18, 0, "R_PhyDepotID", DataRowVersion.Current, tmp.R_PhyDepotID);

                        spParams[14] = new SqlParameter("@R_LogincDepotName", SqlDbType.VarChar, 200);
                        spParams[14].Value = tmp.R_LogincDepotName;

                        spParams[15] = new SqlParameter("@R_PhyDepotName", SqlDbType.VarChar, 200);
                        spParams[15].Value = tmp.R_PhyDepotName;

                        spParams[16] = new SqlParameter("@R_MeterialTypeID", SqlDbType.Decimal, 18, ParameterDirection.Input, true, 18, 0, "R_MeterialTypeID", DataRowVersion.Current, tmp.R_MeterialTypeID);

                        spParams[17] = new SqlParameter("@R_MeterialTypeName", SqlDbType.VarChar, 200);
                        spParams[17].Value = tmp.R_MeterialTypeName;

                        spParams[18] = new SqlParameter("@R_MeterialTypeCode", SqlDbType.VarChar, 200);
                        spParams[18].Value = tmp.R_MeterialTypeCode;

                        spParams[19] = new SqlParameter("@R_Unit", SqlDbType.VarChar, 200);
                        spParams[19].Value = tmp.R_Unit;

                        spParams[20] = new SqlParameter("@IsLeasehold", SqlDbType.Int);
                        spParams[20].Value = tmp.IsLeasehold;

                        spParams[21] = new SqlParameter("@StoreLogID", SqlDbType.Decimal, 18, ParameterDirection.Input, true, 18, 0, "StoreLogID", DataRowVersion.Current, tmp.StoreLogID);

                        try
                        {
                            DBHelper.ReadDataByStoredProcedure(DBHelper.CreateDataConnection(Config.JALSALIAApplicationConnectString), spName, spParams);
                        }
                        catch (SqlException e)
                        {
                            throw new Exception("更新数据时发生SQL错误:数据ID=" + tmp.StoreLogID, e);
                        }
                    }
                }
            }
        }

		/// <summary>
		/// Where is a SQL condition fragment, not a value. Double quotes are removed and the text
		/// is trimmed. A null or blank fragment selects every row. Example: "\"StockDepotID=5\""
		/// becomes "select * from Stock_Store_Log where 1=1 and StockDepotID=5".
		/// </summary>
		public System.Collections.Generic.List<Stock_Store_Log> GetData(string Where)
		{
			string sqlstr="";
			if(Where!=null)
            {
				if(Where.Replace("\"","").Trim().Length > 0)
				{
					// The "1=1 and" prefix lets the caller's condition be appended as is, without
					// checking whether a WHERE clause already exists.
					sqlstr="select * from Stock_Store_Log where 1=1 and "+Where.Replace("\"","").Trim();
				}
				else
				{
					sqlstr="select * from Stock_Store_Log  ";
				}

			}
			else
			{
				sqlstr="select * from Stock_Store_Log  ";
			}

			DataSet ds;
			try
			{
				ds=DBHelper.ReadData(DBHelper.CreateDataConnection(Config.JALSALIAApplicationConnectString),sqlstr);
			}
			catch(Exception e)
			{
				throw new Exception("读取数据列表时发生数据访问错误:Where条件:"+sqlstr,e);
			}

			// The list is cleared only after the query succeeded, so a failed read leaves the
			// previous contents in place. A query with no rows leaves the list empty.
			list.Clear();
			if (null!=ds)
			{
				if (ds.Tables.Count>0)
				{
					if (ds.Tables[0].Rows.Count>0)
					{
						DataTable dt=ds.Tables[0];
                        Stock_Store_Log temp;
						foreach (DataRow dr in dt.Rows)
						{
							// Each column's text goes through Config.NullProcess with the target
							// type name before parsing. The parse calls depend on NullProcess
							// giving back text valid for that type, including for DBNull columns,
							// whose ToString is empty.
							temp=new Stock_Store_Log(decimal.Parse(Config.NullProcess("decimal",dr["StoreLogID"].ToString())));

							temp.StockDepotID= decimal.Parse(Config.NullProcess("decimal",dr["StockDepotID"].ToString()));
							temp.MeterialID= decimal.Parse(Config.NullProcess("decimal",dr["MeterialID"].ToString()));
							// BillID skips NullProcess, so a DBNull BillID becomes an empty
							// string.
							temp.BillID= dr["BillID"].ToString();
							temp.OriginalStockPrice= decimal.Parse(Config.NullProcess("decimal",dr["OriginalStockPrice"].ToString()));
							temp.OriginalStockMoney= decimal.Parse(Config.NullProcess("decimal",dr["OriginalStockMoney"].ToString()));
                            temp.OriginalStockNum = decimal.Parse(Config.NullProcess("decimal", dr["OriginalStockNum"].ToString()));
                            temp.StockPrice = decimal.Parse(Config.NullProcess("decimal", dr["StockPrice"].ToString()));
                            temp.StockMoney = decimal.Parse(Config.NullProcess("decimal", dr["StockMoney"].ToString()));
                            temp.StockNum = decimal.Parse(Config.NullProcess("decimal", dr["StockNum"].ToString()));
                            temp.R_MeterialName = Config.NullProcess("string", dr["R_MeterialName"].ToString());
                            temp.R_MeterialCode = Config.NullProcess("string", dr["R_MeterialCode"].ToString());
                            temp.R_IsTurnOverMeterial = int.Parse(Config.NullProcess("int", dr["R_IsTurnOverMeterial"].ToString()));
                            temp.R_LogicDepotID = decimal.Parse(Config.NullProcess("decimal", dr["R_LogicDepotID"].ToString()));
                            temp.R_PhyDepotID = decimal.Parse(Config.NullProcess("decimal", dr["R_PhyDepotID"].ToString()));
                            temp.R_LogincDepotName = Config.NullProcess("string", dr["R_LogincDepotName"].ToString());
                            temp.R_PhyDepotName = Config.NullProcess("string", dr["R_PhyDepotName"].ToString());
                            temp.R_MeterialTypeID = decimal.Parse(Config.NullProcess("decimal", dr["R_MeterialTypeID"].ToString()));
                            temp.R_MeterialTypeName = Config.NullProcess("string", dr["R_MeterialTypeName"].ToString());
                            temp.R_MeterialTypeCode = Config.NullProcess("string", dr["R_MeterialTypeCode"].ToString());
                            temp.R_Unit = Config.NullProcess("string", dr["R_Unit"].ToString());
                            temp.IsLeasehold = int.Parse(Config.NullProcess("int", dr["IsLeasehold"].ToString()));

                            list.Add(temp);
						}
					}
				}
			}

			// The returned object is the shared list itself. A later GetData call clears and
			// refills what earlier callers hold.
			return list;
		}

		/// <summary>
		/// Paged read. A count query first sets TotalRecordCount, then a ROW_NUMBER query returns
		/// one page into the list. If the count query yields no row, TotalRecordCount keeps the
		/// value the caller passed in, and that value drives the page clamping.
		/// </summary>
		public System.Collections.Generic.List<Stock_Store_Log> GetData(string Where,string OrderBy, int PageSize, int PageIndex, ref int TotalRecordCount)
		{
			string orderby="";
			if(OrderBy!=null)
			{
				if(OrderBy.Replace("\"","").Trim().Length > 0)
				{
					// OrderBy is used like Where: quotes are stripped and the text is trimmed.
					// When it is null or blank, rows are numbered by StoreLogID.
					orderby=" Order by "+OrderBy.Replace("\"","").Trim();
				}
				else
				{
					orderby=" Order by StoreLogID  ";
				}

			}
			else
			{
				orderby=" Order by StoreLogID  ";
			}

			string sqlstr="";
			string countSql="";
			if(Where!=null)
			{
				if(Where.Replace("\"","").Trim().Length > 0)
				{
					// Here sqlstr holds only the condition. It is built into the paging query
					// further down.
					sqlstr="  1=1 and "+Where.Replace("\"","").Trim();
					countSql="select count(*) from Stock_Store_Log where 1=1 and "+Where.Replace("\"","").Trim();
				}
				else
				{
					sqlstr=" 1=1 ";
					countSql="select count(*) from Stock_Store_Log  ";
				}

			}
			else
			{
				sqlstr=" 1=1 ";
				countSql="select count(*) from Stock_Store_Log  ";
			}

			DataSet ds;
			try
			{
				ds=DBHelper.ReadData(DBHelper.CreateDataConnection(Config.JALSALIAApplicationConnectString),countSql);
			}
			catch(Exception e)
			{
				throw new Exception("读取数据列表时发生数据访问错误:Where条件:"+countSql,e);
			}

			if (null!=ds)
			{
				if (ds.Tables.Count>0)
				{
					if (ds.Tables[0].Rows.Count>0)
					{
						TotalRecordCount=int.Parse(ds.Tables[0].Rows[0][0].ToString());
					}
				}
			}

			decimal rec=0;
			// A non-positive page size becomes 10, and a non-positive page index becomes 1.
			if (PageSize<=0){PageSize=10;}
			if (PageIndex<=0){PageIndex=1;}
			// A page past the end is pulled back to the last page. Example: total 25, size 10,
			// index 5 gives 50 > 25; 25 % 10 is 5, so index becomes 3 and the rows are 21 to 30,
			// which returns 5 rows.
			if ((PageIndex*PageSize)>TotalRecordCount)
			{
				if(TotalRecordCount%PageSize==0)
				{ 
					PageIndex=TotalRecordCount/PageSize; 
				}
				else
				{ 
					PageIndex=TotalRecordCount/PageSize+1; 
				}
			}
			rec=(PageIndex-1)*PageSize;
			// With zero records the clamp sets the index to 0 and rec to -10. This line resets rec
			// to 0, so the query asks for rows 1 to 10 and returns an empty list.
			if (rec<0){rec=0;}
			// The bounds are written as text such as "Between 20+1 and 20 + 10" and worked out by
			// SQL Server. The inner query adds a RowNumber column, which the row mapping below
			// does not read.
			sqlstr="select  * from (select *,(ROW_NUMBER() over ("+orderby+")) as RowNumber from Stock_Store_Log where "+sqlstr+" ) a where a.RowNumber Between "+rec.ToString()+"+1 and "+rec.ToString()+" + "+PageSize.ToString()+ " order by  RowNumber  ";

			try
			{
				ds=DBHelper.ReadData(DBHelper.CreateDataConnection(Config.JALSALIAApplicationConnectString),sqlstr);
			}
			catch(Exception e)
			{
				throw new Exception("读取数据列表时发生数据访问错误:Where条件:"+sqlstr,e);
			}

			// Rows are mapped exactly as in the other GetData overload, and the list is again
			// cleared only after the page query succeeds.
			list.Clear();
			if (null!=ds)
			{
				if (ds.Tables.Count>0)
				{
					if (ds.Tables[0].Rows.Count>0)
					{
						DataTable dt=ds.Tables[0];
                        Stock_Store_Log temp;
						foreach (DataRow dr in dt.Rows)
						{
							temp=new Stock_Store_Log(decimal.Parse(Config.NullProcess("decimal",dr["StoreLogID"].ToString())));

							temp.StockDepotID= decimal.Parse(Config.NullProcess("decimal",dr["StockDepotID"].ToString()));
							temp.MeterialID= decimal.Parse(Config.NullProcess("decimal",dr["MeterialID"].ToString()));
							temp.BillID= dr["BillID"].ToString();
							temp.OriginalStockPrice= decimal.Parse(Config.NullProcess("decimal",dr["OriginalStockPrice"].ToString()));
							temp.OriginalStockMoney= decimal.Parse(Config.NullProcess("decimal",dr["OriginalStockMoney"].ToString()));
                            temp.OriginalStockNum = decimal.Parse(Config.NullProcess("decimal", dr["OriginalStockNum"].ToString()));
                            temp.StockPrice = decimal.Parse(Config.NullProcess("decimal", dr["StockPrice"].ToString()));
                            temp.StockMoney = decimal.Parse(Config.NullProcess("decimal", dr["StockMoney"].ToString()));
                            temp.StockNum = decimal.Parse(Config.NullProcess("decimal", dr["StockNum"].ToString()));
                            temp.R_MeterialName = Config.NullProcess("string", dr["R_MeterialName"].ToString());
                            temp.R_MeterialCode = Config.NullProcess("string", dr["R_MeterialCode"].ToString());
                            temp.R_IsTurnOverMeterial = int.Parse(Config.NullProcess("int", dr["R_IsTurnOverMeterial"].ToString()));
                            temp.R_LogicDepotID = decimal.Parse(Config.NullProcess("decimal", dr["R_LogicDepotID"].ToString()));
                            temp.R_PhyDepotID = decimal.Parse(Config.NullProcess("decimal", dr["R_PhyDepotID"].ToString()));
                            temp.R_LogincDepotName = Config.NullProcess("string", dr["R_LogincDepotName"].ToString());
                            temp.R_PhyDepotName = Config.NullProcess("string", dr["R_PhyDepotName"].ToString());
                            temp.R_MeterialTypeID = decimal.Parse(Config.NullProcess("decimal", dr["R_MeterialTypeID"].ToString()));
                            temp.R_MeterialTypeName = Config.NullProcess("string", dr["R_MeterialTypeName"].ToString());
                            temp.R_MeterialTypeCode = Config.NullProcess("string", dr["R_MeterialTypeCode"].ToString());
                            temp.R_Unit = Config.NullProcess("string", dr["R_Unit"].ToString());
                            temp.IsLeasehold = int.Parse(Config.NullProcess("int", dr["IsLeasehold"].ToString()));

                            list.Add(temp);
						}
					}
				}
			}

			return list;
		}

		/// <summary>
		/// The record is taken out of the list first, so it is gone from the list even when the
		/// delete then fails. A record still marked new is only taken out of the list, because no
		/// row exists for it.
		/// </summary>
		public void Remove(Stock_Store_Log tmp)
		{
            list.Remove(tmp);
            if (!tmp.IsNewData)
            {
                string spName = "Delete_Stock_Store_Log";
                SqlParameter[] spParams = new SqlParameter[1];
                // The key value is set directly from the record. The source column name plays no
                // part in a direct procedure call.
                spParams[0] = new SqlParameter("@StoreLogID", SqlDbType.Decimal, 18, ParameterDirection.Input, true, 18, 0, "StoreID", DataRowVersion.Current,tmp.StoreLogID);

                try
                {
                    DBHelper.ReadDataByStoredProcedure(DBHelper.CreateDataConnection(Config.JALSALIAApplicationConnectString), spName, spParams);
                }
                catch (SqlException e)
                {
                    throw new Exception("删除数据的时候发生错误:数据ID=" + tmp.StoreLogID, e);
                }
            }
		}
		/// <summary>
		/// Passes the raw condition text, up to 7000 characters, to the select procedure and
		/// returns its DataSet unchanged. The result is null when no DataSet or no table comes
		/// back; an empty table is still returned. No list is changed.
		/// </summary>
		public static DataSet Open(string Where)
		{
			string spName="Select_Stock_Store_Log";
			DataSet ds;
         
			SqlParameter[] spParams = new SqlParameter[1];
			spParams[0] = new SqlParameter("@Where", SqlDbType.VarChar,7000);
			spParams[0].Value = Where;

			try
			{
      			ds=DBHelper.ReadDataByStoredProcedure(DBHelper.CreateDataConnection(Config.JALSALIAApplicationConnectString),spName, spParams);
			}
			catch(SqlException e)
			{
				throw new Exception("打开数据集的时候发生SQL错误:Where条件:"+Where,e);
			}

			if (null!=ds)
			{
				if (ds.Tables.Count>0)
				{
					return ds;
				}
			}
			return null;
		}

        /// <summary>
        /// Loads a single record by key through the select-one procedure, using only the first row.
        /// It returns null when the procedure returns no table or no row.
        /// </summary>
        public static Stock_Store_Log OpenOne(decimal KeyID)
		{
			string spName="SelectOne_Stock_Store_Log";
			DataSet ds;
         
			SqlParameter[] spParams = new SqlParameter[1];
			spParams[0] = new SqlParameter("@StoreLogID", SqlDbType.Decimal,18,ParameterDirection.Input,true,18,0,"StoreID",DataRowVersion.Current,KeyID);

			try
			{
				ds=DBHelper.ReadDataByStoredProcedure(DBHelper.CreateDataConnection(Config.JALSALIAApplicationConnectString),spName, spParams);
			}
			catch(SqlException e)
			{
				throw new Exception("打开一个数据时发生错误：StoreID:"+KeyID.ToString(),e);
			}

			if (null!=ds)
			{
				if (ds.Tables.Count>0)
				{
					if (ds.Tables[0].Rows.Count>0)
					{
                        DataRow dr = ds.Tables[0].Rows[0];
                        // Fields are mapped the same way as in GetData, with BillID again taken
                        // without NullProcess.
                        return new Stock_Store_Log(decimal.Parse(Config.NullProcess("decimal", dr["StoreLogID"].ToString())))
                        {
                            StockDepotID = decimal.Parse(Config.NullProcess("decimal", dr["StockDepotID"].ToString())),
                            MeterialID = decimal.Parse(Config.NullProcess("decimal", dr["MeterialID"].ToString())),
                            BillID = dr["BillID"].ToString(),
                            OriginalStockPrice = decimal.Parse(Config.NullProcess("decimal", dr["OriginalStockPrice"].ToString())),
                            OriginalStockMoney = decimal.Parse(Config.NullProcess("decimal", dr["OriginalStockMoney"].ToString())),
                            OriginalStockNum = decimal.Parse(Config.NullProcess("decimal", dr["OriginalStockNum"].ToString())),
                            StockPrice = decimal.Parse(Config.NullProcess("decimal", dr["StockPrice"].ToString())),
                            StockMoney = decimal.Parse(Config.NullProcess("decimal", dr["StockMoney"].ToString())),
                            StockNum = decimal.Parse(Config.NullProcess("decimal", dr["StockNum"].ToString())),
                            R_MeterialName = Config.NullProcess("string", dr["R_MeterialName"].ToString()),
                            R_MeterialCode = Config.NullProcess("string", dr["R_MeterialCode"].ToString()),
                            R_IsTurnOverMeterial = int.Parse(Config.NullProcess("int", dr["R_IsTurnOverMeterial"].ToString())),
                            R_LogicDepotID = decimal.Parse(Config.NullProcess("decimal", dr["R_LogicDepotID"].ToString())),
                            R_PhyDepotID = decimal.Parse(Config.NullProcess("decimal", dr["R_PhyDepotID"].ToString())),
                            R_LogincDepotName = Config.NullProcess("string", dr["R_LogincDepotName"].ToString()),
                            R_PhyDepotName = Config.NullProcess("string", dr["R_PhyDepotName"].ToString()),
                            R_MeterialTypeID = decimal.Parse(Config.NullProcess("decimal", dr["R_MeterialTypeID"].ToString())),
                            R_MeterialTypeName = Config.NullProcess("string", dr["R_MeterialTypeName"].ToString()),
                            R_MeterialTypeCode = Config.NullProcess("string", dr["R_MeterialTypeCode"].ToString()),
                            R_Unit = Config.NullProcess("string", dr["R_Unit"].ToString()),
                            IsLeasehold = int.Parse(Config.NullProcess("int", dr["IsLeasehold"].ToString()))
                        };
					}
				}
			}
			return null;
		}


        /// <summary>
        /// Deletes the row with this key. It works on any key and does not change any instance's
        /// list.
        /// </summary>
        public static void Del(decimal KeyID)
		{
			string spName="Delete_Stock_Store_Log";
			SqlParameter[] spParams = new SqlParameter[1];
            spParams[0] = new SqlParameter("@StoreLogID", SqlDbType.Decimal, 18, ParameterDirection.Input, true, 18, 0, "StoreLogID", DataRowVersion.Current, KeyID);

			try
			{
				DBHelper.ReadDataByStoredProcedure(DBHelper.CreateDataConnection(Config.JALSALIAApplicationConnectString),spName, spParams);
			}
			catch(SqlException e)
			{
				throw new Exception("删除数据的时候发生SQL错误：StoreID:"+KeyID.ToString(),e);
			}
		}

		/// <summary>
		/// Deletes by the record's StoreLogID only. A list that holds the record keeps it.
		/// </summary>
		public static void Del(Stock_Store_Log tmp)
		{
			Del(tmp.StoreLogID);
		}
		/// <summary>
		/// Refreshes the record's redundant fields, then runs the update procedure with every
		/// field. StoreLogID is the last parameter and selects the row. AddNew and Add call this
		/// after an insert, so the stored row matches the whole record.
		/// </summary>
		public static void Edit(Stock_Store_Log tmp)
		{
            tmp.UpdateRedundanceData();
			string spName="Update_Stock_Store_Log";
			if (tmp!=null)
			{
                SqlParameter[] spParams = new SqlParameter[22];

				spParams[0] = new SqlParameter("@StockDepotID", SqlDbType.Decimal,18,ParameterDirection.Input,true,18,0,"StockDepotID",DataRowVersion.Current,tmp.StockDepotID);

				spParams[1] = new SqlParameter("@MeterialID", SqlDbType.Decimal,18,ParameterDirection.Input,true,18,0,"MeterialID",DataRowVersion.Current,tmp.MeterialID);

				spParams[2] = new SqlParameter("@BillID", SqlDbType.VarChar,200);
                spParams[2].Value = tmp.BillID;

				spParams[3] = new SqlParameter("@OriginalStockPrice", SqlDbType.Decimal,18,ParameterDirection.Input,true,18,4,"OriginalStockPrice",DataRowVersion.Current,tmp.OriginalStockPrice);

				spParams[4] = new SqlParameter("@OriginalStockNum", SqlDbType.Decimal,18,ParameterDirection.Input,true,18,4,"OriginalStockNum",DataRowVersion.Current,tmp.OriginalStockNum);

				spParams[5] = new SqlParameter("@OriginalStockMoney", SqlDbType.Decimal,18,ParameterDirection.Input,true,18,4,"OriginalStockMoney",DataRowVersion.Current,tmp.OriginalStockMoney);

				spParams[6] = new SqlParameter("@StockPrice", SqlDbType.Decimal,18,ParameterDirection.Input,true,18,4,"StockPrice",DataRowVersion.Current,tmp.StockPrice);

				spParams[7] = new SqlParameter("@StockNum", SqlDbType.Decimal,18,ParameterDirection.Input,true,18,4,"StockNum",DataRowVersion.Current,tmp.StockNum);

				spParams[8] = new SqlParameter("@StockMoney", SqlDbType.Decimal,18,ParameterDirection.Input,true,18,4,"StockMoney",DataRowVersion.Current,tmp.StockMoney);

				spParams[9] = new SqlParameter("@R_MeterialName", SqlDbType.VarChar,200);
                spParams[9].Value = tmp.R_MeterialName;

				spParams[10] = new SqlParameter("@R_MeterialCode", SqlDbType.VarChar,200);
                spParams[10].Value = tmp.R_MeterialCode;

				spParams[11] = new SqlParameter("@R_IsTurnOverMeterial", SqlDbType.Int);
                spParams[11].Value = tmp.R_IsTurnOverMeterial;

				spParams[12] = new SqlParameter("@R_LogicDepotID", SqlDbType.Decimal,18,ParameterDirection.Input,true,18,0,"R_LogicDepotID",DataRowVersion.Current,tmp.R_LogicDepotID);

				spParams[13] = new SqlParameter("@R_PhyDepotID", SqlDbType.Decimal,18,ParameterDirection.Input,true,18,0,"R_PhyDepotID",DataRowVersion.Current,tmp.R_PhyDepotID);

				spParams[14] = new SqlParameter("@R_LogincDepotName", SqlDbType.VarChar,200);
                spParams[14].Value = tmp.R_LogincDepotName;

				spParams[15] = new SqlParameter("@R_PhyDepotName", SqlDbType.VarChar,200);
                spParams[15].Value = tmp.R_PhyDepotName;

				spParams[16] = new SqlParameter("@R_MeterialTypeID", SqlDbType.Decimal,18,ParameterDirection.Input,true,18,0,"R_MeterialTypeID",DataRowVersion.Current,tmp.R_MeterialTypeID);

				spParams[17] = new SqlParameter("@R_MeterialTypeName", SqlDbType.VarChar,200);
                spParams[17].Value = tmp.R_MeterialTypeName;

				spParams[18] = new SqlParameter("@R_MeterialTypeCode", SqlDbType.VarChar,200);
                spParams[18].Value = tmp.R_MeterialTypeCode;

				spParams[19] = new SqlParameter("@R_Unit", SqlDbType.VarChar,200);
                spParams[19].Value = tmp.R_Unit;

				spParams[20] = new SqlParameter("@IsLeasehold", SqlDbType.Int);
                spParams[20].Value = tmp.IsLeasehold;

                spParams[21] = new SqlParameter("@StoreLogID", SqlDbType.Decimal, 18, ParameterDirection.Input, true, 18, 0, "StoreLogID", DataRowVersion.Current, tmp.StoreLogID);

				try
				{
					DBHelper.ReadDataByStoredProcedure(DBHelper.CreateDataConnection(Config.JALSALIAApplicationConnectString),spName, spParams);
				}
				catch(SqlException e)
				{
					throw new Exception("更新数据的时候发生错误：StoreID:"+tmp.StoreLogID.ToString(),e);
				}
			}
		}
		/// <summary>
		/// Static form of AddNew: the same insert, key read-back and follow-up Edit, with no list
		/// involved. A record not marked new is ignored.
		/// </summary>
		public static void Add(Stock_Store_Log tmp)
		{
			string spName="Insert_Stock_Store_Log";
			if (tmp.IsNewData)
            {
                DataSet ds;
                SqlParameter[] spParams = new SqlParameter[21];

				spParams[0] = new SqlParameter("@StockDepotID", SqlDbType.Decimal,18,ParameterDirection.Input,true,18,0,"StockDepotID",DataRowVersion.Current,tmp.StockDepotID);

				spParams[1] = new SqlParameter("@MeterialID", SqlDbType.Decimal,18,ParameterDirection.Input,true,18,0,"MeterialID",DataRowVersion.Current,tmp.MeterialID);

				spParams[2] = new SqlParameter("@BillID", SqlDbType.VarChar,200);
                spParams[2].Value = tmp.BillID;

				spParams[3] = new SqlParameter("@OriginalStockPrice", SqlDbType.Decimal,18,ParameterDirection.Input,true,18,4,"OriginalStockPrice",DataRowVersion.Current,tmp.OriginalStockPrice);

				spParams[4] = new SqlParameter("@OriginalStockNum", SqlDbType.Decimal,18,ParameterDirection.Input,true,18,4,"OriginalStockNum",DataRowVersion.Current,tmp.OriginalStockNum);

				spParams[5] = new SqlParameter("@OriginalStockMoney", SqlDbType.Decimal,18,ParameterDirection.Input,true,18,4,"OriginalStockMoney",DataRowVersion.Current,tmp.OriginalStockMoney);

				spParams[6] = new SqlParameter("@StockPrice", SqlDbType.Decimal,18,ParameterDirection.Input,true,18,4,"StockPrice",DataRowVersion.Current,tmp.StockPrice);

				spParams[7] = new SqlParameter("@StockNum", SqlDbType.Decimal,18,ParameterDirection.Input,true,18,4,"StockNum",DataRowVersion.Current,tmp.StockNum);

				spParams[8] = new SqlParameter("@StockMoney", SqlDbType.Decimal,18,ParameterDirection.Input,true,18,4,"StockMoney",DataRowVersion.Current,tmp.StockMoney);

				spParams[9] = new SqlParameter("@R_MeterialName", SqlDbType.VarChar,200);
                spParams[9].Value = tmp.R_MeterialName;

				spParams[10] = new SqlParameter("@R_MeterialCode", SqlDbType.VarChar,200);
                spParams[10].Value = tmp.R_MeterialCode;

				spParams[11] = new SqlParameter("@R_IsTurnOverMeterial", SqlDbType.Int);
                spParams[11].Value = tmp.R_IsTurnOverMeterial;

				spParams[12] = new SqlParameter("@R_LogicDepotID", SqlDbType.Decimal,18,ParameterDirection.Input,true,18,0,"R_LogicDepotID",DataRowVersion.Current,tmp.R_LogicDepotID);

				spParams[13] = new SqlParameter("@R_PhyDepotID", SqlDbType.Decimal,18,ParameterDirection.Input,true,18,0,"R_PhyDepotID",DataRowVersion.Current,tmp.R_PhyDepotID);

				spParams[14] = new SqlParameter("@R_LogincDepotName", SqlDbType.VarChar,200);
                spParams[14].Value = tmp.R_LogincDepotName;

				spParams[15] = new SqlParameter("@R_PhyDepotName", SqlDbType.VarChar,200);
                spParams[15].Value = tmp.R_PhyDepotName;

				spParams[16] = new SqlParameter("@R_MeterialTypeID", SqlDbType.Decimal,18,ParameterDirection.Input,true,18,0,"R_MeterialTypeID",DataRowVersion.Current,tmp.R_MeterialTypeID);

				spParams[17] = new SqlParameter("@R_MeterialTypeName", SqlDbType.VarChar,200);
                spParams[17].Value = tmp.R_MeterialTypeName;

				spParams[18] = new SqlParameter("@R_MeterialTypeCode", SqlDbType.VarChar,200);
                spParams[18].Value = tmp.R_MeterialTypeCode;

				spParams[19] = new SqlParameter("@R_Unit", SqlDbType.VarChar,200);
                spParams[19].Value = tmp.R_Unit;

				spParams[20] = new SqlParameter("@IsLeasehold", SqlDbType.Int);
                spParams[20].Value = tmp.IsLeasehold;

                try
                {
                    ds=DBHelper.ReadDataByStoredProcedure(DBHelper.CreateDataConnection(Config.JALSALIAApplicationConnectString),spName, spParams);
				}
				catch(SqlException e)
				{
					// Only SqlException is wrapped here, with the procedure name in the message.
					throw new Exception("增加数据的时候发生错误：过程=" + spName,e);
				}
				if (null!=ds)
				{
					if (ds.Tables.Count>0)
					{
						if (ds.Tables[0].Rows.Count>0)
						{
							// The key comes from the first cell of the first row, as in AddNew. If
							// no row is returned, Edit still runs with the record's existing key.
							tmp.StoreLogID=decimal.Parse(ds.Tables[0].Rows[0][0].ToString());
						}
						Edit(tmp);
					}
				}
			}
		}
	}
}
