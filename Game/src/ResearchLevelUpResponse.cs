using Ixtarex.Engine;
using Ixtarex.Logs;
using Ixtarex.Templates;
using Ixtarex.Util;
using Newtonsoft.Json;

namespace Game
{
    /// <summary>
    /// Adds a research-specific result on top of the base response.
    /// </summary>
    public class ResearchLevelUpResponse : UserInterfaceRequestResponse
    {
        private ResearchLevelUpResult subStatus;
        public ResearchLevelUpResult SubStatus
        {
            set { }
        }

        /// <summary>
        /// The class name of the symbol that shows the response, and the view made of it.
        /// </summary>
        public string Name { get; set; }
        public Ixtarex.Engine.UI.Flash.Display.DisplayObject View { get; set; }
    }
}
