// Stand-in for SAP Business One's DI API (SAPbobsCOM): the one place where the T-SQL that the project sends
// (SAP's company database is SQL Server) is turned into SQLite. Statement forms (batches, IF [NOT] EXISTS,
// EXEC('…'), CREATE/DROP PROCEDURE kept in the __procedures table, EXEC name args, DROP INDEX t.i, SET …) are
// run here; expressions (N'…', [names], dbo., ISNULL, GETDATE, CONVERT, CAST, DATEADD, TOP n, OBJECT_ID, …)
// are rewritten generically by ToSqlite. String literals are set aside first, so no rule ever touches them.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace SAPbobsCOM
{
    internal static class SqlDialect
    {
        const RegexOptions I = RegexOptions.IgnoreCase | RegexOptions.Singleline;
        const string Name = "(\"(?:[^\"]|\"\")+\"|[\\w@#$]+)";
        static readonly Regex LitRef = new Regex("\u0001(\\d+)\u0002");
        static readonly QueryResult Empty = new QueryResult();

        // ------------------------------------------------------------------ literals
        /// <summary>Replaces string literals (also N'…') by \u0001n\u0002 and drops comments.</summary>
        static string Protect(string sql, List<string> lits)
        {
            var sb = new StringBuilder();
            for (int i = 0; i < sql.Length; i++)
            {
                char c = sql[i];
                if (c == '\'')
                {
                    var v = new StringBuilder();
                    for (i++; i < sql.Length; i++)
                    {
                        if (sql[i] == '\'') { if (i + 1 < sql.Length && sql[i + 1] == '\'') { v.Append('\''); i++; } else break; }
                        else v.Append(sql[i]);
                    }
                    if (sb.Length > 0 && (sb[sb.Length - 1] == 'N' || sb[sb.Length - 1] == 'n') && (sb.Length == 1 || !IsWord(sb[sb.Length - 2])))
                        sb.Length--;
                    sb.Append('\u0001').Append(lits.Count).Append('\u0002');
                    lits.Add(v.ToString());
                }
                else if (c == '-' && i + 1 < sql.Length && sql[i + 1] == '-') { while (i < sql.Length && sql[i] != '\n') i++; sb.Append('\n'); }
                else if (c == '/' && i + 1 < sql.Length && sql[i + 1] == '*') { int e = sql.IndexOf("*/", i + 2, StringComparison.Ordinal); i = e < 0 ? sql.Length : e + 1; sb.Append(' '); }
                else if (c == '"')
                {
                    int e = sql.IndexOf('"', i + 1);
                    if (e < 0) e = sql.Length - 1;
                    sb.Append(sql, i, e - i + 1); i = e;
                }
                else sb.Append(c);
            }
            return sb.ToString();
        }

        static bool IsWord(char c) => char.IsLetterOrDigit(c) || c == '_' || c == '@' || c == '#' || c == '$';
        static string Quote(string v) => "'" + v.Replace("'", "''") + "'";
        static string Restore(string text, List<string> lits) => LitRef.Replace(text, m => Quote(lits[int.Parse(m.Groups[1].Value)]));
        static string Unquote(string name) => name.StartsWith("\"") ? name.Substring(1, name.Length - 2).Replace("\"\"", "\"") : name;
        static string LitValue(string token, List<string> lits) { var m = LitRef.Match(token.Trim()); return m.Success && m.Length == token.Trim().Length ? lits[int.Parse(m.Groups[1].Value)] : null; }
        static string NewLit(string v, List<string> lits) { lits.Add(v); return "\u0001" + (lits.Count - 1) + "\u0002"; }

        // ------------------------------------------------------------------ public entry points
        /// <summary>Translates one T-SQL statement into SQLite (expression-level forms).</summary>
        public static string ToSqlite(string tsql)
        {
            var lits = new List<string>();
            return Restore(Translate(Normalize(Protect(tsql, lits)), lits), lits);
        }

        /// <summary>Runs a T-SQL batch; returns the first result set (or the last statement's empty result).</summary>
        public static QueryResult Run(Db db, string tsql)
        {
            var lits = new List<string>();
            return RunProtected(db, Protect(tsql, lits), lits);
        }

        static QueryResult RunProtected(Db db, string text, List<string> lits)
        {
            QueryResult first = null, last = Empty;
            foreach (var st in Split(text))
            {
                var r = Exec(db, st, lits);
                if (r.HasResultSet && first == null) first = r;
                last = r;
            }
            return first ?? last;
        }

        // ------------------------------------------------------------------ batches and statements
        static readonly Regex ProcHead = new Regex(@"^\s*(CREATE|ALTER)(\s+OR\s+ALTER)?\s+(PROC|PROCEDURE|FUNCTION|TRIGGER)\b", I);
        static readonly Regex GoLine = new Regex(@"^\s*GO\s*$", RegexOptions.IgnoreCase | RegexOptions.Multiline);

        static IEnumerable<string> Split(string text)
        {
            foreach (var batch in GoLine.Split(text))
            {
                int pos = 0;
                while (pos < batch.Length)
                {
                    if (ProcHead.IsMatch(batch.Substring(pos))) { yield return batch.Substring(pos); break; }
                    int depth = 0, i = pos;
                    for (; i < batch.Length; i++)
                    {
                        char c = batch[i];
                        if (c == '"') { int e = batch.IndexOf('"', i + 1); i = e < 0 ? batch.Length - 1 : e; }
                        else if (c == '(') depth++;
                        else if (c == ')') depth--;
                        else if (c == ';' && depth == 0) break;
                    }
                    var st = batch.Substring(pos, i - pos);
                    if (st.Trim().Length > 0) yield return st;
                    pos = i + 1;
                }
            }
        }

        /// <summary>[x] → "x", drops dbo. schema prefixes, sys.objects → sysobjects.</summary>
        static string Normalize(string st)
        {
            st = Regex.Replace(st, @"\[([^\]]*)\]", m => "\"" + m.Groups[1].Value.Replace("\"", "\"\"") + "\"");
            st = Regex.Replace(st, @"(?<![\w""])(""dbo""|dbo)\s*\.\s*(?=[""\w])", "", I);
            st = Regex.Replace(st, @"(?<![\w""])(""sys""|sys)\s*\.\s*""?(objects|indexes)""?", m => "sys" + m.Groups[2].Value.ToLowerInvariant(), I);
            return st;
        }

        static QueryResult Exec(Db db, string st, List<string> lits)
        {
            st = Normalize(st).Trim();
            Match m;
            // server logins (ALTER LOGIN): the company file has none, every login connects to it
            if (st.Length == 0 || Regex.IsMatch(st, @"^(PRINT|USE)\b|^SET\s+(ANSI_\w+|NOCOUNT|QUOTED_IDENTIFIER|DATEFORMAT|ARITHABORT|XACT_ABORT|CONCAT_NULL\w*|LANGUAGE)\b|^ALTER\s+LOGIN\b", I))
                return Empty;
            if ((m = Regex.Match(st, @"^IF\b", I)).Success) return If(db, st.Substring(m.Length), lits);
            if ((m = Regex.Match(st, @"^BEGIN\b(?!\s+TRAN)(.*)\bEND$", I)).Success) return RunProtected(db, m.Groups[1].Value, lits);
            if ((m = Regex.Match(st, @"^EXEC(UTE)?\s*\(\s*(.*)\)$", I)).Success) return Run(db, Concat(m.Groups[2].Value, lits));
            if ((m = Regex.Match(st, @"^EXEC(UTE)?\s+sp_executesql\s+(\u0001\d+\u0002)", I)).Success) return Run(db, LitValue(m.Groups[2].Value, lits));
            if ((m = Regex.Match(st, @"^EXEC(UTE)?\s+" + Name + @"\s*(.*)$", I)).Success) return Call(db, Unquote(m.Groups[2].Value), m.Groups[3].Value, lits);
            if ((m = Regex.Match(st, @"^(CREATE|ALTER)(\s+OR\s+ALTER)?\s+(PROC|PROCEDURE|FUNCTION)\s+" + Name + @"(.*)$", I)).Success)
                return CreateProc(db, m.Groups[1].Value.ToUpperInvariant() == "ALTER" || m.Groups[2].Success, m.Groups[3].Value, Unquote(m.Groups[4].Value), m.Groups[5].Value, lits);
            if ((m = Regex.Match(st, @"^DROP\s+(PROC|PROCEDURE|FUNCTION)\s+(IF\s+EXISTS\s+)?" + Name + "$", I)).Success)
            {
                if (db.Exec("DELETE FROM __procedures WHERE name=@p0", Unquote(m.Groups[3].Value)) == 0 && !m.Groups[2].Success)
                    throw new Exception("Cannot drop the " + m.Groups[1].Value.ToLowerInvariant() + " '" + Unquote(m.Groups[3].Value) + "', because it does not exist.");
                return Empty;
            }
            if ((m = Regex.Match(st, @"^DROP\s+INDEX\s+(IF\s+EXISTS\s+)?" + Name + @"\s*\.\s*" + Name + "$", I)).Success
                || (m = Regex.Match(st, @"^DROP\s+INDEX\s+(IF\s+EXISTS\s+)?" + Name + @"\s+ON\s+" + Name + "$", I)).Success)
            {
                string idx = st.Contains(".") ? m.Groups[3].Value : m.Groups[2].Value;
                return db.Read("DROP INDEX " + m.Groups[1].Value + Store.Q(Unquote(idx)));
            }
            if ((m = Regex.Match(st, @"^ALTER\s+VIEW\s+" + Name + @"(\s+AS\s+.*)$", I)).Success)
            {
                db.Exec("DROP VIEW IF EXISTS " + Store.Q(Unquote(m.Groups[1].Value)));
                st = "CREATE VIEW " + m.Groups[1].Value + m.Groups[2].Value;
            }
            if ((m = Regex.Match(st, @"^TRUNCATE\s+TABLE\s+", I)).Success) st = "DELETE FROM " + st.Substring(m.Length);
            return db.Read(Restore(Translate(st, lits), lits));
        }

        /// <summary>The text of EXEC('…' [+ '…']): literals joined.</summary>
        static string Concat(string args, List<string> lits)
        {
            // Only joined string literals are accepted here; SQL Server's EXEC(...) also takes
            // variables and expressions, which this stub rejects with an exception.
            var parts = args.Split('+').Select(p => LitValue(p, lits)).ToList();
            if (parts.Any(p => p == null)) throw new Exception("EXEC(...) supports string literals only: " + Restore(args, lits));
            return string.Concat(parts);
        }

        static readonly string[] StatementWords = { "SELECT", "INSERT", "UPDATE", "DELETE", "DROP", "CREATE", "ALTER", "EXEC", "EXECUTE", "BEGIN", "PRINT", "SET", "RETURN", "TRUNCATE", "IF" };

        static QueryResult If(Db db, string rest, List<string> lits)
        {
            var m = Regex.Match(rest, @"^\s*(NOT\s+)?EXISTS\s*\(", I);
            int condEnd = m.Success ? CloseParen(rest, m.Length - 1) + 1 : TopLevelWord(rest, 0, StatementWords);
            if (condEnd <= 0 || condEnd > rest.Length) throw new Exception("Unsupported IF statement: " + Restore(rest, lits));
            string cond = rest.Substring(0, condEnd), body = rest.Substring(condEnd);
            int els = ElsePos(body);
            string then = els < 0 ? body : body.Substring(0, els), other = els < 0 ? "" : body.Substring(els + 4);
            var r = db.Read("SELECT CASE WHEN " + Restore(Translate(cond, lits), lits) + " THEN 1 ELSE 0 END");
            return RunProtected(db, Convert.ToInt32(r.Rows[0][0]) == 1 ? then : other, lits);
        }

        static int CloseParen(string s, int open)
        {
            int depth = 0;
            for (int i = open; i < s.Length; i++)
            {
                if (s[i] == '"') { int e = s.IndexOf('"', i + 1); i = e < 0 ? s.Length : e; }
                else if (s[i] == '(') depth++;
                else if (s[i] == ')' && --depth == 0) return i;
            }
            return s.Length;
        }

        /// <summary>Position of the first of the words at parenthesis depth 0, from start (or -1).</summary>
        static int TopLevelWord(string s, int start, string[] words)
        {
            int depth = 0;
            for (int i = start; i < s.Length; i++)
            {
                char c = s[i];
                if (c == '"') { int e = s.IndexOf('"', i + 1); i = e < 0 ? s.Length : e; continue; }
                if (c == '(') { depth++; continue; }
                if (c == ')') { depth--; continue; }
                if (depth != 0 || !IsWord(c) || i > 0 && IsWord(s[i - 1])) continue;
                int j = i;
                while (j < s.Length && IsWord(s[j])) j++;
                string w = s.Substring(i, j - i);
                if (words.Any(x => string.Equals(x, w, StringComparison.OrdinalIgnoreCase))) return i;
                i = j - 1;
            }
            return -1;
        }

        /// <summary>Position of the ELSE that belongs to an IF (ignores CASE … ELSE … END and parentheses).</summary>
        static int ElsePos(string s)
        {
            int cases = 0, pos = 0;
            while (true)
            {
                int i = TopLevelWord(s, pos, new[] { "CASE", "END", "ELSE" });
                if (i < 0) return -1;
                string w = s.Substring(i, 4).ToUpperInvariant();
                if (w == "CASE") cases++;
                else if (w == "END") { if (cases > 0) cases--; }
                else if (cases == 0) return i;
                pos = i + 4;
            }
        }

        // ------------------------------------------------------------------ stored procedures
        static QueryResult CreateProc(Db db, bool replace, string kind, string name, string rest, List<string> lits)
        {
            var m = Regex.Match(rest, @"^\s*\(?(.*?)\)?\s*(RETURNS\s+.*?\s+)?\bAS\b(.*)$", I);
            if (!m.Success) throw new Exception("Incorrect syntax near '" + name + "'.");
            var pars = SplitArgs(m.Groups[1].Value).Where(p => p.Trim().StartsWith("@")).Select(p =>
            {
                var pm = Regex.Match(p.Trim(), @"^(@\w+)[^=]*(=\s*(.*?))?(\s+OUT(PUT)?)?$", I);
                // A parameter declared without a default is stored with NULL. A call that leaves
                // it out therefore runs with NULL, where SQL Server raises an error that the
                // parameter was not supplied.
                return pm.Groups[1].Value + "\t" + (pm.Groups[2].Success ? Restore(pm.Groups[3].Value.Trim(), lits) : "NULL");
            });
            bool exists = Convert.ToInt32(db.Scalar("SELECT COUNT(*) FROM __procedures WHERE name=@p0", name)) > 0
                          || db.TableExists(name);
            if (exists && !replace) throw new Exception("There is already an object named '" + name + "' in the database.");
            db.Exec("DELETE FROM __procedures WHERE name=@p0", name);
            db.Exec("INSERT INTO __procedures (name, kind, params, body) VALUES (@p0,@p1,@p2,@p3)",
                name, kind.ToUpperInvariant().StartsWith("PROC") ? "P" : "FN", string.Join("\n", pars), Restore(m.Groups[3].Value, lits).Trim());
            return Empty;
        }

        static QueryResult Call(Db db, string name, string argText, List<string> lits)
        {
            var row = db.Read("SELECT params, body, kind FROM __procedures WHERE name=@p0", name);
            if (row.Rows.Count == 0 || (string)row.Rows[0][2] != "P") throw new Exception("Could not find stored procedure '" + name + "'.");
            var pars = ((string)row.Rows[0][0] ?? "").Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(p => p.Split('\t')).ToList();
            var values = pars.ToDictionary(p => p[0], p => p[1], StringComparer.OrdinalIgnoreCase);
            int pos = 0;
            foreach (var a in argText.Trim().Length == 0 ? new List<string>() : SplitArgs(argText))
            {
                var nm = Regex.Match(a.Trim(), @"^(@\w+)\s*=\s*(.*)$", I);
                // OUTPUT is stripped, and the value is pasted into the body as text. The caller's
                // variable never receives a value back, unlike SQL Server, which assigns output
                // parameters on return.
                string val = Restore(Regex.Replace((nm.Success ? nm.Groups[2].Value : a).Trim(), @"\s+OUT(PUT)?$", "", I), lits);
                if (nm.Success) values[nm.Groups[1].Value] = val;
                else if (pos < pars.Count) values[pars[pos++][0]] = val;
                else throw new Exception("Procedure or function " + name + " has too many arguments specified.");
            }
            var blits = new List<string>();
            string body = Protect((string)row.Rows[0][1], blits);
            foreach (var p in values.OrderByDescending(p => p.Key.Length))
                body = Regex.Replace(body, Regex.Escape(p.Key) + @"\b", _ => p.Value.Replace("$", "$$"), RegexOptions.IgnoreCase);
            return Run(db, Restore(body, blits));
        }

        static List<string> SplitArgs(string s)
        {
            var list = new List<string>();
            int depth = 0, start = 0;
            for (int i = 0; i < s.Length; i++)
            {
                char c = s[i];
                if (c == '"') { int e = s.IndexOf('"', i + 1); i = e < 0 ? s.Length - 1 : e; }
                else if (c == '(') depth++;
                else if (c == ')') depth--;
                else if (c == ',' && depth == 0) { list.Add(s.Substring(start, i - start)); start = i + 1; }
            }
            list.Add(s.Substring(start));
            return list;
        }

        // ------------------------------------------------------------------ expressions
        static string Translate(string st, List<string> lits)
        {
            st = Regex.Replace(st, @"\bWITH\s*\(\s*NOLOCK\s*\)|(?<=\s)\(\s*NOLOCK\s*\)", "", I);
            st = Regex.Replace(st, @"\bCOLLATE\s+(?!NOCASE\b|BINARY\b|RTRIM\b)\w+", "", I);
            st = Regex.Replace(st, @"(\u0001\d+\u0002)\s*\+(?!\+)", "$1 || ");
            st = Regex.Replace(st, @"(?<!\|)\+\s*(\u0001\d+\u0002)", " || $1");
            st = Regex.Replace(st, @"@@IDENTITY\b", "last_insert_rowid()", I);
            st = Regex.Replace(st, ColRef + @"(\s*(?:<=|>=|<>|!=|=|<|>)\s*)\u0001(\d+)\u0002", m => m.Groups[1].Value + m.Groups[2].Value + DateLiteral(m.Groups[1].Value, m.Groups[3].Value, lits));
            st = Regex.Replace(st, ColRef + @"(\s+BETWEEN\s+)\u0001(\d+)\u0002(\s+AND\s+)\u0001(\d+)\u0002", m => m.Groups[1].Value + m.Groups[2].Value
                + DateLiteral(m.Groups[1].Value, m.Groups[3].Value, lits) + m.Groups[4].Value + DateLiteral(m.Groups[1].Value, m.Groups[5].Value, lits), I);
            if (Regex.IsMatch(st, @"^CREATE\s+", I))
            {
                st = Regex.Replace(st, @"^CREATE\s+(UNIQUE\s+)?(NON)?CLUSTERED\s+", "CREATE $1", I);
                st = Regex.Replace(st, @"\((\s*)MAX(\s*)\)", "(4000)", I);
                st = Regex.Replace(st, @"\s+ON\s+""PRIMARY""", "", I);
            }
            return Calls(Top(st), lits);
        }

        const string ColRef = @"(?<![\w@#$""'.\u0002])((?:[A-Za-z_][\w@#$]*|""[^""]+"")(?:\s*\.\s*(?:[A-Za-z_][\w@#$]*|""[^""]+""))?)";

        /// <summary>
        /// A 'yyyyMMdd' literal compared with a column: SQL Server converts it for a date column, whose values the stand-in
        /// keeps as 'yyyy-MM-dd HH:mm:ss' text; so it is that date where the column holds one, else the literal as it was.
        /// </summary>
        static string DateLiteral(string column, string lit, List<string> lits)
        {
            DateTime d;
            string v = lits[int.Parse(lit)], same = "\u0001" + lit + "\u0002";
            if (!Regex.IsMatch(v, @"^(19|20)\d{6}$") || !DateTime.TryParseExact(v, "yyyyMMdd", CultureInfo.InvariantCulture, DateTimeStyles.None, out d)) return same;
            return "CASE WHEN " + column + " LIKE " + NewLit("____-__-__%", lits) + " THEN " + NewLit(d.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture), lits) + " ELSE " + same + " END";
        }

        static readonly Regex TopRx = new Regex(@"\bSELECT\s+(DISTINCT\s+)?TOP\s*\(?\s*(\d+)\s*\)?(\s+PERCENT)?\s+", I);

        /// <summary>SELECT TOP n … → SELECT … LIMIT n, at the end of the (sub)query that holds it.</summary>
        static string Top(string st)
        {
            for (Match m = TopRx.Match(st); m.Success; m = TopRx.Match(st))
            {
                int depth = 0, open = -1;
                for (int i = m.Index - 1; i >= 0 && open < 0; i--)
                    if (st[i] == ')') depth++;
                    else if (st[i] == '(' && depth-- == 0) open = i;
                int end = open < 0 ? st.Length : Math.Min(CloseParen(st, open), st.Length);
                // With PERCENT no LIMIT is added, so every row is returned, whereas SQL Server
                // returns only that percentage of the rows.
                string limit = m.Groups[3].Success ? "" : " LIMIT " + m.Groups[2].Value;
                st = st.Substring(0, m.Index) + "SELECT " + m.Groups[1].Value + st.Substring(m.Index + m.Length, end - m.Index - m.Length).TrimEnd() + limit + st.Substring(end);
            }
            return st;
        }

        static readonly Regex CallHead = new Regex(@"(?<![\w."":])([A-Za-z_]\w*)\s*\(");

        /// <summary>Rewrites T-SQL function calls (innermost arguments first) through the handlers below.</summary>
        static string Calls(string s, List<string> lits)
        {
            var sb = new StringBuilder();
            int pos = 0;
            while (true)
            {
                Match m = CallHead.Match(s, pos);
                while (m.Success && !Handlers.ContainsKey(m.Groups[1].Value)) m = m.NextMatch();
                if (!m.Success) break;
                int open = m.Index + m.Length - 1, close = CloseParen(s, open);
                var args = SplitArgs(s.Substring(open + 1, Math.Max(0, close - open - 1))).Select(a => Calls(a, lits).Trim()).ToList();
                if (args.Count == 1 && args[0] == "") args.Clear();
                sb.Append(s, pos, m.Index - pos).Append(Handlers[m.Groups[1].Value](args, lits));
                pos = Math.Min(close + 1, s.Length);
            }
            return sb.Append(s.Substring(pos)).ToString();
        }

        static string A(List<string> a, int i) => i < a.Count ? a[i] : "NULL";

        static string Part(string p)
        {
            switch (p.Trim().Trim('"').ToLowerInvariant())
            {
                case "year": case "yy": case "yyyy": return "year";
                case "quarter": case "qq": case "q": return "quarter";
                case "month": case "mm": case "m": return "month";
                case "week": case "wk": case "ww": return "week";
                case "hour": case "hh": return "hour";
                case "minute": case "mi": case "n": return "minute";
                case "second": case "ss": case "s": return "second";
                default: return "day";
            }
        }

        /// <summary>
        /// SQLite's month and year modifiers normalise an overflowing day instead of clamping it.
        /// Adding one month to 2001-01-31 gives 2001-03-03 here, while SQL Server's DATEADD gives
        /// 2001-02-28.
        /// </summary>
        static string DateAdd(string part, string n, string d)
        {
            switch (Part(part))
            {
                case "year": return "datetime(" + d + ", (" + n + ")||' years')";
                case "quarter": return "datetime(" + d + ", ((" + n + ")*3)||' months')";
                case "month": return "datetime(" + d + ", (" + n + ")||' months')";
                case "week": return "datetime(" + d + ", ((" + n + ")*7)||' days')";
                case "hour": return "datetime(" + d + ", (" + n + ")||' hours')";
                case "minute": return "datetime(" + d + ", (" + n + ")||' minutes')";
                case "second": return "datetime(" + d + ", (" + n + ")||' seconds')";
                default: return "datetime(" + d + ", (" + n + ")||' days')";
            }
        }

        /// <summary>
        /// Week and quarter have no case and fall through to a day count. DATEDIFF(week, …)
        /// therefore gives days, where SQL Server counts week boundaries. Hours, minutes and
        /// seconds are rounded elapsed time rather than boundary counts: 10:59 to 11:01 gives 0
        /// hours here and 1 in SQL Server.
        /// </summary>
        static string DateDiff(string part, string a, string b)
        {
            string y = "(CAST(strftime('%Y'," + b + ") AS INTEGER)-CAST(strftime('%Y'," + a + ") AS INTEGER))";
            switch (Part(part))
            {
                case "year": return y;
                case "month": return "(" + y + "*12+CAST(strftime('%m'," + b + ") AS INTEGER)-CAST(strftime('%m'," + a + ") AS INTEGER))";
                case "hour": return "CAST(round((julianday(" + b + ")-julianday(" + a + "))*24) AS INTEGER)";
                case "minute": return "CAST(round((julianday(" + b + ")-julianday(" + a + "))*1440) AS INTEGER)";
                case "second": return "CAST(round((julianday(" + b + ")-julianday(" + a + "))*86400) AS INTEGER)";
                default: return "CAST(julianday(date(" + b + "))-julianday(date(" + a + ")) AS INTEGER)";
            }
        }

        static readonly Dictionary<string, string> StyleFormats = new Dictionary<string, string>
        {
            { "112", "%Y%m%d" }, { "104", "%d.%m.%Y" }, { "103", "%d/%m/%Y" }, { "101", "%m/%d/%Y" }, { "102", "%Y.%m.%d" },
            { "105", "%d-%m-%Y" }, { "108", "%H:%M:%S" }, { "120", "%Y-%m-%d %H:%M:%S" }, { "121", "%Y-%m-%d %H:%M:%f" }, { "23", "%Y-%m-%d" }
        };

        /// <summary>CONVERT(type, e[, style]) and CAST(e AS type): dates become 'yyyy-MM-dd HH:mm:ss' text.</summary>
        static string ConvertTo(string type, string e, string style, List<string> lits)
        {
            var t = Regex.Match(type.Trim().Trim('"'), @"^(\w+)\s*(\(\s*(\w+)\s*(,\s*\d+\s*)?\))?", I);
            string tn = t.Groups[1].Value.ToUpperInvariant(), len = t.Groups[3].Value;
            style = style?.Trim();
            if (tn == "DATETIME" || tn == "SMALLDATETIME" || tn == "DATETIME2" || tn == "DATE")
            {
                string v = LitValue(e, lits);
                if (style == "112" || v != null && Regex.IsMatch(v.Trim(), @"^\d{8}$"))
                {
                    if (v != null && Regex.IsMatch(v.Trim(), @"^\d{8}$"))
                        return NewLit(v.Trim().Substring(0, 4) + "-" + v.Trim().Substring(4, 2) + "-" + v.Trim().Substring(6, 2) + " 00:00:00", lits);
                    e = "(substr(" + e + ",1,4)||'-'||substr(" + e + ",5,2)||'-'||substr(" + e + ",7,2))";
                }
                else if ((style == "104" || style == "103" || style == "105") && v != null)
                {
                    DateTime d;
                    if (DateTime.TryParseExact(v.Trim(), style == "104" ? "dd.MM.yyyy" : style == "103" ? "dd/MM/yyyy" : "dd-MM-yyyy", CultureInfo.InvariantCulture, DateTimeStyles.None, out d))
                        return NewLit(d.ToString("yyyy-MM-dd 00:00:00"), lits);
                }
                return tn == "DATE" ? "datetime(date(" + e + "))" : "datetime(" + e + ")";
            }
            if (tn.EndsWith("CHAR") || tn == "TEXT" || tn == "NTEXT")
            {
                // a 'yyyyMMdd' written into a date column (SQL Server converts it) is kept by SQLite as that number
                if (style != null && StyleFormats.TryGetValue(style, out var f))
                    return "strftime('" + f + "',CASE WHEN typeof(" + e + ")=" + NewLit("integer", lits) + " THEN printf(" + NewLit("%d-%02d-%02d", lits) + "," + e + "/10000," + e + "/100%100," + e + "%100) ELSE " + e + " END)";
                return int.TryParse(len, out var n) ? "substr(CAST(" + e + " AS TEXT),1," + n + ")" : "CAST(" + e + " AS TEXT)";
            }
            if (tn.Contains("INT") || tn == "BIT") return "CAST(" + e + " AS INTEGER)";
            if (tn == "DECIMAL" || tn == "NUMERIC" || tn == "FLOAT" || tn == "REAL" || tn == "MONEY" || tn == "SMALLMONEY") return "CAST(" + e + " AS REAL)";
            return "CAST(" + e + " AS " + type + ")";
        }

        static readonly Dictionary<string, string> ObjectTypes = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
        {
            { "IsProcedure", "P" }, { "IsView", "V" }, { "IsScalarFunction", "FN" }, { "IsTableFunction", "FN" },
            { "IsUserTable", "U" }, { "IsTable", "U" }, { "IsTrigger", "TR" }
        };

        static string ObjectName(string arg, List<string> lits)
        {
            string v = LitValue(arg, lits);
            if (v == null) return "lower(" + arg + ")";
            v = Regex.Replace(v.Trim(), @"^(\[?dbo\]?\.)", "", RegexOptions.IgnoreCase).Trim('[', ']', '"');
            return NewLit(v.ToLowerInvariant(), lits);
        }

        /// <summary>
        /// Some handlers differ from SQL Server. DATEPART returns the day for every part other than
        /// year and month. NEWID yields 32 hex digits without hyphens rather than the usual GUID
        /// text. GETDATE yields 'yyyy-MM-dd HH:mm:ss' text with no fractional seconds.
        /// </summary>
        static readonly Dictionary<string, Func<List<string>, List<string>, string>> Handlers =
            new Dictionary<string, Func<List<string>, List<string>, string>>(StringComparer.OrdinalIgnoreCase)
        {
            { "ISNULL", (a, l) => "ifnull(" + A(a, 0) + "," + A(a, 1) + ")" },
            { "LEN", (a, l) => "length(rtrim(" + A(a, 0) + "))" },
            { "CONCAT", (a, l) => "(" + string.Join("||", a.Select(x => "COALESCE(" + x + ",'')")) + ")" },
            { "GETDATE", (a, l) => "datetime('now','localtime')" },
            { "SYSDATETIME", (a, l) => "datetime('now','localtime')" },
            { "GETUTCDATE", (a, l) => "datetime('now')" },
            { "SUBSTRING", (a, l) => "substr(" + string.Join(",", a) + ")" },
            { "LEFT", (a, l) => "substr(" + A(a, 0) + ",1," + A(a, 1) + ")" },
            { "RIGHT", (a, l) => "substr(" + A(a, 0) + ",-(" + A(a, 1) + "))" },
            { "CHARINDEX", (a, l) => a.Count < 3 ? "instr(" + A(a, 1) + "," + A(a, 0) + ")"
                : "(CASE WHEN instr(substr(" + a[1] + "," + a[2] + ")," + a[0] + ")>0 THEN instr(substr(" + a[1] + "," + a[2] + ")," + a[0] + ")+(" + a[2] + ")-1 ELSE 0 END)" },
            { "YEAR", (a, l) => "CAST(strftime('%Y'," + A(a, 0) + ") AS INTEGER)" },
            { "MONTH", (a, l) => "CAST(strftime('%m'," + A(a, 0) + ") AS INTEGER)" },
            { "DAY", (a, l) => "CAST(strftime('%d'," + A(a, 0) + ") AS INTEGER)" },
            { "DATEPART", (a, l) => Part(A(a, 0)) == "year" ? "CAST(strftime('%Y'," + A(a, 1) + ") AS INTEGER)"
                : Part(A(a, 0)) == "month" ? "CAST(strftime('%m'," + A(a, 1) + ") AS INTEGER)" : "CAST(strftime('%d'," + A(a, 1) + ") AS INTEGER)" },
            { "DATEADD", (a, l) => DateAdd(A(a, 0), A(a, 1), A(a, 2)) },
            { "DATEDIFF", (a, l) => DateDiff(A(a, 0), A(a, 1), A(a, 2)) },
            { "CONVERT", (a, l) => ConvertTo(A(a, 0), A(a, 1), a.Count > 2 ? a[2] : null, l) },
            { "CAST", (a, l) =>
                {
                    var m = Regex.Match(A(a, 0), @"^(.*)\s+AS\s+(.+)$", I);
                    return m.Success ? ConvertTo(m.Groups[2].Value, m.Groups[1].Value, null, l) : "CAST(" + A(a, 0) + ")";
                } },
            { "NEWID", (a, l) => "lower(hex(randomblob(16)))" },
            { "SCOPE_IDENTITY", (a, l) => "last_insert_rowid()" },
            { "OBJECT_ID", (a, l) => "(SELECT so.id FROM sysobjects so WHERE so.id=" + ObjectName(A(a, 0), l) + ")" },
            { "OBJECTPROPERTY", (a, l) =>
                {
                    string prop = LitValue(A(a, 1), l) ?? "";
                    // An unknown property name matches the type '?' and gives 0, where SQL
                    // Server's OBJECTPROPERTY returns NULL for an invalid property.
                    // IsTableFunction and IsScalarFunction both test 'FN', so one stored function
                    // answers 1 to both.
                    return "(CASE WHEN " + A(a, 0) + " IN (SELECT sop.id FROM sysobjects sop WHERE sop.type='" + (ObjectTypes.TryGetValue(prop, out var t) ? t : "?") + "') THEN 1 ELSE 0 END)";
                } },
        };
    }
}
