using Xunit;

namespace Ixtarex.Engine.Tests
{
    public class NavigationTests
    {
        [Fact]
        public void AnAgentWalksRoundAWallToItsGoalAndDoesNotSetOffForAGoalItCannotReach()
        {
            // 10 × 10 tiles of one unit; a wall along x = 5 leaves only the top row (z 9) to pass.
            var grid = new PathfindingGrid(Vector3.Zero, new Vector3(10f, 0f, 10f), 1f);
            for (int j = 0; j < 9; j++)
                grid.SetTileZone(5, j, -1);
            var agent = new PathfindingAgent(new Pathfinding(grid), new Vector3(2.5f, 0f, 0.5f), Quaternion.Identity) { Speed = 2f };

            // Straight across is 6 units (3 s at 2 units/s); round the wall's end it is over 20.
            agent.Target = new Vector3(8.5f, 0f, 0.5f);
            int steps = 0;
            do
            {
                agent.Update(0.1f);
                steps++;
            }
            while (agent.IsMoving && steps < 1000);
            Assert.InRange(steps * 0.1f, 10f, 15f);

            // With the last gap closed, a goal on the other side is not walked to.
            grid.SetTileZone(5, 9, -1);
            agent.Target = new Vector3(2.5f, 0f, 5.5f);
            agent.Update(0.1f);
            Assert.False(agent.IsMoving);
        }
    }
}
