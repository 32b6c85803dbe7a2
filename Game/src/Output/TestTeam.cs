/*
 * Holds the members of a tested team, in the order TestResult builds them.
 */
using System.Collections.Generic;
using Game.Data;

namespace Game.Output
{
    public class TestTeam
    {
        List<TeamMember> members;

        public List<TeamMember> Members { get => members; set => members = value; }
    }
}
