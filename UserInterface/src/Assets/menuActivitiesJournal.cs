/*
 * Lists the resource paths for the activities journal's text and tile frames, mask, separator and
 * news indicator, all in the menuActivitiesJournal folder.
 */
namespace UserInterface.Assets
{
    public class menuActivitiesJournal
    {
        public static string journal_frame_text = "menuActivitiesJournal/journal_frame_text";
        
        /// <summary>
        /// A second text frame path exists with a moba suffix next to the plain one.
        /// </summary>
        public static string journal_frame_text_moba = "menuActivitiesJournal/journal_frame_text_moba";
        
        public static string journal_frame_tile = "menuActivitiesJournal/journal_frame_tile";

        public static string journal_mask = "menuActivitiesJournal/journal_mask";

        /// <summary>
        /// The news indicator comes as a pair of off and on paths.
        /// </summary>
        public static string journal_newsIndicator_off = "menuActivitiesJournal/journal_newsIndicator_off";

        public static string journal_newsIndicator_on = "menuActivitiesJournal/journal_newsIndicator_on";
        
        public static string journal_separator = "menuActivitiesJournal/journal_separator";        
    }
}
