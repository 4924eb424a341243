-- 库存统计 (JALSALIA.MeterialManage.Web.Stat.T1)：exec Stock_Stat '开始日期','结束日期',仓库ID(0为全部),'物资类型编码',项目ID(null或0为全部),层级
-- 由库存日志(Stock_Store_Log)按单据日期取期间内的变化，由库存(Stock_Store)减去结束日期后的变化得到结存。
-- 日志的 BillID 为 Input-入库单ID-明细ID、Output-出库单ID-明细ID、Exchange_Out/Exchange_In-调拨单ID-明细ID。
-- 返回物资类型行(IsType 1，层级为类型编码在所选类型中的深度)及其下物资行(IsType 0，层级同所属类型)：
-- 进账 Input、结存 Store、出账 Output(= 领用 + 调出)、调出 ExchangeOutput、领用 Exit、调入 ExchaneInput(拼写如此)。

DELIMITER //

DROP PROCEDURE IF EXISTS Stock_Stat //
CREATE PROCEDURE Stock_Stat(pBegin DATE, pEnd DATE, pStock INT, pTypeCode VARCHAR(200), pProjectID INT, pLayer INT)
BEGIN
  WITH
  types AS (
    SELECT t.MeterialTypeID, t.Code, t.TypeName FROM Stock_MeterialType t WHERE t.Code LIKE CONCAT(IFNULL(pTypeCode, ''), '%')
  ),
  lv AS (
    SELECT t.*, (SELECT COUNT(*) FROM types p WHERE t.Code LIKE CONCAT(p.Code, '%') AND p.Code <> t.Code) + 1 AS lvl FROM types t
  ),
  led AS (
    SELECT l.StockDepotID, l.MeterialID, SUBSTRING_INDEX(l.BillID, '-', 1) AS kind,
      l.StockNum - l.OriginalStockNum AS dn, l.StockMoney - l.OriginalStockMoney AS dm,
      DATE(COALESCE(i.InputDate, o.OutDate, IF(l.BillID LIKE 'Exchange_Out-%', e.OutputDate, e.InputDate))) AS d
    FROM Stock_Store_Log l
    LEFT JOIN Stock_Input i ON l.BillID LIKE 'Input-%' AND i.InputID = SUBSTRING_INDEX(SUBSTRING_INDEX(l.BillID, '-', 2), '-', -1)
    LEFT JOIN Stock_Output o ON l.BillID LIKE 'Output-%' AND o.OutputID = SUBSTRING_INDEX(SUBSTRING_INDEX(l.BillID, '-', 2), '-', -1)
    LEFT JOIN Stock_Exchange e ON l.BillID LIKE 'Exchange%' AND e.ExchangID = SUBSTRING_INDEX(SUBSTRING_INDEX(l.BillID, '-', 2), '-', -1)
    UNION ALL
    SELECT s.StockDepotID, s.MeterialID, 'Store', s.StockNum, s.StockMoney, NULL FROM Stock_Store s
  ),
  mv AS (
    SELECT x.*, x.d BETWEEN pBegin AND pEnd AS inp FROM led x
    WHERE (IFNULL(pStock, 0) = 0 OR x.StockDepotID = pStock)
      AND (IFNULL(pProjectID, 0) = 0 OR x.StockDepotID IN (SELECT pd.LogincDepotID FROM Stock_ProjectDepot pd WHERE pd.ProjectID = pProjectID))
  ),
  mat AS (
    SELECT m.MeterialID, m.Code, m.Name, m.Unit, t.Code AS TypeCode, t.lvl,
      SUM(IF(x.kind = 'Input' AND x.inp, x.dn, 0)) AS InputNum, SUM(IF(x.kind = 'Input' AND x.inp, x.dm, 0)) AS InputMoney,
      SUM(IF(x.kind = 'Store', x.dn, IF(x.d > pEnd, -x.dn, 0))) AS StoreNum, SUM(IF(x.kind = 'Store', x.dm, IF(x.d > pEnd, -x.dm, 0))) AS StoreMoney,
      SUM(IF(x.kind = 'Exchange_Out' AND x.inp, -x.dn, 0)) AS ExchangeOutputNum, SUM(IF(x.kind = 'Exchange_Out' AND x.inp, -x.dm, 0)) AS ExchangeOutputMoney,
      SUM(IF(x.kind = 'Output' AND x.inp, -x.dn, 0)) AS ExitNum, SUM(IF(x.kind = 'Output' AND x.inp, -x.dm, 0)) AS ExitMoney,
      SUM(IF(x.kind = 'Exchange_In' AND x.inp, x.dn, 0)) AS ExchaneInputNum, SUM(IF(x.kind = 'Exchange_In' AND x.inp, x.dm, 0)) AS ExchangeInputMoney
    FROM Stock_Meterial m
    JOIN lv t ON t.MeterialTypeID = m.TypeID
    JOIN mv x ON x.MeterialID = m.MeterialID
    GROUP BY m.MeterialID, m.Code, m.Name, m.Unit, t.Code, t.lvl
    HAVING SUM(x.inp) > 0 OR StoreNum <> 0 OR StoreMoney <> 0
  ),
  rws AS (
    SELECT 0 AS IsType, a.lvl AS layer, a.MeterialID, a.Name AS r_MeterialName, a.Unit AS R_Unit, a.TypeCode, a.Code,
      a.InputNum, a.InputMoney, a.StoreNum, a.StoreMoney, a.ExchangeOutputNum, a.ExchangeOutputMoney, a.ExitNum, a.ExitMoney, a.ExchaneInputNum, a.ExchangeInputMoney
    FROM mat a
    UNION ALL
    SELECT 1, t.lvl, 0, t.TypeName, '', t.Code, '',
      SUM(a.InputNum), SUM(a.InputMoney), SUM(a.StoreNum), SUM(a.StoreMoney), SUM(a.ExchangeOutputNum), SUM(a.ExchangeOutputMoney), SUM(a.ExitNum), SUM(a.ExitMoney), SUM(a.ExchaneInputNum), SUM(a.ExchangeInputMoney)
    FROM lv t JOIN mat a ON a.TypeCode LIKE CONCAT(t.Code, '%')
    GROUP BY t.MeterialTypeID, t.lvl, t.TypeName, t.Code
  )
  SELECT r.IsType, r.layer, r.MeterialID, r.r_MeterialName, r.R_Unit,
    r.InputNum, r.InputMoney, r.StoreNum, r.StoreMoney,
    r.ExitNum + r.ExchangeOutputNum AS OutputNum, r.ExitMoney + r.ExchangeOutputMoney AS OutputMoney,
    r.ExchangeOutputNum, r.ExchangeOutputMoney, r.ExitNum, r.ExitMoney, r.ExchaneInputNum, r.ExchangeInputMoney
  FROM rws r
  WHERE r.layer <= pLayer
  ORDER BY r.TypeCode, r.IsType DESC, r.Code;
END //

DELIMITER ;
