using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;

namespace Ixtarex.Engine.LocalAnubis {
    public partial class FinderHTTPMessageHandler {
        protected internal override Task HandleMessage(HttpListenerContext context, CancellationToken cancellationToken) {
            return ConsumeRequest(context, cancellationToken);
        }

        /// <summary>
        /// The users of the room, as the lobby reports them.
        /// </summary>
        static JArray RoomUsersToJSON(Room room) {
            return new JArray(room.Users.Select(u => u.ToJObject()));
        }
    }
}
