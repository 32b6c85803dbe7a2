/*
 * Response wrapper holding one matcher player profile, which callers can set but the class never
 * exposes for reading.
 */
namespace Game
{
  public class GetPlayerProfileResponse : UserInterfaceRequestResponse
  {
    public MatcherComponent.MatcherPlayerProfileItem PlayerProfile
    {
      set { result = value; }
    }

    private MatcherComponent.MatcherPlayerProfileItem result;
  }
}
