/*
 * Stores a last vote date through a set-only property that carries the SyncReliable and
 * TemplateIgnore attributes.
 */
using System;
using Ixtarex.Collections;
using Ixtarex.Engine;
using Ixtarex.Logs;
using Ixtarex.Templates;
using Newtonsoft.Json;
using Game.Tracking;

namespace Game
{
    public class HeroVoteCollectionInfo
    {
        DateTime lastVoteDate;

        [SyncReliable]
        [TemplateIgnore]
        public DateTime LastVoteDate { set { lastVoteDate = value; } }
    }
}
