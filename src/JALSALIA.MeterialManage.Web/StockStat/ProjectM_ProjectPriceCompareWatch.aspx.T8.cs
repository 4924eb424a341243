/*
 * Builds a price-comparison sheet for purchased materials as a script of Grid1 calls, returned as
 * one string. BindData turns the filter properties into a SQL condition, loads the matching
 * input-detail rows, and derives a sorted list of distinct purchase days that fixes the date
 * columns. It then writes three header rows starting at BeginRow, followed by one data row per
 * material, brand and depot combination, with a price under each day plus the average, highest and
 * lowest. Cell texts and row additions come first and all Merge calls come last, so each merge
 * refers to rows that already exist.
 */
using System;
using System.Web;
using System.Linq;
using JALSALIA.MeterialManage;

namespace JALSALIA.MeterialManage.Web.Stat
{
    /// <summary>
    /// Set the filter properties and BeginRow before calling BindData, which reads them to build
    /// its query and row numbers.
    /// </summary>
    public class T8
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public T8()
        {
        }

        #region 属性

        /// <summary>
        /// Zero leaves the project filter out; any other value keeps only rows whose logical depot
        /// is linked to this project.
        /// </summary>
        private decimal _projectid;
        /// <summary>
        /// 工程ID
        /// </summary>
        public decimal ProjectID {
            get { return this._projectid; }
            set { this._projectid = value; }
        }

        /// <summary>
        /// Zero leaves the provider filter out; any other value keeps only that provider's rows.
        /// </summary>
        private decimal _providerid;
        /// <summary>
        /// 供应商
        /// </summary>
        public decimal ProviderID {
            get { return this._providerid; }
            set { this._providerid = value; }
        }

        /// <summary>
        /// Used as a prefix of the material code; null counts as empty, which matches every code.
        /// </summary>
        private string _materialtype;
        /// <summary>
        /// 物料类型
        /// </summary>
        public string MeterialType {
            get { return this._materialtype; }
            set { this._materialtype = value; }
        }

        private decimal _stock;
        /// <summary>
        /// 库存
        /// </summary>
        public decimal Stock {
            get { return this._stock; }
            set { this._stock = value; }
        }

        /// <summary>
        /// Both date bounds are compared by whole day, so rows dated on BeginDate or on EndDate are
        /// included.
        /// </summary>
        private DateTime _begindate;
        /// <summary>
        /// 开始日期
        /// </summary>
        public DateTime BeginDate {
            get { return this._begindate; }
            set { this._begindate = value; }
        }

        private DateTime _enddate;
        /// <summary>
        /// 结束日期
        /// </summary>
        public DateTime EndDate {
            get { return this._enddate; }
            set { this._enddate = value; }
        }

        /// <summary>
        /// Row number of the title row; the two header rows follow it, and data starts three rows
        /// below.
        /// </summary>
        private int _beginrow;
        /// <summary>
        /// 开始行
        /// </summary>
        public int BeginRow {
            get { return this._beginrow; }
            set { this._beginrow = value; }
        }

        #endregion

