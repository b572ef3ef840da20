// Stand-in for the outside library Vici.CoolStorage, written from its callers: turns filter and sort
// strings written over property names into SQL over the mapped tables and columns.
//   Name LIKE @Name, PARENTID=0, A=@a AND (B<>'' OR C>=@c), X NOT LIKE @x
//   ACREG.AircraftType.Manufacturer.Name=@x     (dot paths through ManyToOne relations become joins)
//   DEPARTUREAIRPORT=@Airport                   (a relation compared with a parameter compares its key)
//   has(RouteViaItems where Airport.ID=@Id)     (OneToMany children matching a condition)
//   $date(FLIGHTDATE)=$date(@Date), $IFNULL(AssociatedFlight.FLIGHTDATE, AssociatedDate)-
// Parameters stay parameters; literals and SQL functions pass through.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Vici.CoolStorage
{
    internal sealed class CSQuery
    {
        private static readonly HashSet<string> Keywords = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
        {
            "AND", "OR", "NOT", "LIKE", "GLOB", "IS", "NULL", "IN", "BETWEEN", "ESCAPE", "COLLATE", "NOCASE",
            "CASE", "WHEN", "THEN", "ELSE", "END", "DISTINCT", "ASC", "DESC", "EXISTS", "TRUE", "FALSE", "SELECT", "FROM", "WHERE"
        };

        private readonly CSTypeMap mRoot;
        private readonly List<string> mJoins = new List<string>();
        private readonly Dictionary<string, string> mJoinAliases = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        private readonly int[] mAliasCounter;
        private readonly string mRootAlias;

        public CSQuery(CSTypeMap root) : this(root, new int[1])
        {
        }

        private CSQuery(CSTypeMap root, int[] aliasCounter)
        {
            mRoot = root;
            mAliasCounter = aliasCounter;
            mRootAlias = NewAlias();
        }

        public string RootAlias
        {
            get { return mRootAlias; }
        }

        private string NewAlias()
        {
            return "t" + (mAliasCounter[0]++);
        }

        /// <summary>FROM table alias plus the joins the translated expressions needed.</summary>
        public string From
        {
            get { return mRoot.Table + " " + mRootAlias + (mJoins.Count == 0 ? "" : " " + string.Join(" ", mJoins)); }
        }

        public string Where(string expression)
        {
            return string.IsNullOrWhiteSpace(expression) ? string.Empty : Translate(Tokenize(expression));
        }

        /// <summary>Comma-separated terms, each optionally ending in - (descending) or + (ascending).</summary>
        public string OrderBy(string orderBy)
        {
            if (string.IsNullOrWhiteSpace(orderBy)) return string.Empty;
            var parts = new List<string>();
            foreach (var term in SplitTopLevel(Tokenize(orderBy)))
            {
                var tokens = term;
                string direction = "";
                if (tokens.Count > 0 && (tokens[tokens.Count - 1].Text == "-" || tokens[tokens.Count - 1].Text == "+"))
                {
                    direction = tokens[tokens.Count - 1].Text == "-" ? " DESC" : " ASC";
                    tokens = tokens.Take(tokens.Count - 1).ToList();
                }
                else if (tokens.Count > 1 && tokens[tokens.Count - 1].Kind == TokenKind.Identifier
                         && (tokens[tokens.Count - 1].Text.Equals("DESC", StringComparison.OrdinalIgnoreCase) || tokens[tokens.Count - 1].Text.Equals("ASC", StringComparison.OrdinalIgnoreCase)))
                {
                    direction = " " + tokens[tokens.Count - 1].Text.ToUpperInvariant();
                    tokens = tokens.Take(tokens.Count - 1).ToList();
                }
                if (tokens.Count > 0) parts.Add(Translate(tokens) + direction);
            }
            return string.Join(", ", parts);
        }

        /// <summary>The SQL for one property path (a field to aggregate, e.g.).</summary>
        public string Field(string path)
        {
            return Translate(Tokenize(path));
        }

        // ---- translation ----

        private string Translate(List<Token> tokens)
        {
            var sql = new StringBuilder();
            for (int i = 0; i < tokens.Count; i++)
            {
                var token = tokens[i];
                bool callFollows = i + 1 < tokens.Count && tokens[i + 1].Text == "(";
                string piece;
                switch (token.Kind)
                {
                    case TokenKind.Function:
                        piece = token.Text.Substring(1);
                        break;
                    case TokenKind.Identifier:
                        if (callFollows && token.Text.Equals("has", StringComparison.OrdinalIgnoreCase))
                        {
                            int close = MatchingParen(tokens, i + 1);
                            piece = TranslateHas(tokens.GetRange(i + 2, close - i - 2));
                            i = close;
                        }
                        else if (callFollows || Keywords.Contains(token.Text))
                        {
                            piece = Keywords.Contains(token.Text) ? token.Text.ToUpperInvariant() : token.Text;
                        }
                        else
                        {
                            piece = ResolvePath(token.Text);
                        }
                        break;
                    default:
                        piece = token.Text;
                        break;
                }
                if (sql.Length > 0 && NeedsSpace(sql[sql.Length - 1], piece)) sql.Append(' ');
                sql.Append(piece);
            }
            return sql.ToString();
        }

        private static bool NeedsSpace(char previous, string next)
        {
            return previous != '(' && !(next.Length > 0 && (next[0] == ')' || next[0] == ','));
        }

        /// <summary>has(Children [where condition]) over a OneToMany relation.</summary>
        private string TranslateHas(List<Token> inner)
        {
            if (inner.Count == 0 || inner[0].Kind != TokenKind.Identifier) throw new CSException("has() needs a relation name");
            string path = inner[0].Text;
            string ownerAlias = mRootAlias;
            CSTypeMap owner = mRoot;
            int dot = path.LastIndexOf('.');
            if (dot > 0)
            {
                (owner, ownerAlias) = JoinPath(path.Substring(0, dot));
                path = path.Substring(dot + 1);
            }
            var relation = owner.FindField(path);
            if (relation == null || relation.Relation != CSRelation.OneToMany) throw new CSException("Not a OneToMany relation: " + path);

            var sub = new CSQuery(CSTypeMap.Get(relation.RelatedType), mAliasCounter);
            string condition = sub.RootAlias + "." + relation.ForeignKey + "=" + ownerAlias + "." + relation.LocalKey;
            int whereAt = inner.FindIndex(t => t.Kind == TokenKind.Identifier && t.Text.Equals("where", StringComparison.OrdinalIgnoreCase));
            if (whereAt > 0 && whereAt + 1 < inner.Count)
                condition += " AND (" + sub.Translate(inner.GetRange(whereAt + 1, inner.Count - whereAt - 1)) + ")";
            return "EXISTS (SELECT 1 FROM " + sub.From + " WHERE " + condition + ")";
        }

        /// <summary>A property path to its column; a relation at the end stands for its local key column.</summary>
        private string ResolvePath(string path)
        {
            string alias = mRootAlias;
            CSTypeMap map = mRoot;
            string last = path;
            int dot = path.LastIndexOf('.');
            if (dot > 0)
            {
                string head = path.Substring(0, dot);
                if (head.Equals(mRoot.Table, StringComparison.OrdinalIgnoreCase) || head.Equals(mRootAlias, StringComparison.OrdinalIgnoreCase))
                    return mRootAlias + "." + path.Substring(dot + 1);
                (map, alias) = JoinPath(head);
                last = path.Substring(dot + 1);
            }
            var field = map.FindField(last);
            if (field == null) return alias + "." + last;
            switch (field.Relation)
            {
                case CSRelation.ManyToOne: return alias + "." + field.LocalKey;
                case CSRelation.OneToMany: throw new CSException("A OneToMany relation can only be used in has(): " + path);
                default: return alias + "." + field.Column;
            }
        }

        /// <summary>Joins along ManyToOne relations (once per path) and returns the last table's map and alias.</summary>
        private (CSTypeMap, string) JoinPath(string path)
        {
            CSTypeMap map = mRoot;
            string alias = mRootAlias;
            string walked = "";
            foreach (string part in path.Split('.'))
            {
                walked = walked.Length == 0 ? part : walked + "." + part;
                var field = map.FindField(part);
                if (field == null || field.Relation != CSRelation.ManyToOne) throw new CSException("Not a ManyToOne relation: " + walked + " in " + mRoot.Type.Name);
                var target = CSTypeMap.Get(field.RelatedType);
                if (!mJoinAliases.TryGetValue(walked, out string targetAlias))
                {
                    targetAlias = NewAlias();
                    mJoinAliases[walked] = targetAlias;
                    mJoins.Add("LEFT JOIN " + target.Table + " " + targetAlias + " ON " + targetAlias + "." + field.ForeignKey + "=" + alias + "." + field.LocalKey);
                }
                map = target;
                alias = targetAlias;
            }
            return (map, alias);
        }

        private static int MatchingParen(List<Token> tokens, int open)
        {
            int depth = 0;
            for (int i = open; i < tokens.Count; i++)
            {
                if (tokens[i].Text == "(") depth++;
                else if (tokens[i].Text == ")" && --depth == 0) return i;
            }
            throw new CSException("Unbalanced parentheses in filter");
        }

        private static IEnumerable<List<Token>> SplitTopLevel(List<Token> tokens)
        {
            var current = new List<Token>();
            int depth = 0;
            foreach (var token in tokens)
            {
                if (token.Text == "(") depth++;
                else if (token.Text == ")") depth--;
                if (token.Text == "," && depth == 0)
                {
                    yield return current;
                    current = new List<Token>();
                }
                else
                {
                    current.Add(token);
                }
            }
            if (current.Count > 0) yield return current;
        }

        // ---- tokens ----

        private enum TokenKind { Identifier, Function, Parameter, String, Number, Symbol }

        private struct Token
        {
            public TokenKind Kind;
            public string Text;
        }

        private static List<Token> Tokenize(string text)
        {
            var tokens = new List<Token>();
            int i = 0;
            while (i < text.Length)
            {
                char c = text[i];
                if (char.IsWhiteSpace(c)) { i++; continue; }
                int start = i;
                if (c == '\'')
                {
                    i++;
                    while (i < text.Length && !(text[i] == '\'' && (i + 1 >= text.Length || text[i + 1] != '\''))) i += text[i] == '\'' ? 2 : 1;
                    i++;
                    tokens.Add(new Token { Kind = TokenKind.String, Text = text.Substring(start, Math.Min(i, text.Length) - start) });
                }
                else if (c == '@' || c == '$' || char.IsLetter(c) || c == '_' || c == '[')
                {
                    i++;
                    while (i < text.Length && (char.IsLetterOrDigit(text[i]) || text[i] == '_' || text[i] == '.' || text[i] == ']' || text[i] == '[')) i++;
                    string word = text.Substring(start, i - start);
                    var kind = c == '@' ? TokenKind.Parameter : c == '$' ? TokenKind.Function : TokenKind.Identifier;
                    tokens.Add(new Token { Kind = kind, Text = kind == TokenKind.Identifier ? word.Replace("[", "").Replace("]", "") : word });
                }
                else if (char.IsDigit(c))
                {
                    while (i < text.Length && (char.IsDigit(text[i]) || text[i] == '.')) i++;
                    tokens.Add(new Token { Kind = TokenKind.Number, Text = text.Substring(start, i - start) });
                }
                else
                {
                    string two = i + 1 < text.Length ? text.Substring(i, 2) : null;
                    if (two == "<>" || two == "!=" || two == "<=" || two == ">=" || two == "||" || two == "==")
                    {
                        tokens.Add(new Token { Kind = TokenKind.Symbol, Text = two == "==" ? "=" : two });
                        i += 2;
                    }
                    else
                    {
                        tokens.Add(new Token { Kind = TokenKind.Symbol, Text = c.ToString() });
                        i++;
                    }
                }
            }
            return tokens;
        }
    }
}
