// Stand-in for the platform's filter SQL builder (UFIDA.U8.UAP.Filter): turns the XML that the
// filter panel and the advanced grid describe into a SQL where condition.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml.Linq;

namespace UFIDA.U8.UAP.Filter
{
    public static class CONSTVALUE
    {
        /// <summary>
        /// Suffix of the column that holds a range's right-hand value.
        /// </summary>
        public const string FIELDNAME_RANGETO = "_RangeTo";
    }

    public static class FilterStringBuilder
    {
        /// <summary>
        /// Each child of the root is one condition, an Element (Name, FieldName, Operator, Value1,
        /// Value2, Type) or an item (name, value, fieldname, operator, type); they are joined with
        /// "and". No condition gives "".
        /// </summary>
        public static string BuildFilterSqlString(string filterXml)
        {
            List<string> conditions = new List<string>();
            foreach (XElement condition in XElement.Parse(filterXml).Elements())
            {
                string value1 = Attribute(condition, "Value1") ?? Attribute(condition, "value");
                string value2 = Attribute(condition, "Value2");
                string op = Attribute(condition, "Operator");
                if (op == "range" && value2 == null && value1 != null && value1.Contains(";"))
                {
                    string[] values = value1.Split(';');
                    value1 = values[0];
                    value2 = values[1];
                }
                conditions.Add(Condition(Attribute(condition, "FieldName"), value2 != null ? "range" : op, value1, value2, Attribute(condition, "Type") == "decimal"));
            }
            return string.Join(" and ", conditions);
        }

        /// <summary>
        /// Items with fieldname, logic (first, And, Or), level (1 to 6), operator, value and type
        /// ("3" is decimal). A deeper level opens a bracketed group that closes when the level
        /// drops back or at the end.
        /// </summary>
        public static string BuildAdvanceFilterSqlString(string advanceXml)
        {
            StringBuilder sql = new StringBuilder();
            int depth = 1;
            bool first = true;
            foreach (XElement item in XElement.Parse(advanceXml).Elements())
            {
                int level = int.Parse(Attribute(item, "level"));
                for (; depth > level; depth--)
                {
                    sql.Append(")");
                }
                if (!first)
                {
                    sql.Append(string.Equals(Attribute(item, "logic"), "Or", StringComparison.OrdinalIgnoreCase) ? " or " : " and ");
                }
                for (; depth < level; depth++)
                {
                    sql.Append("(");
                }
                sql.Append(Condition(Attribute(item, "fieldname"), Attribute(item, "operator"), Attribute(item, "value"), null, Attribute(item, "type") == "3"));
                first = false;
            }
            for (; depth > 1; depth--)
            {
                sql.Append(")");
            }
            return sql.ToString();
        }

        private static string Condition(string fieldName, string op, string value1, string value2, bool isDecimal)
        {
            switch ((op ?? string.Empty).ToLowerInvariant())
            {
                case "range":
                    string from = fieldName + " >= " + Literal(value1, isDecimal);
                    return string.IsNullOrEmpty(value2) ? from : from + " and " + fieldName + " <= " + Literal(value2, isDecimal);
                case "multi":
                case "in":
                    return fieldName + " in (" + string.Join(",", (value1 ?? string.Empty).Split(';').Select(v => Literal(v, isDecimal))) + ")";
                case "like":
                    return fieldName + " like '%" + (value1 ?? string.Empty).Replace("'", "''") + "%'";
                case "":
                    return fieldName + " = " + Literal(value1, isDecimal);
                default:
                    return fieldName + " " + op + " " + Literal(value1, isDecimal);
            }
        }

        private static string Literal(string value, bool isDecimal)
        {
            if (isDecimal)
            {
                return decimal.Parse(value, System.Globalization.CultureInfo.InvariantCulture).ToString(System.Globalization.CultureInfo.InvariantCulture);
            }
            return "'" + (value ?? string.Empty).Replace("'", "''") + "'";
        }

        private static string Attribute(XElement element, string name)
        {
            XAttribute attribute = element.Attributes().FirstOrDefault(a => string.Equals(a.Name.LocalName, name, StringComparison.OrdinalIgnoreCase));
            return attribute == null ? null : attribute.Value;
        }
    }
}
