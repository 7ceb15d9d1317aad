/*
 * Shares one TextResource for binding and reads XAML text embedded in the
 * UFIDA.U8.UAP.Runtime.Filter assembly.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using UFIDA.U8.UAP.Runtime.Filter.Resource;
using System.IO;

namespace UFIDA.U8.UAP.Runtime.Filter
{
    public class ResourceBindprovider
    {
        /// <summary>
        /// The field is static, so every ResourceBindprovider instance returns the same object.
        /// </summary>
        static TextResource res = new TextResource();
        #region 子标签资源
        public TextResource TextResource
        {
            get { return res; }
        }

        #endregion
    }

    public class ResourceLoader
    {
        public static string GetViewXaml(string xamlPath)
        {
            // For example, xamlPath "Views/A.xaml" becomes
            // "UFIDA.U8.UAP.Runtime.Filter;component/Views/A.xaml".
            Uri uri = new Uri(string.Format("UFIDA.U8.UAP.Runtime.Filter;component/{0}", xamlPath), UriKind.Relative);
            System.Windows.Resources.StreamResourceInfo info = Application.GetResourceStream(uri);

            using (StreamReader sr = new StreamReader(info.Stream))
            {
                return sr.ReadToEnd();
            }
        }
    }
}