        /// <summary>
        /// 绑定数据
        /// </summary>
        public string BindData()
        {
            //变量命名
            string contents = ""; // 内容
            // Merge calls collect here and are emitted after all rows have been added.
            string mergeString = ""; // 合并内容
            // Column count, row additions and header texts, emitted first.
            string sizeString = ""; // 宽度内容

            //查询条件
            string Condition = " num > 0 and price > 0 and r_meterialcode like '" + (this.MeterialType ?? "").Replace("'", "''") + "%' and datediff(d,'" + this.BeginDate.ToString("yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture) + "',InputDate)>=0 and datediff(d,InputDate,'" + this.EndDate.ToString("yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture) + "')>=0  ";
            // ProjectID and ProviderID go into the SQL as plain numbers.
            if (this.ProjectID != 0) Condition += " and r_logicdepotid in (select logincdepotid from stock_projectdepot where projectid = " + this.ProjectID.ToString() + ")";
            if (this.ProviderID != 0) Condition += " and r_providerid = " + this.ProviderID.ToString();

            System.Web.HttpContext.Current.Trace.Write(HttpUtility.HtmlEncode(Condition) + "<br>");
            
            //请求数据
            var ret = new Stock_InputDetailOP().GetData(Condition);
            // No rows means no grid script at all, not even the headers.
            if (ret.Count == 0) { return contents; } // 没有数据返回
            
            //采购日期
            var inputDates = new System.Collections.Generic.List<string>();
            // Dates are keyed by their short-date text in the current culture, so different times
            // on the same day share one column.
            var inputDateGroups = ret.GroupBy(p => p.InputDate.ToString("d"));
            foreach (var inputDate in inputDateGroups)
            {
                if (!inputDates.Contains(inputDate.Key.ToLower()))
                {
                    inputDates.Add(inputDate.Key.ToLower());
                }
            }
            // The text keys are sorted as dates rather than as strings, so the columns run from
            // oldest to newest.
            inputDates = inputDates.OrderBy(p=>DateTime.Parse(p)).ToList();
            
            System.Web.HttpContext.Current.Trace.Write(inputDates.Count().ToString() + "<br>");

            int j = this.BeginRow;
            // With 3 dates the grid gets 10 columns, while the header merges reach only column 9
            // (3 labels, 3 dates, 3 statistics).
            sizeString += "Grid1.Cols = " + (inputDates.Count() + 7).ToString() + " \n";
            sizeString += "Grid1.AddItem(\"\")\n";
            sizeString += "Grid1.Cell(" + j.ToString() + ",1).Text=\"材料采购价格分析\"\n";
            // The title spans columns 1 to dates+6, for example 1 to 9 for 3 dates.
            mergeString += "Grid1.Range(" + j.ToString() + ",1," + j.ToString() + "," + (inputDates.Count() + 6).ToString() + ").Merge()\n";

            j++;
            sizeString += "Grid1.AddItem(\"\")\n";
            
            sizeString += "Grid1.Cell(" + j.ToString() + ",1).Text=\"物    料\"\n";
            sizeString += "Grid1.Cell(" + j.ToString() + ",2).Text=\"品    牌\"\n";
            sizeString += "Grid1.Cell(" + j.ToString() + ",3).Text=\"库    房\"\n";
            sizeString += "Grid1.Cell(" + j.ToString() + ",4).Text=\"采购日期\"\n";
            // The purchase-date label spans the date columns 4 to dates+3 (4 to 6 for 3 dates);
            // the dates themselves go in the row below.
            mergeString += "Grid1.Range(" + j.ToString() + ",4," + j.ToString() + "," + (inputDates.Count() + 3).ToString() + ").Merge()\n";
            sizeString += "Grid1.Cell(" + j.ToString() + "," + (inputDates.Count() + 4).ToString() + ").Text=\"平均价\"\n";
            sizeString += "Grid1.Cell(" + j.ToString() + "," + (inputDates.Count() + 5).ToString() + ").Text=\"最高价\"\n";
            sizeString += "Grid1.Cell(" + j.ToString() + "," + (inputDates.Count() + 6).ToString() + ").Text=\"最低价\"\n";
            // The label and statistic columns are merged down over both header rows, because only
            // the date columns use the second row.
            mergeString += "Grid1.Range(" + j.ToString() + ",1," + (j + 1).ToString() + ",1).Merge()\n";
            mergeString += "Grid1.Range(" + j.ToString() + ",2," + (j + 1).ToString() + ",2).Merge()\n";
            mergeString += "Grid1.Range(" + j.ToString() + ",3," + (j + 1).ToString() + ",3).Merge()\n";
            mergeString += "Grid1.Range(" + j.ToString() + "," + (inputDates.Count() + 4).ToString() + "," + (j + 1).ToString() + "," + (inputDates.Count() + 4).ToString() + ").Merge()\n";
            mergeString += "Grid1.Range(" + j.ToString() + "," + (inputDates.Count() + 5).ToString() + "," + (j + 1).ToString() + "," + (inputDates.Count() + 5).ToString() + ").Merge()\n";
            mergeString += "Grid1.Range(" + j.ToString() + "," + (inputDates.Count() + 6).ToString() + "," + (j + 1).ToString() + "," + (inputDates.Count() + 6).ToString() + ").Merge()\n";
            j++;
            sizeString += "Grid1.AddItem(\"\")\n";
            
            // Date columns start at 4 and follow the order of inputDates; the data rows rely on
            // this same index.
            int col = 4;
            foreach (string date in inputDates) // 添加采购日期
            {
                sizeString += "Grid1.Cell(" + j.ToString() + "," + col + ").Text=\"" + date + "\"\n";
                col++;
            }
            
            j++;

            // Nesting by material, then brand, then depot gives one grid row for each depot group.
            var meterialGroups = ret.GroupBy(p => p.MeterialID);
            foreach (var MeterialGroup in meterialGroups)
            {
                // tMeterialRow marks this material's first row; meterialRowCount grows by one for
                // each depot row across all its brands and sizes the column 1 merge.
                int tMeterialRow = j; //纪录物料行
                int meterialRowCount = 0; // 记录物料行数
                decimal MeterialID = MeterialGroup.Key;
                string Material = Stock_MeterialOP.OpenOne(MeterialID).Name;
                System.Web.HttpContext.Current.Trace.Write("<hr>");
                System.Web.HttpContext.Current.Trace.Write(HttpUtility.HtmlEncode(MeterialID.ToString() + Material) + "<br>");
                var breedGroups = MeterialGroup.GroupBy(p => p.MeterialBreedID); //分组品牌
                foreach (var MeterialBreedGroup in breedGroups)
                {
                    int breedRow = j; // 纪录品牌行
                    int iBreedRow = 0;
                    decimal MeterialBreedID = MeterialBreedGroup.Key;
                    string MeterialBreed = Stock_MeterialBreedOP.OpenOne(MeterialBreedID).Name;
                    System.Web.HttpContext.Current.Trace.Write(HttpUtility.HtmlEncode(MeterialBreedID.ToString() + MeterialBreed) + "<br>");
                    
                    var depotGroups = MeterialBreedGroup.GroupBy(p => p.R_LogicDepotID); //分库
                    foreach (var DepotGroup in depotGroups)
                    {
                        decimal LogicDepotID = DepotGroup.Key;
                        string LogicDepot = Stock_LogicDepotOP.OpenOne((int)LogicDepotID).Name;
                        System.Web.HttpContext.Current.Trace.Write(HttpUtility.HtmlEncode(LogicDepotID.ToString() + LogicDepot) + "<br>");

                        contents += "Grid1.AddItem(\"\")\n"; 

                        // The material name is written only on its first row, since column 1 is
                        // later merged over all of the material's rows.
                        if (tMeterialRow == j)
                        {
                            contents += "Grid1.Cell(" + j.ToString() + ",1).Text=\"" + HttpUtility.JavaScriptStringEncode(Material) + "\"\n";
                        }
                        // Likewise, the brand name goes only on the first row of each brand.
                        if (iBreedRow == 0)
                        {
                            contents += "Grid1.Cell(" + j.ToString() + ",2).Text=\"" + HttpUtility.JavaScriptStringEncode(MeterialBreed) + "\"\n";
                        }

                        contents += "Grid1.Cell(" + j.ToString() + ",3).Text=\"" + HttpUtility.JavaScriptStringEncode(LogicDepot) + "\"\n";

                        System.Web.HttpContext.Current.Trace.Write("DepotGroup:" + DepotGroup.Count().ToString() + "<br>");
                        
                        // Reset here because col was reused by the header loop, where it ended
                        // past the last date column.
                        col = 4; // 第4列开始
                        foreach (var record in DepotGroup)
                        {
                            // A record goes to the first date in the list that is less than a
                            // whole day from its InputDate; -1 means no such date, and the price
                            // is left out.
                            int index = inputDates.FindIndex(p => record.InputDate.Subtract(DateTime.Parse(p)).Days == 0);
                            if (index != -1)
                            {
                                HttpContext.Current.Trace.Write("Grid1.Cell(" + j.ToString() + "," + (col + index).ToString() + ").Text=\"" + record.Price.ToString("F3") + "\"<br>");
                                // Several records on the same day write to the same cell, so the
                                // later write replaces the earlier one.
                                contents += "Grid1.Cell(" + j.ToString() + "," + (col + index).ToString() + ").Text=\"" + this.Change(record.Price.ToString("F3")) + "\"\n";
                            }
                        }

                        // Average, highest and lowest cover every record of this depot group, not
                        // each day separately; prices 2, 3 and 7 give 4.000, 7.000 and 2.000.
                        contents += "Grid1.Cell(" + j.ToString() + "," + (col + inputDates.Count()) + ").Text=\" " + this.Change(DepotGroup.Select(p => p.Price).Average().ToString("F3")) + "\"\n";
                        contents += "Grid1.Cell(" + j.ToString() + "," + (col + inputDates.Count() + 1) + ").Text=\" " + this.Change(DepotGroup.Select(p => p.Price).Max().ToString("F3")) + "\"\n";
                        contents += "Grid1.Cell(" + j.ToString() + "," + (col + inputDates.Count() + 2) + ").Text=\" " + this.Change(DepotGroup.Select(p => p.Price).Min().ToString("F3")) + "\"\n";

                        meterialRowCount++;
                        iBreedRow++;
                        j++;
                    }
                    // The brand column is merged over as many rows as this brand has depot groups.
                    mergeString += "Grid1.Range(" + breedRow.ToString() + ",2," + (breedRow + depotGroups.Count() - 1).ToString() + ",2).Merge()\n";
                }
                // The material column is merged over all rows this material produced across its
                // brands.
                mergeString+="Grid1.Range(" + tMeterialRow.ToString() + ",1," + (tMeterialRow + meterialRowCount - 1).ToString() + ",1).Merge()\n";
            }
            // The order matters: sizes and headers first, then data rows, then merges.
            return sizeString + contents+ mergeString;
        }

        /// <summary>
        /// Blanks a formatted number that is empty or equals zero, so a price that rounds to 0.000
        /// shows as an empty cell; any other text is returned unchanged. Parsing uses the current
        /// culture, as does the F3 formatting that produces the input.
        /// </summary>
        private string Change(string x)
        {
            if (string.IsNullOrEmpty(x))
            {
                return "";
            }
            else if (decimal.Parse(x) == 0)
            {
                return "";
            }
            else {
                return x;
            }
        }

    }
}
