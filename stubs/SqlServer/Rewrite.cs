// Stand-in for Microsoft SQL Server, for the tests and the example only (not the project's code):
// rewrites the T-SQL that the project's code and LINQ to SQL send, where MariaDB (sql_mode MSSQL) doesn't read it.
using System.Text.RegularExpressions;

static class Rewrite
{
	const RegexOptions I = RegexOptions.IgnoreCase;

	/// <summary>A stored procedure's name as MariaDB knows it: [dbo].[Name] -> Name.</summary>
	public static string Name(string proc) => Regex.Replace(proc, @"^\[?dbo\]?\.|[\[\]]", "", I);

	public static string Sql(string sql)
	{
		// string literals are set aside, so that nothing below touches their text
		var lits = new List<string>();
		string s = Regex.Replace(sql, @"'(?:[^']|'')*'", m => { lits.Add(Literal(m.Value)); return "\u0001" + (lits.Count - 1) + "\u0002"; });
		s = Regex.Replace(s, @"(?:\[dbo\]|\bdbo)\s*\.", "", I);
		s = Regex.Replace(s, @"\bSCOPE_IDENTITY\s*\(\s*\)", "LAST_INSERT_ID()", I);
		s = Regex.Replace(s, @"\bdelete\s+(?!from\b)([\w\[\]\.]+\s+where\b)", "DELETE FROM $1", I);
		s = Regex.Replace(s, @"^(\s*)exec(?:ute)?\s+([\w\[\]\.]+)([^;]*)", m => $"{m.Groups[1].Value}CALL {m.Groups[2].Value}({m.Groups[3].Value.Trim()})", I | RegexOptions.Multiline);
		// LINQ to SQL separates "INSERT ... SELECT CONVERT(Int,SCOPE_IDENTITY())" by a blank line only
		s = Regex.Replace(s, @"\r?\n[ \t]*\r?\n\s*(?=SELECT\b)", ";\r\n", I);
		s = Calls(s);
		s = Top(s);
		return Regex.Replace(s, "\u0001(\\d+)\u0002", m => lits[int.Parse(m.Groups[1].Value)]);
	}

	/// <summary>Date literals as SQL Server reads them ('1/31/2026', '2026/1/31') -> '2026-01-31'; backslashes kept literal.</summary>
	static string Literal(string lit)
	{
		string v = lit[1..^1];
		// Slashed dates are always read month first, as SQL Server does only under a
		// month-day-year date format; where that server uses day first, '1/2/2026' is 1 February
		// there but becomes 2026-01-02 here.
		var m = Regex.Match(v, @"^(\d{1,2})/(\d{1,2})/(\d{4})(\s.*)?$");
		if (m.Success)
			v = $"{m.Groups[3].Value}-{int.Parse(m.Groups[1].Value):00}-{int.Parse(m.Groups[2].Value):00}{m.Groups[4].Value}";
		else if ((m = Regex.Match(v, @"^(\d{4})/(\d{1,2})/(\d{1,2})(\s.*)?$")).Success)
			v = $"{m.Groups[1].Value}-{int.Parse(m.Groups[2].Value):00}-{int.Parse(m.Groups[3].Value):00}{m.Groups[4].Value}";
		return "'" + v.Replace("\\", "\\\\") + "'";
	}

	/// <summary>SELECT [DISTINCT] TOP n / TOP (n) ... -> SELECT ... LIMIT n, at the end of that (sub)query.</summary>
	static string Top(string s)
	{
		Match m;
		while ((m = Regex.Match(s, @"\bSELECT(\s+DISTINCT)?\s+TOP\s*(?:\(\s*([^()]+?)\s*\)|(\d+))", I)).Success)
		{
			int i = m.Index + m.Length, depth = 0;
			for (; i < s.Length; i++)
			{
				if (s[i] == '(') depth++;
				else if (s[i] == ')' && depth-- == 0) break;
				else if (s[i] == ';' && depth == 0) break;
			}
			string n = m.Groups[2].Success ? m.Groups[2].Value : m.Groups[3].Value;
			s = s[..m.Index] + "SELECT" + m.Groups[1].Value + s[(m.Index + m.Length)..i].TrimEnd() + " LIMIT " + n + s[i..];
		}
		return s;
	}

