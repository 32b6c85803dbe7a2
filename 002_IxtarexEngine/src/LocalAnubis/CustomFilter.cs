using Newtonsoft.Json.Linq;
using System.Runtime.CompilerServices;

namespace Ixtarex.Engine.LocalAnubis {
    public class CustomFilter : BaseFilter {
        public string RoomFieldName;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public CustomFilter(string roomFieldName) {
        }

        /// <summary>
        /// Only two operators: Equal and NotEqual.
        /// </summary>
        public enum OperatorEnum {
            Equal,
            NotEqual
        }
    }
}
