using System.Linq;
using Ixtarex.OnlinePlatform;

namespace Ixtarex.Engine
{
    /// <summary>
    /// The users of a chat room as a chat component mirrors them: each sender of the room's
    /// messages, with the date of its latest message.
    /// </summary>
    public static class ChatRoomUsers
    {
        extension(ChatRoom room)
        {
            public ChatUsersManager Users
            {
                get
                {
                    var users = new SynchronizationFriendlyList<UpdatedUser>();
                    foreach (var sent in room.ChatMessages.Where(m => m.Sender != null).GroupBy(m => m.Sender.Credential))
                    {
                        var latest = sent.OrderBy(m => m.DateSent).Last();
                        users.Add(new UpdatedUser { User = latest.Sender, LastMessageDate = latest.DateSent });
                    }
                    return new ChatUsersManager { Users = users };
                }
            }
        }
    }
}
