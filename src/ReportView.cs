/*
 * Holds one saved report view: an id, a display name, a show-detail flag, a row count and a
 * default flag. Only Name raises PropertyChanged through NotifyPropertyChanged; the other setters
 * store their value without notifying.
 */
using System.ComponentModel;

namespace UFIDA.U8.UAP.Runtime.Filter
{
    public class ReportView : INotifyPropertyChanged
    {
        private string _id;
        private string _name;
        private bool _bShowDetail;
        private int _rowsCount;
        private bool _bDefault;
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
        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                // The field is set first so handlers read the new name; the event fires even if
                // the name is unchanged.
                _name = value;
                NotifyPropertyChanged("Name");
            }
        }
        public bool BShowDetail
        {
            get
            {
                return _bShowDetail;
            }
            set
            {
                _bShowDetail = value;
            }
        }

        /// <summary>
        /// Any int is accepted here, including zero or negative values; no range check is made.
        /// </summary>
        public int RowsCount
        {
            get
            {
                return _rowsCount;
            }
            set
            {
                _rowsCount = value;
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
        #region INotifyPropertyChanged Members
        /// <summary>
        /// Raises PropertyChanged for the given name when at least one handler is attached,
        /// otherwise does nothing.
        /// </summary>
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
