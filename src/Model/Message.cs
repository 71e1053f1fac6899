/*
 * Message record stored through SQLite, whose setters raise change notifications on the main
 * thread and whose timestamps are set at construction.
 */
#region

using System;
using SQLite;

#endregion

namespace Mobile.Model
{
    public class Message : BaseModel
    {
        private int _id;
        private string _body;
        private string _numbers;
        private DateTime _createdOn;
        private DateTime _updatedOn;
        private string _contacts;
        private bool _isIncoming;

        #region Properties

        /// <summary>
        /// SQLite treats ID as the table key and assigns it on insert, so a new Message keeps 0
        /// until it is saved.
        /// </summary>
        [PrimaryKey, AutoIncrement]
        public int ID
        {
            get { return _id; }
            set
            {
                if (object.Equals(_id, value)) return;
                _id = value;
                RaisePropertyChanged();
            }
        }

        public string Body
        {
            get { return _body; }
            set
            {
                // Ordinal comparison is case-sensitive, unlike Contact's name and number setters,
                // so a change of letter case alone is stored and notified.
                if (string.Equals(_body, value, StringComparison.Ordinal)) return;
                _body = value;
                RaisePropertyChanged();
            }
        }

        public string Numbers
        {
            get { return _numbers; }
            set
            {
                if (string.Equals(_numbers, value, StringComparison.Ordinal)) return;
                _numbers = value;
                RaisePropertyChanged();
            }
        }

        public DateTime CreatedOn
        {
            get { return _createdOn; }
            set
            {
                // DateTime equality compares ticks only, so a value differing only in Kind is
                // treated as unchanged.
                if (object.Equals(_createdOn, value)) return;
                _createdOn = value;
                RaisePropertyChanged();
            }
        }

        public DateTime UpdatedOn
        {
            get { return _updatedOn; }
            set
            {
                if (object.Equals(_updatedOn, value)) return;
                _updatedOn = value;
                RaisePropertyChanged();
            }
        }

        public string Contacts
        {
            get { return _contacts; }
            set
            {
                if (string.Equals(_contacts, value, StringComparison.Ordinal)) return;
                _contacts = value;
                RaisePropertyChanged();
            }
        }

        public bool IsIncoming
        {
            get { return _isIncoming; }
            set
            {
                if (object.Equals(_isIncoming, value)) return;
                _isIncoming = value;
                RaisePropertyChanged();
            }
        }

        #endregion

        public Message()
        {
            // DateTime.Now gives local time; UpdatedOn copies the same instant so a new message
            // starts with both equal, and each assignment queues a notification.
            CreatedOn = DateTime.Now;
            UpdatedOn = CreatedOn;
        }
    }
}
