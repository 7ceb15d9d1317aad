/*
 * Holds one row of a combined group and cross list, with an id, a name, CN, US and TW name
 * variants, and header, group and default flags. BHeader decides how every name is read: header
 * rows return names as stored, other rows get two leading spaces, so non-header rows read
 * indented. Name setters raise PropertyChanged; the flag setters do not.
 */
using System.ComponentModel;

namespace UFIDA.U8.UAP.Runtime.Filter
{
    public class ReportGroupCross : INotifyPropertyChanged
    {
        private string _name;
        private string _nameCN;
        private string _nameUS;
        private string _nameTW;
        private bool _bDefault;
        private string _id;
        private bool _bHeader;
        public string Name
        {
            get
            {
                // Example: with _name "Total", a header row returns "Total" and any other row
                // returns "  Total"; a null _name gives "  " on a non-header row, since
                // concatenation treats null as empty.
                if (BHeader)
                    return _name;
                return "  " + _name;
            }
            set
            {
                // The raw value is stored without the indent, so reading Name from a non-header
                // row and assigning it back adds two more spaces on each round trip.
                _name = value;
                NotifyPropertyChanged("Name");
            }
        }
        public string NameCN
        {
            get
            {
                if (BHeader)
                    return _nameCN;
                return "  " + _nameCN;
            }
            set
            {
                _nameCN = value;
                NotifyPropertyChanged("NameCN");
            }
        }

        public string NameUS
        {
            get
            {
                if (BHeader)
                    return _nameUS;
                return "  " + _nameUS;
            }
            set
            {
                _nameUS = value;
                NotifyPropertyChanged("NameUS");
            }
        }

        public string NameTW
        {
            get
            {
                if (BHeader)
                    return _nameTW;
                return "  " + _nameTW;
            }
            set
            {
                _nameTW = value;
                NotifyPropertyChanged("NameTW");
            }
        }

        public bool BDefault
        {
            get
            {
                return _bDefault;
            }
            set
            {
                _bDefault = value;
            }
        }
        public string Id
        {
            get
            {
                return _id;
            }
            set
            {
                _id = value;
            }
        }

        public bool BHeader
        {
            get
            {
                return _bHeader;
            }
            set
            {
                // Changing BHeader changes what every name getter returns but raises no event, so
                // bound name text stays as it was until a name is set again.
                _bHeader = value;
            }
        }
        public bool BGroup { get; set; }

        #region INotifyPropertyChanged Members
        protected void NotifyPropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        public event PropertyChangedEventHandler PropertyChanged;

        #endregion
    }
}
