/*
 * Event arguments for FoeDeathEvent, rented from the pool and returned after the handlers run.
 * Foe, Killer and Assistants can only be set through their properties; reading them goes through
 * IFastAccess.GetFastValue, which maps the same tokens to the same fields.
 */
using Ixtarex.Aspects;
using Ixtarex.Engine;
using System;
using System.Collections.Generic;

namespace Game
{
    class FoeDeathEventArgs : SkillEventArgs, IFastAccess
    {
        private GameObject _foe;
        private GameObject _killer;
        private List<GameObject> _assistants;
        private static Dictionary<FastTokenKey, int> __FastAccessMap;

        /// <summary>
        /// Write-only; handlers read the value back through GetFastValue.
        /// </summary>
        public GameObject Foe
        {
            set { this._foe = value; }
        }

        public GameObject Killer
        {
            set { this._killer = value; }
        }

        public List<GameObject> Assistants
        {
            set { this._assistants = value; }
        }

        /// <summary>
        /// The character whose foe died.
        /// </summary>
        public CharacterComponent Character { get; set; }

        /// <summary>
        /// Gives the args back to the pool they were rented from, for the next foe death.
        /// </summary>
        public void ReturnToPool()
        {
            // After this the instance may be rented again and refilled, so any reference kept by a
            // handler sees the next death's values.
            Ixtarex.Util.Pool.Return(this);
        }

        void IFastAccess.SetFastValue(int token, int level, object value)
        {
            if (!FoeDeathEventArgs.__FastAccessMap.TryGetValue(new FastTokenKey(token,level), out System.Int32 type))
                return;
            switch (type)
            {
                case 959:
                    this._foe = (GameObject)value;
                    break;
                case 962:
                    this._killer = (GameObject)value;
                    break;
                case 1342:
                    this._assistants = (List<GameObject>)value;
                    break;
            }
        }

        /// <summary>
        /// Returns null for a token not in the map; Character has no case here and is read through
        /// its own property.
        /// </summary>
        object IFastAccess.GetFastValue(int token, int level)
        {
            if (!FoeDeathEventArgs.__FastAccessMap.TryGetValue(new FastTokenKey(token,level), out System.Int32 type))
                return null;
            switch (type)
            {
                case 959:
                    return this._foe;
                case 962:
                    return this._killer;
                case 1342:
                    return this._assistants;
            }
            return null;
        }
    }
}