	/// <summary>DATEDIFF, DATEPART, DATEADD and CONVERT(type, x[, style]), innermost first.</summary>
	static string Calls(string s)
	{
		var found = Regex.Matches(s, @"\b(DATEDIFF|DATEPART|DATEADD|CONVERT)\s*\(", I).Reverse().ToList();
		foreach (Match f in found)
		{
			var args = new List<string>();
			int depth = 0, from = f.Index + f.Length, end = -1;
			for (int i = from; i < s.Length && end < 0; i++)
			{
				if (s[i] == '(') depth++;
				else if (s[i] == ',' && depth == 0) { args.Add(s[from..i].Trim()); from = i + 1; }
				else if (s[i] == ')' && depth-- == 0) { args.Add(s[from..i].Trim()); end = i; }
			}
			string r = end < 0 ? null : Call(f.Groups[1].Value.ToUpperInvariant(), args);
			if (r != null) s = s[..f.Index] + r + s[(end + 1)..];
		}
		return s;
	}

	static string Call(string fn, List<string> a)
	{
		string u = Unit(a[0]);
		switch (fn)
		{
			case "DATEDIFF" when a.Count == 3:
				// DATEDIFF through TIMESTAMPDIFF counts whole elapsed units, unlike SQL Server,
				// which counts boundaries crossed: from '2025-12-31' to '2026-01-01' in years this
				// gives 0 where SQL Server gives 1.
				return u == "DAY" ? $"DATEDIFF({a[2]}, {a[1]})" : $"TIMESTAMPDIFF({u}, {a[1]}, {a[2]})";
			case "DATEPART" when a.Count == 2:
				return u == "MILLISECOND" ? $"(MICROSECOND({a[1]}) DIV 1000)" : $"EXTRACT({u} FROM {a[1]})";
			case "DATEADD" when a.Count == 3:
				return u == "MILLISECOND" ? $"DATE_ADD({a[2]}, INTERVAL ({a[1]}) * 1000 MICROSECOND)" : $"DATE_ADD({a[2]}, INTERVAL ({a[1]}) {u})";
			case "CONVERT" when a.Count >= 2:
				var t = Regex.Match(a[0], @"^(\w+)\s*(?:\(\s*(\w+)\s*(?:,\s*(\d+)\s*)?\))?$");
				if (!t.Success) return null;
				string x = a[1], n = t.Groups[2].Value, len = n == "" || n.Equals("max", StringComparison.OrdinalIgnoreCase) ? "" : $"({n})";
				switch (t.Groups[1].Value.ToUpperInvariant())
				{
					case "DATE": return $"CAST({x} AS DATE)";
					case "DATETIME": case "SMALLDATETIME": case "DATETIME2": return $"CAST({x} AS DATETIME(3))";
					// BIT is cast like the integer types, so CONVERT(bit, 5) yields 5 here, unlike
					// SQL Server, which gives 1 for any nonzero value.
					case "BIGINT": case "INT": case "SMALLINT": case "TINYINT": case "BIT": return $"CAST({x} AS SIGNED)";
					case "FLOAT": case "REAL": return $"CAST({x} AS DOUBLE)";
					case "DECIMAL": case "NUMERIC": return $"CAST({x} AS DECIMAL({(n == "" ? "18" : n)},{(t.Groups[3].Success ? t.Groups[3].Value : "0")}))";
					case "UNIQUEIDENTIFIER": return $"CAST({x} AS CHAR(36))";
					case "VARCHAR": case "NVARCHAR": case "CHAR": case "NCHAR":
						if (a.Count > 2 && a[2] == "120")
							return len == "" ? $"DATE_FORMAT({x}, '%Y-%m-%d %H:%i:%s')" : $"LEFT(DATE_FORMAT({x}, '%Y-%m-%d %H:%i:%s'), {n})";
						return $"CAST({x} AS CHAR{len})";
				}
				return null;
		}
		return null;
	}

	static string Unit(string u) => u.ToUpperInvariant() switch
	{
		"YY" or "YYYY" or "YEAR" => "YEAR",
		"QQ" or "Q" or "QUARTER" => "QUARTER",
		"MM" or "M" or "MONTH" => "MONTH",
		"WK" or "WW" or "WEEK" => "WEEK",
		"D" or "DD" or "DAY" => "DAY",
		"HH" or "HOUR" => "HOUR",
		"MI" or "N" or "MINUTE" => "MINUTE",
		"SS" or "S" or "SECOND" => "SECOND",
		"MS" or "MILLISECOND" => "MILLISECOND",
		var other => other,
	};
}
