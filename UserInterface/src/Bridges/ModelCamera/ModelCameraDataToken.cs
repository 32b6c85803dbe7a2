namespace UserInterface.Bridges.ModelCamera
{
    /// <summary>
    /// Names the screen a champion's model was shown for, so a completion heard for the model is
    /// told apart from one of another screen's.
    /// </summary>
    public class ModelCameraDataToken
    {
        /// <summary>
        /// The screens that show a champion's model.
        /// </summary>
        public enum UserType
        {
            UI_POWERUP_RESULT,
            UI_CHAMPION_DETAILS,
        }

        public UserType User { get; }

        public ModelCameraDataToken(UserType user)
        {
            User = user;
        }
    }
}
