/*
 * Social item for a sent friend request, built from a SocialDataObject by the base constructor.
 */
using Game;

namespace UserInterface.Bridges.Social.VO
{
    public class FriendSentRequestVO:SocialItemVO
    {
        public FriendSentRequestVO()
        {
        }
        
        public FriendSentRequestVO(SocialDataObject request) : base(request)
        {
        }
    }
}
