namespace UserInterface.Menus.Setting
{
    /// <summary>
    /// The names the FastAccess filter entries of the settings controls give (token, level,
    /// reason, action).
    /// </summary>
    public static class User
    {
        public enum FILTER_TOKEN
        {
            VALID_PARAMETER,
            IS_NO_UPDATES,
            IS_NOT_A_NULL_REFERENCE,
            IS_NOT_NEGATIVE,
            IS_CALLBACK_SET,
            IS_ID_EXISTED,
        }

        public enum FILTER_LEVEL
        {
            LEVEL_ONE,
        }

        public enum FILTER_REASONS
        {
            REASON_ONE,
            REASON_TWO,
        }

        public enum FILTER_ACTIONS
        {
            BREAK,
            CONTINUE,
            CHANGE_WHEN_NULL,
            CHANGE_WHEN_NEGATIVE,
            FUNCTION_CALL_WHEN_FALSE,
            RETURN,
        }
    }
}
