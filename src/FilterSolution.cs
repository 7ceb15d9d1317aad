/*
 * Holds saved filter solutions and groups them into named catalogs for data binding.
 * FilterSolution raises PropertyChanged so bound views refresh. DisplayName is derived from Name
 * and IsDefault, so both setters announce it.
 */
using System.ComponentModel;
using System.Collections.ObjectModel;
using UFIDA.U8.UAP.Runtime.Filter.Resource;
using System;
using UFIDA.U8.UAP.Filter;

namespace UFIDA.U8.UAP.Runtime.Filter
{
    public class FilterSolution : INotifyPropertyChanged
    {

        #region Properties
        public string SolutionId
        {
            get;
            set;
        }

        string _name;
        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                _name = value;
                NotifyPropertyChanged("Name");
                // DisplayName is computed from Name, so it is announced as well.
                NotifyPropertyChanged("DisplayName");
            }
        }

        string _displaySolutionName;
        public string DisplaySolutionName
        {
            get
            {
                return _displaySolutionName;
            }
            set { _displaySolutionName = value; NotifyPropertyChanged("DisplaySolutionName"); }
        }

        public string DisplayName
        {
            get
            {
                if (IsDefault)
                {
                    // A default solution shows the Default resource text appended to its name.
                    return Name + TextResource.Default;
                }
                return Name;
            }
        }

        public string XMLExpression
        {
            get;
            set;
        }
        bool _isDefault;
        public bool IsDefault
        {
            get
            {
                return _isDefault;
            }
            set
            {
                _isDefault = value;
                // Only DisplayName is announced here, so bindings on IsDefault itself get no
                // notification.
                NotifyPropertyChanged("DisplayName");
            }
        }

        public SolutionType Type
        {
            get;
            set;
        }

        public string Value { get; set; }
        #endregion

        public event PropertyChangedEventHandler PropertyChanged;
        protected void NotifyPropertyChanged(string propertyName)
        {
            // Nothing is raised when no handler is attached.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }

    public class FilterSolutionCatalog
    {
        public FilterSolutionCatalog()
        {
            // Solutions starts as an empty collection so callers can add to it straight away,
            // though the public setter can replace it.
            Solutions = new ObservableCollection<FilterSolution>();
        }
        public string Name
        {
            get;
            set;
        }

        public ObservableCollection<FilterSolution> Solutions
        {
            get;
            set;
        }
    }
}
