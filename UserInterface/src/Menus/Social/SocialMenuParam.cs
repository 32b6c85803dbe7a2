/*
 * Wraps one SocialCategory, stored by the constructor in the public TabIndex field, as a menu
 * parameter.
 */
using UserInterface.Bridges.Social;

namespace UserInterface.Menus.Social
{
    public class SocialMenuParam
    {
        public SocialCategory TabIndex;

        public SocialMenuParam(
            SocialCategory tabIndex)
        {
            TabIndex =
                tabIndex;
        }
    }
}
