/*
 * Holds the chat's list of users and raises PropertyChanged when the whole list is replaced.
 * Adding or removing items in the list raises nothing here.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Ixtarex.OnlinePlatform;

namespace Ixtarex.Engine
{
    public class ChatUsersManager : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        private SynchronizationFriendlyList<UpdatedUser> users;

        public SynchronizationFriendlyList<UpdatedUser> Users
        {
            get { return users; }
            set
            {
                // Assigning the same list again raises nothing. Only a different list fires the
                // notification.
                if (users != value)
                {
                    users = value;
                    OnPropertyChanged("Users");
                }
            }
        }

        protected void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        public ChatUsersManager()
        {
        }
    }
}
