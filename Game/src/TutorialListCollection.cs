using Ixtarex.Util;

namespace Game {
  /// <summary>
  ///  List collection for tutorial definition data
  /// </summary>
  public class TutorialListCollection<T> : GenericListCollection<T> where T : TutorialDefData
  {
    /// <summary>
    /// T is constrained to TutorialDefData or types derived from it.
    /// </summary>
    public TutorialListCollection()
    {
    }
  }
}
