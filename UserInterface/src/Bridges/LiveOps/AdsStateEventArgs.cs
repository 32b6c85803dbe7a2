/*
 * Carries an ad pointcut name and an ad state together as one value, both given once to the
 * constructor.
 */
using Game;

namespace UserInterface.Bridges.LiveOps
{
  public class AdsStateEventArgs
  {
    private string _pointcut;
    private GameAdsComponent.AdState _state;

    public string Pointcut
    {
      set => this._pointcut = value;
    }

    public GameAdsComponent.AdState State
    {
      set => this._state = value;
    }

    /// <summary>
    /// Each argument goes through its setter, which only stores it in the backing field.
    /// </summary>
    public AdsStateEventArgs(string pointcut, GameAdsComponent.AdState state)
    {
      this.Pointcut = pointcut;
      this.State = state;
    }
  }
}
