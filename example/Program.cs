/*
 * Seeds one filter's base metadata, its captions for one locale and one saved solution into two
 * MySQL databases, then drives the filter services against that data. The connection strings come
 * from environment variables. The signed-in user's context is filled before the filter window is
 * shown, because the view model reads the user, account and server when it restores and saves
 * cached values. The filter model is taken from the most recently opened form right after
 * ShowFilter returns, so the dialog must already be open by then.
 */
using System;
using System.Linq;
using MySqlConnector;
using SelsaRo.U8.Framework.Login.UI;
using UFIDA.U8.Controls;
using UFIDA.U8.Edit.Data;
using UFIDA.U8.Framework.Lib.Context;
using UFIDA.U8.UAP.Runtime.Filter;
using UFIDA.U8.ViewModel.ComponentModel;
using UFIDA.U8.ViewModel.Controls;

// A business module's part: it signs in, defines a sample filter, reads its condition through
// FltSrv, then opens the filter dialog, enters a department as the grid would and filters.
class Program
{
    const string FilterId = "SA_Orders";

    static void Execute(string database, string sql, params object[] values)
    {
        using (MySqlConnection connection = new MySqlConnection(Environment.GetEnvironmentVariable(database)))
        using (MySqlCommand command = new MySqlCommand(sql, connection))
        {
            for (int i = 0; i < values.Length; i++)
            {
                command.Parameters.AddWithValue("@p" + i, values[i]);
            }
            connection.Open();
            command.ExecuteNonQuery();
        }
    }

    static void Main()
    {
        UFPlatformContext.CurrentUserData.UserId = "demo";
        UFPlatformContext.CurrentUserData.AccID = "001";
        UFPlatformContext.CurrentUserData.AppServer = "localhost";
        clsLogin login = new clsLogin() { LanguageID = "zh-CN", PeriodInfo = new string[] { "", "", "2026-12-01", "2026-12-31", "2026-12-13" } };

        Execute("FILTER_META_DB", "insert into flt_definemeta_base (filterid, XMLExpression) values (@p0, @p1)", FilterId,
            @"<root>
  <item name=""cCode"" fieldname=""cSOCode"" caption=""@订单号"" commonlogic=""like"" iscommon=""1"" position=""1"" reftype=""0"" />
  <item name=""iSum"" fieldname=""iSum"" caption=""金额"" descvalue=""100[####]5000"" rangeinput=""1"" iscommon=""1"" position=""2"" reftype=""3"" />
  <item name=""cDep"" fieldname=""cDepCode"" caption=""部门"" commonlogic=""="" mustinput=""1"" iscommon=""1"" position=""3"" reftype=""1"" />
</root>");
        Execute("FILTER_META_DB", "insert into flt_definemeta_lang (filterid, LocaleID, ProjectNO, XMLExpression) values (@p0, @p1, @p2, @p3)", FilterId, "zh-CN", "U870",
            @"<root><item name=""cDep"" caption=""销售部门"" /></root>");
        Execute("FILTER_DATA_DB", "insert into flt_Solution (Id, filterid, SolutionName, isdefault, ispublic, isadvance, XMLExpression) values (@p0, @p1, @p2, @p3, @p4, @p5, @p6)",
            "S1", FilterId, "本月订单", true, true, false,
            @"<root><item name=""cCode"" caption=""订单号"" position=""1"" iscommon=""1"" descvalue=""SO"" commonlogic=""like"" multselect=""0"" /></root>");

        FltSrv srv = new FltSrv();
        // Loads solution S1, so the three inserts above must have run first.
        srv.FltSqlInit(FilterId, login.LanguageID, "S1", login.PeriodInfo);
        Console.WriteLine("ResultFilterStr: " + srv.ResultFilterStr);
        Console.WriteLine("FilterListStr: " + srv.FilterListStr);

        FilterWindow window = new FilterWindow();
        // The handler is attached before ShowFilter, so it is already in place when the dialog is
        // closed.
        window.Closed += (sender, e) => Console.WriteLine("FilterString: " + window.FilterString + Environment.NewLine + "ForSum: " + window.ForSum);
        window.ShowFilter(FilterId, login);

        // The dialog's model, as the platform's view holds it.
        View view = (View)Form.OpenForms.Last().Content;
        // Index 1 is taken to be the filter model; the cast throws if another model sits there.
        UAPFilterBaseViewModel model = (UAPFilterBaseViewModel)((FoundationViewModel)view.ViewModel).Models[1];
        // The key of row 0 in band 0 addresses the condition row. NewValue is the department name
        // shown in the cell and NewHiddenValue its code, as a reference cell hands them over.
        model.DataSource.SetData(model.DataSource.GetData(0, model.DataSource.RowKeyField, 0), "cDep", new EditDataItem() { NewValue = "华东销售部", NewHiddenValue = "0102" });
        model.ForSum = true;
        // Runs validation, caches the entered values and raises FilterComplete with ForSum set to
        // true.
        model.FilterButton();
    }
}
