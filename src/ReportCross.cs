/*
 * Holds one named cross entry of a report filter: an id, a display name, CN, US and TW name
 * variants and a default flag. Only setting Name raises PropertyChanged, through
 * NotifyPropertyChanged, so a data-bound view refreshes only for Name; the other setters just
 * store the value.
 */
using System.ComponentModel;

namespace UFIDA.U8.UAP.Runtime.Filter
{
    public class ReportCross : INotifyPropertyChanged
    {
        private string _name;
        private string _crossNameCN;
        private string _crossNameUS;
        private string _crossNameTW;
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

                // The field is written before the event is raised, so a handler reading Name sees
                // the new value; there is no equality check, so the event fires even when the
                // value is unchanged.
                _name = value;
                NotifyPropertyChanged("Name");
            }
        }
        public string CrossNameCN
        {
            get
            {
                return _crossNameCN;
            }
            set
            {
                _crossNameCN = value;
            }
        }

        public string CrossNameUS
        {
            get
            {
                return _crossNameUS;
            }
            set
            {
                _crossNameUS = value;
            }
        }

        public string CrossNameTW
        {
            get
            {
                return _crossNameTW;
            }
            set
            {
                _crossNameTW = value;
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

        #region INotifyPropertyChanged Members
        /// <summary>
        /// Raises PropertyChanged with the given property name; with no subscribers the event is
        /// null and nothing happens.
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
