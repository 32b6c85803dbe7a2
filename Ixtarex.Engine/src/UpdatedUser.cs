/*
 * Pairs a chat user with the time of their last message, and raises PropertyChanged whenever
 * either one is set to a new value so bound listeners can refresh.
 */
using System;
using Ixtarex.OnlinePlatform;
using System.ComponentModel;
using System.Runtime.CompilerServices;


namespace Ixtarex.Engine
{


    public class UpdatedUser : INotifyPropertyChanged
    {
        private ChatUser user;

        public ChatUser User
        {
            get { return user; }
            set
            {
                if (user != value)
                {
                    user = value;
                    OnPropertyChanged("User");
                }
            }
        }

        private DateTimeOffset lastMessageDate;

        public DateTimeOffset LastMessageDate
        {
            get { return lastMessageDate; }
            set
            {
                // DateTimeOffset equality compares the instant, so the same moment given with
                // another offset counts as unchanged and raises nothing.
                if (lastMessageDate != value)
                {
                    lastMessageDate = value;
                    OnPropertyChanged("LastMessageDate");
                }
            }
        }

        protected void OnPropertyChanged(string propertyName)
        {
            // With no subscribers the event is null, so this check avoids a
            // NullReferenceException.
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        public event PropertyChangedEventHandler PropertyChanged;

    }

}
