/*
 * A component listed under "UI/Credits" that holds a credits table id, an HTML file path and two
 * flags for reading each of them. It also has a getter-only developer website. Its three private
 * Read methods share one signature: a list of lines and a dictionary of named format parameters.
 * Fast-access writes arrive through IFastAccess and go on to the base component.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Ixtarex.Aspects;
using Ixtarex.Util;

namespace Ixtarex.Engine
{
    [Component("UI/Credits", false)]
    public class CreditsComponent : Component, IFastAccess
    {
        private string creditsTableId;
        private string creditsHtmlFile;
        private bool readCreditsHtmlFile;
        private bool readCreditsTableId;
        /// <summary>
        /// Static, so one token map serves every instance of the class rather than one per
        /// component.
        /// </summary>
        private static Dictionary<FastTokenKey, int> __FastAccessMap;

        public string CreditsTableId
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
            }
        }

        public string CreditsHtmlFile
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
            }
        }

        public bool ReadCreditsHtmlFile
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
            }
        }

        public bool ReadCreditsTableId
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
            }
        }

        public string DeveloperWebsite
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void OnStart()
        {
        }

        /// <summary>
        /// Takes the same pair of arguments as ReadLocalizationTable and ReadHtmlFile: a list of
        /// text lines and a dictionary of format parameters keyed by name.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ReadDevelopersInfo(List<string> lines, Dictionary<string, object> formatParams)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ReadLocalizationTable(List<string> lines, Dictionary<string, object> formatParams)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ReadHtmlFile(List<string> lines, Dictionary<string, object> formatParams)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public CreditsComponent()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void IFastAccess.SetFastValue(int token, int level, object value)
        {
            // The explicit interface member passes token, level and value unchanged to the base
            // component, so this class adds no handling of its own.
            base.SetFastValue(token, level, value);
        }
    }
}
