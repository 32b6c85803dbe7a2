/*
 * Social item for a friend request, built from a SocialDataObject by the base constructor.
 */
using Game;

namespace UserInterface.Bridges.Social.VO
{
    public class FriendRequestVO:SocialItemVO
    {
        public FriendRequestVO()
        {
        }
        
        public FriendRequestVO(SocialDataObject request) : base(request)
        {
        }
    }
}
