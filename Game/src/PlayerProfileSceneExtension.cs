/*
 * Static extension class whose only member is the Unix epoch, stored as a DateTime of unspecified
 * kind.
 */
using System;
using Ixtarex.Engine;
using Ixtarex.OnlinePlatform;
using Ixtarex.Templates;
using Ixtarex.Util;
using Newtonsoft.Json;

namespace Game
{
    public static class PlayerProfileSceneExtension
    {
        static readonly DateTime epoch = new DateTime(1970, 1, 1);
    }
}
