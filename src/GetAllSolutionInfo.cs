/*
 * Loads the saved filter solutions for one filter id by running a SQL query through VoucherSrv and
 * turns each row into a FilterSolution for display. The list always starts with a placeholder
 * entry of type Null labelled TextResource.SelectSolution, followed by the stored rows in the
 * order the query returns them. Each row is classed Public, Advance or Customer, and the matching
 * localized suffix is appended to its display name. The result is also stored in the static
 * Solutions property, which is replaced on every call.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using UFIDA.U8.UAP.Runtime.BusinessObject;
using System.Collections.ObjectModel;
using UFIDA.U8.Silverlight.DataSet;
using UFIDA.U8.UAP.Runtime.Filter.Resource;

namespace UFIDA.U8.UAP.Runtime.Filter
{
    public static class GetAllSolutionInfo
    {
          public static ObservableCollection<FilterSolution> Solutions { get; set; }
      
        public static ObservableCollection<FilterSolution> GetSolutions(string filterId)
        {
            // Single quotes are doubled so the id stays one SQL literal, and null becomes an empty
            // string; for example O'Neil becomes 'O''Neil'.
            string sql = string.Format("select Id,SolutionName,isdefault,XMLExpression,isPublic,isAdvance from flt_Solution where filterid='{0}'", (filterId ?? string.Empty).Replace("'", "''"));
            VoucherSrv vc = new VoucherSrv();
            DataSet ds = vc.ExcuteSqlInData(sql);
            // A fresh collection is created on each call, so a caller still holding the previous
            // list keeps the old contents.
            Solutions = new ObservableCollection<FilterSolution>();
            // This placeholder has a null SolutionId, so index 0 never refers to a stored
            // solution.
            FilterSolution s = new FilterSolution();
            s.SolutionId = null;
            s.DisplaySolutionName= TextResource.SelectSolution;
            s.Type = SolutionType.Null;
            Solutions.Add(s);
            if (ds.Tables[0].Rows.Count > 0)
            {
                FilterSolution sInfo;
                foreach (DataRow row in ds.Tables[0].Rows)
                {
                    sInfo = new FilterSolution();
                    sInfo.SolutionId = row["Id"];
                    sInfo.IsDefault = row["IsDefault"] == "true";
                    sInfo.Name = row["solutionName"];
                    sInfo.DisplaySolutionName = row["solutionName"];
                    sInfo.XMLExpression = row["XMLExpression"];
                    
                    // isPublic is checked first, so a row flagged both public and advanced becomes
                    // Public; a row with neither flag becomes Customer.
                    if (row["isPublic"] == "true")
                    {
                        sInfo.Type = SolutionType.Public;
                        sInfo.DisplaySolutionName = sInfo.DisplaySolutionName + TextResource.Public; 
                    }
                    else if (row["isAdvance"] == "true")
                    {
                        sInfo.Type = SolutionType.Advance;
                        sInfo.DisplaySolutionName = sInfo.DisplaySolutionName + TextResource.Advanced; 
                    }
                    else
                    {
                        sInfo.Type = SolutionType.Customer;
                        sInfo.DisplaySolutionName = sInfo.DisplaySolutionName + TextResource.Personal; 
                    }

                    Solutions.Add(sInfo);
                }
            }
           
            return Solutions;
        }
    }
}
