/*
 * Holds one named group entry of a report filter: an id, a display name, CN, US and TW name
 * variants and a default flag. Setting Name or any of the three name variants raises
 * PropertyChanged, so bound views refresh for those; BDefault and Id are stored without
 * notification.
 */
using System.ComponentModel;

namespace UFIDA.U8.UAP.Runtime.Filter
{
    public class ReportGroup : INotifyPropertyChanged
    {
        private string _name;
        private string _groupNameCN;
        private string _groupNameUS;
        private string _groupNameTW;
        private bool _bDefault;
        private string _id;

        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                // Stored before notifying so handlers read the new value; assigning the same name
                // again still raises the event.
                _name = value;
                NotifyPropertyChanged("Name");
            }
        }
        public string GroupNameCN
        {
            get
            {
                return _groupNameCN;
            }
            set
            {
                _groupNameCN = value;
                NotifyPropertyChanged("GroupNameCN");
            }
        }

        public string GroupNameUS
        {
            get
            {
                return _groupNameUS;
            }
            set
            {
                _groupNameUS = value;
                NotifyPropertyChanged("GroupNameUS");
            }
        }

        public string GroupNameTW
        {
            get
            {
                return _groupNameTW;
            }
            set
            {
                _groupNameTW = value;
                NotifyPropertyChanged("GroupNameTW");
            }
        }

        /// <summary>
        /// Setting BDefault raises no event, so a view bound to it will not update when it is
        /// changed in code.
        /// </summary>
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

        #region INotifyPropertyChanged Members
        /// <summary>
        /// Invokes PropertyChanged only when a handler is attached; the name passed must match the
        /// property name for a binding to pick it up.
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
