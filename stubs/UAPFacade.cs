// Stand-in for the platform's menu-parameter control (UFIDA.U8.UAP.Services.UAPFacade.UI): parses
// the menu's property XML and, for a property of type "filter", makes the filter view whose model
// is the library's UAPFilterBaseViewModel (created by name: this project cannot reference src/).
using System;
using System.Xml.Linq;
using SelsaRo.U8.Framework.Login.UI;
using UFIDA.U8.ViewModel.ComponentModel;
using UFIDA.U8.ViewModel.Controls;

namespace UFIDA.U8.UAP.Services.UAPFacade.UI
{
    public class UAPMenuParameterParser
    {
        public UAPMenuParameterParser(string menuId, string propertyXml)
        {
            this.MenuId = menuId;
            this.Property = XElement.Parse(propertyXml);
        }

        public string MenuId { get; private set; }

        /// <summary>
        /// The property element: its type, voucherid, serviceconfigpath and the solution child.
        /// </summary>
        public XElement Property { get; private set; }
    }

    public class UAPUserControl
    {
        private const string FilterViewModelType = "UFIDA.U8.UAP.Runtime.Filter.UAPFilterBaseViewModel, UFIDA.U8.UAP.Runtime.Filter";
        private readonly UAPMenuParameterParser parser;

        public UAPUserControl(UAPMenuParameterParser parser)
        {
            this.parser = parser;
        }

        /// <summary>
        /// The view for the property's type: for "filter", a view whose model holds the parser and
        /// the filter's model, handed the parser and the login. Other types give null.
        /// </summary>
        public object CreateControl(clsLogin login, object container, object parameters)
        {
            if ((string)this.parser.Property.Attribute("type") != "filter")
            {
                return null;
            }
            FoundationViewModel model = new FoundationViewModel();
            model.Models.Add(this.parser);
            model.Models.Add(Activator.CreateInstance(Type.GetType(FilterViewModelType, true), this.parser, login));
            return new View() { ViewModel = model };
        }
    }
}
