/*
 * Social item built from a SocialDataObject through the base constructor, with nothing added.
 */
using Game;

namespace UserInterface.Bridges.Social.VO
{
    public class FriendAddVO:SocialItemVO
    {
        public FriendAddVO()
        {
        }
        
        public FriendAddVO(SocialDataObject request) : base(request)
        {
        }
    }
}
