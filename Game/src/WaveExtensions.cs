/*
 * Declares WaveExtensions, an empty static class with no members.
 */
using Ixtarex.Engine;
using Ixtarex.Sequences;
using Ixtarex.Util;

namespace Game
{
    static class WaveExtensions
    {
    }
}
