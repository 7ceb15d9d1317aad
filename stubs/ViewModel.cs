// Stand-ins for the platform's view layer (UFIDA.U8.ViewModel and its namespaces, UFIDA.U8.UAP.UI,
// UFIDA.U8.UAP.Runtime.Refer): a view made from XAML and its model, the handle through which a
// model reaches its grid, the grid's selection, and the reference dialog's type.
using System.Collections.Generic;
using System.Xml.Linq;
using UFIDA.U8.ViewModel.Controls;

namespace UFIDA.U8.ViewModel
{
    public static class Foundation
    {
        /// <summary>
        /// Parses the view's XAML and returns the view it describes.
        /// </summary>
        public static object CreateView(string xaml)
        {
            XElement.Parse(xaml);
            return new View();
        }
    }
}

namespace UFIDA.U8.ViewModel.Controls
{
    public class View
    {
        public object ViewModel { get; set; }
    }
}

namespace UFIDA.U8.ViewModel.ComponentModel
{
    /// <summary>
    /// A view's model; Models holds the models it is made of.
    /// </summary>
    public class FoundationViewModel
    {
        public FoundationViewModel()
        {
            this.Models = new List<object>();
        }

        public List<object> Models { get; private set; }
    }
}

namespace UFIDA.U8.ViewModel.Interactivity
{
    /// <summary>
    /// The view places the element here (a grid, say) so its model can reach it.
    /// </summary>
    public class ElementHandler
    {
        public object Element { get; set; }
    }
}

namespace UFIDA.U8.UAP.UI
{
    /// <summary>
    /// The platform's edit grid; only its selected row is modelled.
    /// </summary>
    public class EditWindow
    {
        public int SelectedIndex { get; set; }
    }
}

namespace UFIDA.U8.UAP.Runtime.Refer
{
    /// <summary>
    /// The reference (lookup) dialog; the plug-in hooks only name its type.
    /// </summary>
    public class ReferClient
    {
    }
}
