/*
 * Builds a filter's definition XML by reading several XML fragments from the metadata and data
 * databases and merging them. GetFilterMeta fetches the base definition, the custom definition,
 * the language captions, and either the default solution or a chosen one. It passes all five
 * strings to UnitXml. UnitXml gathers every item element under one root, applies captions from the
 * language XML, then overwrites display attributes from solution items matched by name. Lookups
 * put their arguments into SQL text through EscapeSql, and GetSolution reads one solution row into
 * a FilterSolution.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Xml.Linq;
using UFIDA.U8.UAP.Runtime.BusinessObject;
using UFIDA.U8.Silverlight.DataSet;

namespace UFIDA.U8.UAP.Runtime.Filter
{
    public class FilterMeta
    {
        /// <summary>
        /// Returns a root holding every item element found at any depth, with base items first and
        /// custom items after. Items are matched across fragments only by their name attribute.
        /// Once language or solution data is present, each item in the definition, language and
        /// solution XML needs a name attribute, or reading its Value throws.
        /// </summary>
        public static string UnitXml(string baseMeta, string devMeta, string solutionMeta, string baseLangMeta, string devLangMeta)
        {
            XElement element = new XElement("root");
            XElement langElement = new XElement("root");
            if (!string.IsNullOrEmpty(baseMeta))
            {
                var tempElement = XElement.Parse(baseMeta);
                var allItems = tempElement.Descendants("item");
                foreach (var item in allItems)
                {
                    // A leading @ is stripped from base captions here, before any language data is
                    // applied. Custom items keep theirs until the language pass below, and keep it
                    // for good when no language XML exists.
                    if (item.Attribute("caption") != null && item.Attribute("caption").Value.StartsWith("@"))
                    {
                        item.Attribute("caption").Value = item.Attribute("caption").Value.Remove(0, 1);
                    }
                    element.Add(item);
                }
            }
            if (!string.IsNullOrEmpty(devMeta))
            {
                var tempElement = XElement.Parse(devMeta);
                var allItems = tempElement.Descendants("item");
                foreach (var item in allItems)
                {
                    element.Add(item);
                }
            }
            if (!string.IsNullOrEmpty(baseLangMeta))
            {
                // The whole standard language document becomes the lookup root; if it is absent,
                // the empty root stays and only custom language items are searched.
                langElement = XElement.Parse(baseLangMeta);
            }
            // Custom language items follow the standard ones; the captions below apply whenever any
            // language metadata exists.
            if (!string.IsNullOrEmpty(devLangMeta))
            {
                var tempElement = XElement.Parse(devLangMeta);
                var allItems = tempElement.Descendants("item");
                foreach (var item in allItems)
                {
                    langElement.Add(item);
                }
            }
            if (!string.IsNullOrEmpty(baseLangMeta) || !string.IsNullOrEmpty(devLangMeta))
            {
                //语言处理
                var items = element.Descendants("item");
                foreach (var item in items)
                {
                    string itemName = item.Attribute("name").Value;
                    // Language items are searched in document order, so a standard entry wins over
                    // a custom one with the same name.
                    var langItems = langElement.Descendants("item").Where(langItem => langItem.Attribute("name").Value == item.Attribute("name").Value);
                    // An item without a caption falls back to its name, so the caption attribute
                    // exists for the steps below.
                    if (item.Attribute("caption") == null)
                    {
                        item.Add(new XAttribute("caption", itemName));
                    }
                    if (langItems.Count() > 0)
                    {
                        var firstItem = langItems.First();
                        // An empty or missing language caption leaves the current caption
                        // unchanged. Example: item name cCode with no caption and a language
                        // caption of @Code gives caption Code after the strip below.
                        if (firstItem.Attribute("caption")!=null&& firstItem.Attribute("caption").Value!="")
                        {
                            item.Attribute("caption").Value = firstItem.Attribute("caption").Value;
                        }
                    }
                    if (item.Attribute("caption").Value.StartsWith("@"))
                    {
                        item.Attribute("caption").Value = item.Attribute("caption").Value.Remove(0, 1);
                    }
                }
            }
            // Solution values overwrite the listed display attributes of items whose name matches
            // a solution item; unmatched items are left alone, and item order is not changed here.
            if (!string.IsNullOrEmpty(solutionMeta))
            {
                var tempElement = XElement.Parse(solutionMeta);
                var allItems = element.Descendants("item");
                foreach (var item in allItems)
                {
                    var solutionItems = tempElement.Descendants("item").Where(solutionElement => solutionElement.Attribute("name").Value == item.Attribute("name").Value);
                    if (solutionItems.Count() > 0)
                    {
                        var solutionItem = solutionItems.First();
                        if (item.Attribute("caption") != null)
                        {
                            // GetAttributeValue returns an empty string for an attribute the
                            // solution item lacks, so a missing solution attribute clears the
                            // item's value rather than keeping it. Example: a solution item with
                            // caption Qty and no position sets caption to Qty and position to an
                            // empty string.
                            item.Attribute("caption").Value = GetAttributeValue(solutionItem, "caption");
                        }
                        else
                        {
                            item.Add(new XAttribute("caption", GetAttributeValue(solutionItem, "caption")));
                        }

                        if (item.Attribute("position") != null)
                        {
                            item.Attribute("position").Value = GetAttributeValue(solutionItem, "position");
                        }
                        else
                        {
                            item.Add(new XAttribute("position", GetAttributeValue(solutionItem, "position")));
                        }

                        if (item.Attribute("descvalue") != null)
                        {
                            item.Attribute("descvalue").Value = GetAttributeValue(solutionItem, "descvalue");
                        }
                        else
                        {
                            item.Add(new XAttribute("descvalue", GetAttributeValue(solutionItem, "descvalue")));
                        }

                        if (item.Attribute("iscommon") != null)
                        {
                            item.Attribute("iscommon").Value = GetAttributeValue(solutionItem, "iscommon");
                        }
                        else
                        {
                            item.Add(new XAttribute("iscommon", GetAttributeValue(solutionItem, "iscommon")));
                        }
                        if (item.Attribute("commonlogic") != null)
                        {
                            item.Attribute("commonlogic").Value = GetAttributeValue(solutionItem, "commonlogic");
                        }
                        else
                        {
                            item.Add(new XAttribute("commonlogic", GetAttributeValue(solutionItem, "commonlogic")));
                        }
                        if (item.Attribute("rangeinput") != null)
                        {
                            // rangeinput is the only attribute whose existing value is kept when
                            // the solution item lacks it; an item without rangeinput still gets
                            // one added, empty if the solution has none.
                            if (solutionItem.Attribute("rangeinput") != null)
                            {
                                item.Attribute("rangeinput").Value = GetAttributeValue(solutionItem, "rangeinput");

                            }
                            else
                            {
                                item.Attribute("rangeinput").Value = item.Attribute("rangeinput").Value;
                            }

                        }
                        else
                        {
                            item.Add(new XAttribute("rangeinput", GetAttributeValue(solutionItem, "rangeinput")));
                        }
                        if (item.Attribute("multselect") != null)
                        {
                            item.Attribute("multselect").Value = GetAttributeValue(solutionItem, "multselect");
                        }
                        else
                        {
                            item.Add(new XAttribute("multselect", GetAttributeValue(solutionItem, "multselect")));
                        }
                        if (item.Attribute("showstyle") != null)
                        {
                            item.Attribute("showstyle").Value = GetAttributeValue(solutionItem, "showstyle");
                        }
                        else
                        {
                            item.Add(new XAttribute("showstyle", GetAttributeValue(solutionItem, "showstyle")));
                        }
                    }

                }
            }
            return element.ToString();
        }

        /// <summary>
        /// The default solution is loaded only when asked for; otherwise the result carries only
        /// base, custom and language data. If nothing is found at all, the result is an empty root
        /// element.
        /// </summary>
        public static string GetFilterMeta(string filterId, string languageId, bool loadDefaultSolution)
        {
            string solutionMeta = null;//方案数据
            string baseLangMeta = null;
            string devLangMeta = null;

            string baseMeta = GetBaseFilterMeta(filterId);

            string devMeta = GetDevMeta(filterId);

            // baseLangMeta receives the standard language XML and devLangMeta the custom language
            // XML.
            GetLanguageMeta(filterId, languageId, ref baseLangMeta, ref devLangMeta);

            if (loadDefaultSolution)
            {
                solutionMeta = GetDefaultSolutionMeta(filterId);
            }
            string meta = UnitXml(baseMeta, devMeta, solutionMeta, baseLangMeta, devLangMeta);
            return meta;
        }

        /// <summary>
        /// GetSolutionMeta always returns a root element string, so an unknown solutionId gives an
        /// empty root that matches no items and applies no solution overrides.
        /// </summary>
        public static string GetFilterMeta(string filterId, string languageId, string solutionId)
        {
            string solutionMeta = null;//方案数据
            string baseLangMeta = null;
            string devLangMeta = null;

            string baseMeta = GetBaseFilterMeta(filterId);

            string devMeta = GetDevMeta(filterId);

            GetLanguageMeta(filterId, languageId, ref baseLangMeta, ref devLangMeta);
            
            solutionMeta = GetSolutionMeta(solutionId);
            string meta = UnitXml(baseMeta, devMeta, solutionMeta, baseLangMeta, devLangMeta);
            return meta;
        }

        /// <summary>
        /// Doubles single quotes so the value stays inside the quoted SQL literal it is formatted
        /// into, e.g. O'Neil becomes O''Neil; null passes through, and string.Format renders it as
        /// empty text.
        /// </summary>
        private static string EscapeSql(string value)
        {
            if (value == null) return null;
            return value.Replace("'", "''");
        }

        private static void GetLanguageMeta(string filterId, string languageId, ref string baseLangMeta, ref string devLangMeta)
        {
            var voucherSrv = new VoucherSrv();
            string cmdText = string.Format("select * from flt_definemeta_lang where filterid ='{0}'and LocaleID ='{1}'", EscapeSql(filterId), EscapeSql(languageId));
            var dv = voucherSrv.ExcuteSqlInMeta(cmdText);
            if (dv.Tables[0].Rows.Count > 0)
            {
                for (int i = 0; i < dv.Tables[0].Rows.Count; i++)
                {
                    // Rows with ProjectNO U870 fill the standard language XML and rows with
                    // U8CUSTDEF fill the custom one; other project numbers are ignored. A later
                    // row for the same project replaces an earlier one, and with no rows both
                    // references keep the caller's values.
                    var locItem = dv.Tables[0].Rows[i];
                    string locNo = locItem["ProjectNO"];
                    if (locNo == "U870")
                    {
                        baseLangMeta = locItem["XMLExpression"];
                    }
                    else if (locNo == "U8CUSTDEF")
                    {
                        devLangMeta = locItem["XMLExpression"];
                    }
                }
            }
        }

        /// <summary>
        /// Returns the first column of the first row for the filter from the metadata database, or
        /// null when the filter has no custom definition.
        /// </summary>
        private static string GetDevMeta(string filterId)
        {
            var voucherSrv = new VoucherSrv();
            string cmdText = string.Format("select XMLExpression from flt_DefineMeta_Cust where filterid ='{0}'", EscapeSql(filterId));
            var dv = voucherSrv.ExcuteSqlInMeta(cmdText);
            if(dv.Tables[0].Rows.Count>0)
            {
                return dv.Tables[0].Rows[0][0];
            }
            return null;
        }

        /// <summary>
        /// Same first-row lookup as GetDevMeta, against the base definition table.
        /// </summary>
        private static string GetBaseFilterMeta(string filterId)
        {
            var voucherSrv = new VoucherSrv();
            string cmdText = string.Format("select XMLExpression from flt_definemeta_base where filterid ='{0}'", EscapeSql(filterId));
            var dv = voucherSrv.ExcuteSqlInMeta(cmdText);
            if (dv.Tables[0].Rows.Count > 0)
            {
                return dv.Tables[0].Rows[0][0];
            }
            return null;
        }

        private static string GetDefaultSolutionMeta(string filterId)
        {
            // A private default that is neither public nor advanced is preferred. Only when none
            // exists is a public default taken, and that second query does not filter on
            // isadvance. Returns null when neither exists.
            VoucherSrv voucherSrv = new VoucherSrv();
            //取出私有的默认方案
            string cmdText = string.Format("select XMLExpression from flt_Solution where filterid='{0}'and isdefault = 1 and ispublic =0 and isadvance = 0", EscapeSql(filterId));
            var dv = voucherSrv.ExcuteSqlInData(cmdText);
            if (dv.Tables[0].Rows.Count > 0)//存在私有方案
            {
                return dv.Tables[0].Rows[0][0];
            }
            //取出公共的默认方案
            string cmdText1 = string.Format("select XMLExpression from flt_Solution where filterid='{0}'and isdefault = 1 and ispublic =1", EscapeSql(filterId));
            var dv1 = voucherSrv.ExcuteSqlInData(cmdText1);
            if (dv1.Tables[0].Rows.Count > 0)//存在公共方案
            {
                return dv1.Tables[0].Rows[0][0];
            }
            return null;
        }

        public static string GetSolutionMeta(string solutionId)
        {
            string solutionMeta = null;
            string cmdText = string.Format("select XMLexpression from flt_Solution where id = '{0}'", EscapeSql(solutionId));
            var voucherSrv = new VoucherSrv();
            var dv = voucherSrv.ExcuteSqlInData(cmdText);
            if (dv.Tables[0].Rows.Count > 0)
            {
                solutionMeta = dv.Tables[0].Rows[0][0];
            }

            // A root element string is returned even when no row or XML is found, so this method
            // never returns null.
            XElement element = new XElement("root");
            if (!string.IsNullOrEmpty(solutionMeta))
            {
                var tempElement = XElement.Parse(solutionMeta);
                // Items are sorted by their position attribute. A missing attribute sorts as -1,
                // while an unparsable value sorts as 0 because int.TryParse sets its out value to
                // 0 on failure. OrderBy is stable, so positions 3, none, abc, 1 come out as none,
                // abc, 1, 3.
                var allItems = tempElement.Descendants("item").OrderBy(item => {
                    int position = -1;
                    if (item.Attribute("position")!=null)
                    {
                        int.TryParse(item.Attribute("position").Value, out position);
                    }
                    return position;
                 });
                foreach (var item in allItems)
                {
                    element.Add(item);
                }
            }
            return element.ToString();
        }


        /// <summary>
        /// A null element gives null, but a missing attribute gives an empty string; UnitXml writes
        /// that empty string into items when the solution lacks an attribute.
        /// </summary>
        public static string GetAttributeValue(XElement element, string attributeName)
        {
            if (element == null) return null;
            XAttribute attribute = element.Attribute(attributeName);
            if (attribute != null) return attribute.Value;
            return "";
        }


        /// <summary>
        /// 根据方案ID获取方案
        /// </summary>
        /// <param name="solutionId"></param>
        /// <returns></returns>
        public static FilterSolution GetSolution(string solutionId)
        {
            if (string.IsNullOrEmpty(solutionId))
            {
                return null;
            }
            string cmdText = string.Format("select * from flt_solution where id='{0}'", EscapeSql(solutionId));
            var voucherSrv = new VoucherSrv();
            var dv = voucherSrv.ExcuteSqlInData(cmdText);
            if (dv.Tables[0].Rows.Count > 0)
            {
                var row = dv.Tables[0].Rows[0];
                FilterSolution solution = new FilterSolution();
                solution.SolutionId = solutionId;
                // Flag columns are compared as lowercase text against true. IsAdvance takes
                // precedence over IsPublic, and a solution with neither flag is Customer.
                // SolutionId comes from the argument rather than the row, and both names are
                // filled from SolutionName.
                solution.IsDefault = row["IsDefault"].ToLower() == "true";
                solution.Name = row["SolutionName"];
                solution.DisplaySolutionName = row["SolutionName"];
                if (row["IsAdvance"].ToLower() == "true")
                {
                    solution.Type = SolutionType.Advance;
                }
                else if (row["IsPublic"].ToLower() == "true")
                {
                    solution.Type = SolutionType.Public;
                }
                else
                {
                    solution.Type = SolutionType.Customer;
                }
                solution.XMLExpression = row["XMLExpression"];
                return solution;
            }
            return null;
        }

    }
}
