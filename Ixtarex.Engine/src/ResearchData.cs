using System.Collections.Immutable;

namespace Ixtarex.Engine
{
    /// <summary>
    /// The data of a visibility set: the modules that contribute to it, the first being the one
    /// whose file holds it, and the data it was based on (the base file's name).
    /// </summary>
    public class ResearchData
    {
        public ResearchData(ImmutableArray<VisibleSetModule> contributingData, object baseData)
        {
            ContributingData = contributingData;
            BaseData = baseData;
        }

        public ImmutableArray<VisibleSetModule> ContributingData { get; }

        public object BaseData { get; }
    }
}
