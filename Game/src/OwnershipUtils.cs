using System.Linq;
using Ixtarex.Engine;

namespace Game
{
    /// <summary>
    /// Who a unit (a character, or an object under one: a weapon, a summon) belongs to.
    /// </summary>
    static class OwnershipUtils
    {
        /// <summary>
        /// The object of the character the unit plays for: the unit's own, else the nearest of its
        /// parents that holds one; null when none does.
        /// </summary>
        public static GameObject GetMasterSlavePlayer(GameObject unit)
        {
            return unit?.ParentsAndSelf.FirstOrDefault(o => o.GetComponent<CharacterComponent>() != null);
        }

        /// <summary>
        /// The object made from the template the object belongs to: the nearest of it and its
        /// parents holding a character, else the object itself.
        /// </summary>
        public static GameObject GetTemplateGameObject(this GameObject gameObject)
        {
            return GetMasterSlavePlayer(gameObject) ?? gameObject;
        }
    }
}
