/*
 * Reaches the player guide component through the bridge's player profile, looked up anew on each
 * read.
 */
using Game;
using UserInterface.Bridges.Lore.VO;

namespace UserInterface.Bridges.Lore
{
  public class PlayerGuideBridge : Bridge
  {
    private PlayerGuideComponent PlayerGuideComponent => this.PlayerProfile.GetComponent<PlayerGuideComponent>();
  }
}
