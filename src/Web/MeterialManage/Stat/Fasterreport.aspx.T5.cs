/*
 * Builds a script of Grid1 commands for a material purchase price report. It loads input records
 * for one material within a date range, optionally narrowed by project and provider. It then
 * groups those records by breed, depot and calendar day. It writes three header rows, and one data
 * row per breed and depot pair with a price per day plus average, highest and lowest price.
 * Cell-merge commands are appended last. Change blanks out prices that are zero.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Data.Linq;
using System.Data.SqlClient;
namespace JALSALIA.MeterialManage.Web.Stat
{
    /// <summary>
    /// Holds the filter and placement settings that BindData reads, so set them all before calling
    /// it.
    /// </summary>
    public class T5
    {
        decimal projectID;
        public decimal ProjectID
        {
            get { return projectID; }
            set { projectID = value; }
        }
        decimal providerID;
        public decimal ProviderID
        {
            get { return providerID; }
            set { providerID = value; }
        }
        decimal meterialID;
        public decimal MeterialID
        {
            get { return meterialID; }
            set { meterialID = value; }
        }
        DateTime beginDate;
        public DateTime BeginDate
        {
            get { return beginDate; }
            set { beginDate = value; }
        }

        DateTime endDate;
        public DateTime EndDate
        {
            get { return endDate; }
            set { endDate = value; }
        }
       
        /// <summary>
        /// Grid row that receives the report title. The two header rows follow it, and data rows
        /// start at BeginRow+3.
        /// </summary>
        int beginRow;
        public int BeginRow
        {
            get { return beginRow; }
            set { beginRow = value; }
        }
        public string BindData()
        {

            string contents = "";
            string mergeString = "";
            string sizeString = "";
            // An unknown material, like any empty grouping below, returns an empty script rather
            // than partial headers.
            Stock_Meterial oneMeterial = Stock_MeterialOP.OpenOne(MeterialID);
            if (oneMeterial == null)
            {
                return contents;
            }
            // Both bounds are sent as invariant yyyyMMdd and compared with datediff by day, so the
            // whole begin and end days are included whatever their time of day.
            string strWhere = " MeterialID=" + MeterialID + " and datediff(d,'" + BeginDate.ToString("yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture) + "',InputDate)>=0 " +
                " and datediff(d,InputDate,'" + EndDate.ToString("yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture) + "')>=0  "
;
            // A value of zero for ProjectID or ProviderID means that filter is not applied.
            if (ProjectID != 0)
                strWhere += " and r_logicdepotid in (select logincdepotid from stock_projectdepot where projectid = " + ProjectID.ToString() + ")";
            if (ProviderID != 0)
                strWhere += " and r_providerid = " + ProviderID.ToString();
            List<Stock_InputDetail> inputDetails = new Stock_InputDetailOP().GetData(strWhere);
            if (inputDetails.Count == 0)
            {
                return contents;
            }
            // Breeds drive the outer loop. Each breed later gets exactly iDepotCount rows, one for
            // every depot found in the whole result.
            var BreedClass = from item in inputDetails group item by new { BreedName = item.R_BreedName, BreedID = item.MeterialBreedID };
            if (BreedClass.Count() == 0)
            {
                return contents;
            }
            //库房分类
            var DepotClass = from item in inputDetails group item by new { depotID = item.R_LogicDepotID, DepotName = item.R_LogincDepotName };
            int iDepotCount = DepotClass.Count();
            if (iDepotCount == 0)
            {
                return contents;
            }
            //日期小项分类
            var DateClass = from item in inputDetails group item by new { DT = item.InputDate.ToString("d") };
            int ColCoount = DateClass.Count();

            int row = BeginRow;
            //总列数
            sizeString = sizeString + "Grid1.Cols = " + (ColCoount + 6).ToString() + " \n";
            sizeString = sizeString + "Grid1.AddItem(\"\")\n";
            //统计标题
            sizeString = sizeString + "Grid1.Cell(" + row + ",1).Text=\"材料采购价格分析\"\n";
            // The title spans every used column, 1 through ColCoount+5.
            mergeString = mergeString + "Grid1.Range(" + row + ",1," + row + "," + (ColCoount + 5) + ").Merge()\n";
            row++;
            //添加小项标题
            sizeString = sizeString + "Grid1.AddItem(\"\")\n";
            sizeString = sizeString + "Grid1.Cell(" + row + ",1).Text=\"品    牌\"\n";
            sizeString = sizeString + "Grid1.Cell(" + row + ",2).Text=\"库    房\"\n";
            sizeString = sizeString + "Grid1.Cell(" + row + ",3).Text=\"采购日期\"\n";

            //合并小项
            mergeString = mergeString + "Grid1.Range(" + row + ",3," + row + "," + (ColCoount + 2) + ").Merge()\n";
            //合计
            sizeString = sizeString + "Grid1.Cell(" + row + "," + (ColCoount + 3) + ").Text=\"平均价\"\n";
            sizeString = sizeString + "Grid1.Cell(" + row + "," + (ColCoount + 4) + ").Text=\"最高价\"\n";
            sizeString = sizeString + "Grid1.Cell(" + row + "," + (ColCoount + 5) + ").Text=\"最低价\"\n";

            // Breed, depot and the three summary columns each span both header rows; only the date
            // area is split into a caption row and a row of dates.
            mergeString = mergeString + "Grid1.Range(" + row + ",1," + (row + 1) + ",1).Merge()\n";
            mergeString = mergeString + "Grid1.Range(" + row + ",2," + (row + 1) + ",2).Merge()\n";
            //合计合并
            mergeString = mergeString + "Grid1.Range(" + row + "," + (ColCoount + 3) + "," + (row + 1) + "," + (ColCoount + 3) + ").Merge()\n";
            mergeString = mergeString + "Grid1.Range(" + row + "," + (ColCoount + 4) + "," + (row + 1) + "," + (ColCoount + 4) + ").Merge()\n";
            mergeString = mergeString + "Grid1.Range(" + row + "," + (ColCoount + 5) + "," + (row + 1) + "," + (ColCoount + 5) + ").Merge()\n";
            row++;
            //添加小项标题
            sizeString = sizeString + "Grid1.AddItem(\"\")\n";
            int col = 3;
            foreach (var date in DateClass)
            {
                sizeString = sizeString + "Grid1.Cell(" + row + "," + col + ").Text=\"" + date.Key.DT + "\"\n";
                col++;
            }
            row++;
      
            //加入品种信息
            //遍历品种类
            foreach (var Breed in BreedClass)
            {
                // Column 1 is merged over all of this breed's depot rows, and the breed name is
                // written only on the first of them.
                mergeString = mergeString + "Grid1.Range(" + row + ",1," + (row + iDepotCount - 1) + ",1).Merge()\n";
                int iDepotRow = 1;
                //遍历库房
                foreach (var Depot in DepotClass)
                {
                    // A row is added for every depot even when this breed has no input there. Its
                    // date cells are then blank and the summary cells are not written.
                    contents += "Grid1.AddItem(\"\")\n";
                    //品种名称
                    if (iDepotRow == 1)
                        contents = contents + "Grid1.Cell(" + row + ",1).Text=\"" + System.Web.HttpUtility.JavaScriptStringEncode(Breed.Key.BreedName) + "\"\n";
                    
                    contents = contents + "Grid1.Cell(" + row + ",2).Text=\"" + System.Web.HttpUtility.JavaScriptStringEncode(Depot.Key.DepotName) + "\"\n";
                    col = 3;
                    foreach (var date in DateClass)
                    {
                        // The key is parsed back to a date and matched by whole days. When several
                        // records fall on one day, only the first price is shown.
                        var dayItems = from item in inputDetails where item.InputDate.Subtract(DateTime.Parse(date.Key.DT)).Days == 0 && Breed.Key.BreedID == item.MeterialBreedID && Depot.Key.depotID == item.R_LogicDepotID select item;
                        if (dayItems.Count() > 0)
                        {
                            contents = contents + "Grid1.Cell(" + row + "," + col + ").Text=\"" + Change(dayItems.Select(item => item.Price).FirstOrDefault().ToString("F3")) + "\"\n";
                        }
                        else
                        {
                            contents = contents + "Grid1.Cell(" + row + "," + col + ").Text=\"\"\n";
                        }
                        col++;
                    }
                  
                   // Summary figures cover every matching record in the range, not just one per
                   // day.
                   var depotItems = from item in inputDetails where Breed.Key.BreedID == item.MeterialBreedID && Depot.Key.depotID == item.R_LogicDepotID select item;
                   if (depotItems.Count() > 0)
                   {
                       contents = contents + "Grid1.Cell(" + row + "," + col + ").Text=\" " +  Change(depotItems.Select(item => item.Price).Average().ToString("F3"))  + "\"\n";
                       col++;
                       contents = contents + "Grid1.Cell(" + row + "," + col + ").Text=\" " + Change(depotItems.Select(item => item.Price).Max().ToString("F3")) + "\"\n";
                       col++;
                       contents = contents + "Grid1.Cell(" + row + "," + col + ").Text=\" " + Change(depotItems.Select(item => item.Price).Min().ToString("F3")) + "\"\n";
                       col++;
                   }
                    iDepotRow++;

                    row++;
                }
            }
            // Sizing and header commands come first and merges come last, so every row exists
            // before any range over it is merged.
            return sizeString + contents + mergeString;

        }
        /// <summary>
        /// Returns an empty string for null, empty, or any text that parses to zero. For example,
        /// "0.000" gives "" while "12.500" is returned unchanged.
        /// </summary>
        private string Change(string x)
        {
            if (string.IsNullOrEmpty(x))
            {
                return "";
            }
            else
            {
                if (decimal.Parse(x) == 0)
                {
                    return "";
                }
                else
                {
                    return x;
                }
            }
        }
    }

}
