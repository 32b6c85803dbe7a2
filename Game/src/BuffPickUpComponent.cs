using System.Collections.Generic;
using System.Linq;
using Ixtarex.Engine;
using Ixtarex.Util;

namespace Game
{
    [Component("MOBA/PickUps/Buff")]
    class BuffPickUpComponent : PickUpComponent
    {
        /// <summary>
        /// Editor choices for BuffID, each id mapped to itself. A duplicate id in the database
        /// makes Add throw.
        /// </summary>
        private Dictionary<string, string> BuffID_Values
        {
            get
            {
                var result = new Dictionary<string, string>();

                var gameDatabase = GameDatabase.Instance;

                foreach (var buff in gameDatabase.Buffs)
                    result.Add(buff.Id, buff.Id);

                return result;
            }
        }

        [Choice("BuffID_Values")]
        public string BuffID
        {
            // Resolves buffData at once through the field assigned in OnStart, so it relies on
            // OnStart having run.
            set
            {
                buffID = value;
                buffData = gameDatabase.Buffs.Find(b => b.Id == buffID);
            }
        }


        public float BuffDurationInSeconds
        {
            get;
            set;
        }

        private BuffData buffData;
        private string buffID;
        private GameDatabase gameDatabase;

        protected override void OnCreate() { }

        public override void OnStart()
        {
            gameDatabase = GameDatabase.Instance;
        }

        protected override void ActivateEffect(CharacterComponent champion)
        {
            var champBuffManager = champion.Buff;

            // Without a BuffManager no buff is applied, but the base pick-up effect still runs.
            if (champBuffManager != null)
            {
                // If champion already has a buff with the same Id. Remove it.
                var existingBuff = champBuffManager.Buffs.Keys.FirstOrDefault(b => b.Id == buffID);
                // A new pick-up replaces a buff with the same Id instead of stacking it. The new
                // buff's affecter is the champion itself.
                if (existingBuff != null)
                {
                    champBuffManager.BroadcastRemoveBuffToInstance(buffID);
                }
                // Add the new buff
                champBuffManager.BroadcastAddBuffToInstance(buffID, BuffDurationInSeconds, champion.GameObject);
            }
            base.ActivateEffect(champion);
        }
    }
}
