namespace Ixtarex.OnlinePlatform
{
    /// <summary>
    /// The player a session acts for: the federation id the login gave.
    /// </summary>
    public class User
    {
        public User(Session session)
        {
            Session = session;
            FedId = session.FedId;
        }

        public Session Session { get; private set; }

        public Credential FedId { get; private set; }
    }
}
