using System.Collections.Generic;

namespace Game
{
    /// <summary>
    /// The providers that currently give an observer (a character, a drone) sight beyond its own,
    /// each with the range it grants (TemporaryVisibilityProviderComponent records its grants here).
    /// </summary>
    internal class ActiveVisibilityProviders
    {
        readonly Dictionary<object, float> ranges = new Dictionary<object, float>();

        /// <summary>
        /// The provider gives sight; a provider already listed keeps the range it grants.
        /// </summary>
        public void Add(object provider)
        {
            if (provider != null && !ranges.ContainsKey(provider))
                ranges.Add(provider, 0f);
        }

        /// <summary>
        /// The provider grants that range; 0 takes its sight away.
        /// </summary>
        public void Set(object provider, float range)
        {
            if (provider == null)
                return;
            if (range == 0f)
                ranges.Remove(provider);
            else
                ranges[provider] = range;
        }
    }
}
