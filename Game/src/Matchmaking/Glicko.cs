using System;
using System.Collections.Generic;
using Ixtarex.Engine;
using Ixtarex.Util;
using Math = System.Math;


namespace Matchmaking
{
    /// <summary>
    /// This class implements the Glicko rating/RD update algorithm.
    /// </summary>
    public class Glicko
    {
        /// <summary>
        /// Set only by the two-argument constructor; after the parameterless one it stays 0.
        /// </summary>
        private float c;
        private float q;
        private float q2;
        private float shouldBe400;
        private float pi2;

        /// <summary>
        /// The minimum deviation to use in glicko calculations (limits the 'faith in the Rating' of the player).
        /// </summary>
        public static float MinDeviation = 30;

        /// <summary>
        /// The maximum deviation to use in the Glicko calculations.
        /// </summary>
        public static float MaxDeviation = 350;
        
        /// <summary>
        /// The maximum rating difference to take into account in the Glicko calculations.
        /// </summary>
        public static float MaxDiffRating= 2000;


        /// <summary>
        /// The default deviation of a player with no play history.
        /// </summary>
        public static float DefaultDeviation = MaxDeviation;

        /// <summary>
        /// Initializes a new instance of the <see cref="Glicko"/> class.
        /// </summary>
        public Glicko()
        {
            // Fixed q for the parameterless constructor. The static overload receives this value
            // through the list overload of UpdateStats.
            q = 0.0006326828f;
            q2 = q * q;
            pi2 = (float)(Math.PI * Math.PI);
            shouldBe400 = 400;
        }
        /// <summary>
        /// Initializes a new instance of the <see cref="Glicko"/> class.
        /// </summary>
        /// <param name="RD_forTypicalPlayer">The RD (rating deviation) a typical player has.</param>
        /// <param name="deltaTimeToReachDefaultDeviation">The time a typical player takes to reach more or less the <see cref="DefaultDeviation"/>.</param>
        public Glicko(float RD_forTypicalPlayer, float deltaTimeToReachDefaultDeviation)
        {
            // With the default limits and a typical RD of 80, c = (350 - 30) / 80 = 4. A float
            // divisor of 0 gives infinity rather than an exception.
            c = (DefaultDeviation - MinDeviation) / RD_forTypicalPlayer;
            // A larger time span gives a smaller q, for example 100 gives 0.5. Every later update
            // scales with q or q², so q sets how strongly ratings and RD respond.
            q = 50f / deltaTimeToReachDefaultDeviation;
            q2 = q * q;
            pi2 = (float)(Math.PI * Math.PI);
            shouldBe400 = 400;
        }

        /// <summary>
        /// This function allows updating the player rating/RD for one match.
        /// </summary>
        /// <param name="myR">The <see href="https://en.wikipedia.org/wiki/Glicko_rating_system#Advantages">Rating</see> of the client.</param>
        /// <param name="myRD">The <see href="https://en.wikipedia.org/wiki/Glicko_rating_system#Advantages">RD</see> of the client.</param>
        /// <param name="enemyRating">The enemy player <see href="https://en.wikipedia.org/wiki/Glicko_rating_system#Advantages">Rating</see>.</param>
        /// <param name="enemyDeviation">The enemy player <see href="https://en.wikipedia.org/wiki/Glicko_rating_system#Advantages">Rd</see>.</param>
        /// <param name="matchResults">The <see href="https://en.wikipedia.org/wiki/Glicko_rating_system#Advantages">MatchResult</see>.</param>
        /// <param name="minDeviation">The minimum deviation the player rating can have (a factor of the trust in rating).</param>
        /// <param name="myR_new">The updated player rating (output value).</param>
        /// <param name="myRD_new">The updated player RD (output value).</param>
        public void UpdateStats(float myR, float myRD, float enemyRating, float enemyDeviation, MatchResult matchResults, float minDeviation, out float myR_new, out float myRD_new)
        {
            // The enemy rating is clamped before any use. For example, with myR 1500 and an enemy
            // at 4000, the enemy counts as 3500.
            setEnemyRatingInInterval(myR, ref enemyRating);

            // via https://en.wikipedia.org/wiki/Glicko_rating_system
            var outcome = (matchResults == MatchResult.Win) ? 1 : (matchResults == MatchResult.Draw) ? 0.5f : 0;
            // This is the g(RD) weight and lies in (0, 1]; an uncertain enemy lowers it. With the
            // default q and an enemy RD of 350: 3·q²·350²/π² ≈ 0.0149, so g = 1/√1.0149 ≈ 0.993.
            var dGlicko = 1 / (float)Math.Sqrt(1 + 3 * q2 * enemyDeviation * enemyDeviation / (pi2));
            // A win scores 1, a draw 0.5 and a loss 0 (Glicko's s), so a draw leaves the rating
            // where it was. This term uses myRD as given; only the variance below clamps it. For
            // example, with both RDs at 350 a win adds q·0.5·0.993·61250 ≈ 19.2, so 1500 becomes
            // ≈ 1519.2. An RD of 0 makes the harmonic term 0 and leaves the rating unchanged.
            var level = myR + q * (outcome - 0.5f) * dGlicko * (1/( (1.0f/(myRD*myRD)) +(1.0f/(enemyDeviation*enemyDeviation)) ) );
            // Here myRD is clamped to [minDeviation, MaxDeviation], but the enemy RD is used as
            // passed. With 350 and 350 the variance is 61250.
            var variance = 1 / (1f/(Math.Min(Math.Max(myRD, minDeviation),MaxDeviation)*Math.Min(Math.Max(myRD,minDeviation),MaxDeviation))
                        + 1 / (enemyDeviation*enemyDeviation));
            
            myR_new = level;
            // The result is clamped to [minDeviation, MaxDeviation]; √61250 ≈ 247.5 is kept. If
            // minDeviation exceeds MaxDeviation, the result is MaxDeviation.
            myRD_new = Math.Min(Math.Max(Math.Min(Math.Max((float)Math.Sqrt(variance), minDeviation),MaxDeviation), minDeviation),MaxDeviation);
        }

        /// <summary>
        /// This function allows updating the player rating/rd for one or more matches.
        /// </summary>
        /// <param name="myR">The rating.</param>
        /// <param name="myRD">The rd.</param>
        /// <param name="enemyRating">The enemy rating.</param>
        /// <param name="enemyDeviation">The enemy rd.</param>
        /// <param name="matchResults">The match results.</param>
        /// <param name="minDeviation">The minimum deviation to consider for the rating.</param>
        /// <param name="myR_new">The updated rating of the player (output value).</param>
        /// <param name="myRD_new">The updated rd of the player (output value).</param>
        public void UpdateStats(float myR, float myRD,
                                      List<float> enemyRating, List<float> enemyDeviation, List<MatchResult> matchResults, float minDeviation, out float myR_new, out float myRD_new)
        {
            // Passes this instance's q and the 400 scale to the static overload.
            UpdateStats(myR, myRD, q, enemyRating, enemyDeviation, matchResults, minDeviation, out myR_new, out myRD_new, shouldBe400);
        }

        /// <summary>
        /// This function allows updating the player rd/rating for 1 or more matches.
        /// </summary>
        /// <param name="myR">The rating.</param>
        /// <param name="myRD">The rd.</param>
        /// <param name="q">The q (constant, generated internally at <see cref="Glicko(float, float)"/>).</param>
        /// <param name="enemyRating">The enemy rating.</param>
        /// <param name="enemyDeviation">The enemy rd.</param>
        /// <param name="matchResults">The match results.</param>
        /// <param name="minDeviation">The minimum deviation to use.</param>
        /// <param name="myR_new">The updated player rating (output value).</param>
        /// <param name="myRD_new">The updated player RD (output value).</param>
        /// <param name="shouldBe400">The rating scale used for the expected outcome; 400 is expected.</param>
        public static void UpdateStats(float myR, float myRD, float q,
                                      List<float> enemyRating, List<float> enemyDeviation, List<MatchResult> matchResults, float minDeviation, out float myR_new, out float myRD_new, float shouldBe400 = 400)
        {
            // Only logs; the calculation goes on. The body uses a hard-coded 400 and never reads
            // shouldBe400 otherwise.
            if(shouldBe400!=400)
                Ixtarex.Log.Error("400 expected now, I know aren't this perfect but this shouldn't be so constant now.");
            float pi2 = (float)(Math.PI * Math.PI);
            float dGlicko = 0;
            // Both enemy lists must have at least matchResults.Count entries, or indexing throws.
            // With no results dGlicko stays 0, 1/0 becomes infinity, and RD ends up at
            // MaxDeviation.
            for (int i = 0; i < matchResults.Count; ++i)
            {
                // Writes the clamped value back into the caller's list, so callers see their lists
                // changed. This clamp uses the static MinDeviation; the minDeviation parameter is
                // applied again below.
                enemyDeviation[i] = Math.Min(Math.Max(enemyDeviation[i], MinDeviation), MaxDeviation);
                // Also written back: each enemy rating is kept within MaxDiffRating of myR.
                enemyRating[i] = Math.Min(Math.Max(enemyRating[i], myR - MaxDiffRating), myR + MaxDiffRating);
                // Here a loss maps to -1 and a draw to 0, unlike the single-match overload. The
                // value is only logged.
                int outcome = (matchResults[i] == MatchResult.Win) ? 1 : ((matchResults[i] == MatchResult.Lose) ? -1 : 0);// outcome == win/lost/draw
                float diffMyGoalAndEnemy = myR - enemyRating[i];
                var enR = enemyRating[i];
                var enD = Math.Min(Math.Max(enemyDeviation[i], minDeviation), MaxDeviation);
                
                // The value scales with 1/(enR²·enD²). An enemy rating of 0 makes it infinite, so
                // that match adds 0 to dGlicko.
                var enDSquared = ((float)Math.Sqrt(-Math.Log(1-.66f))*400.0f/enR)*((float)Math.Sqrt(-Math.Log(1-.66f))*400.0f/enR)*(1f/(enD*enD));
                // Used only in the log below. A difference of 0 gives 0.5; a difference of 400
                // gives 1/11 ≈ 0.09.
                var Expected_outcome = 1 / (1 +((float)Math.Pow( 10, diffMyGoalAndEnemy/ 400 )));
                // Each match adds a term in (0, 1], so more matches give a larger sum and a
                // smaller RD.
                dGlicko += 1 / (1 + (3 * q * q * enDSquared) / (pi2));
                Ixtarex.Log.Debug("Expected Outcome" + Expected_outcome + " diffMyGoalAndEnemy " + diffMyGoalAndEnemy +" outcome is :"+outcome+" - ");
            }

            // This overload returns the rating unchanged; only RD is recomputed.
            myR_new = myR;
            var ddwwdd = dGlicko * q * q;
            // RD = √(1/(dGlicko·q²)), then clamped. With the default q and a sum of 1 this gives ≈
            // 1581, clamped to 350. With q = 0.5 and a sum of 1 it gives 2, raised to
            // minDeviation.
            myRD_new = Math.Min(Math.Max(Math.Min(Math.Max((float)Math.Sqrt(1f / ddwwdd), minDeviation), MaxDeviation), minDeviation), MaxDeviation);
            Ixtarex.Log.Debug(string.Format("Playeri me, rd rv {0}{1}{2}{3}", myR_new, ", ", (Math.Sqrt(1f / dGlicko)), "_" + ddwwdd + ", reg: " + pi2));
        }

        /// <summary>
        /// This function updates a player rating based on player history.
        /// </summary>
        /// <param name="player">The player to update.</param>
        /// <param name="updateMethod">The method to use.</param>
        /// <param name="minDeviation">The minimum rating deviation to use.</param>
        public void updatePlayerFromHistory(Player player, UpdateMethod updateMethod, float minDeviation)
        {
            // An UpdateMethod value not listed here leaves the player untouched.
            switch (updateMethod)
            {
                case UpdateMethod.SameDeltaForEveryTeammate:
                    UpdatePlayerSameDeltaForEveryTeammate(player, minDeviation);
                    break;
                case UpdateMethod.PlayerVsAverageTeam:
                    UpdatePlayerVsAverageOpposingTeam(player, minDeviation);
                    break;
                case UpdateMethod.PlayerVsAllIndividuals:
                    UpdatePlayerVsAllIndividualOpponent(player, minDeviation);
                    break;
            }
        }


        /// <summary>
        /// This function updates a player rating based on player history.
        /// </summary>
        /// <param name="player">The player to update.</param>
        /// <param name="minDeviation">The minimum RD to use during the calculations.</param>
        void UpdatePlayerSameDeltaForEveryTeammate(Player player, float minDeviation)
        {
            // build the opponents array, in the same order as the matchResult array
            List<float> enemyRatings = new List<float>();
            List<float> enemyDeviations = new List<float>();
            // Builds one averaged opponent entry per history match, at the same index as its
            // result.
            for (int i = 0; i < player.matchHistory.Count; ++i)
            {
                MatchSummary matchSummary = player.matchHistory[i];
                List<PlayerInstantSummary> enemyTeam = (matchSummary.myTeam.Count == 1) ? matchSummary.enemyTeam : matchSummary.myTeam; //enemy is the player for 1v1
                float averageR = 0;
                foreach (PlayerInstantSummary opponent in enemyTeam) averageR += opponent.R;
                // Mean rating: [1400, 1600] gives 1500. An empty team gives 0/0 = NaN, which then
                // reaches UpdateStats.
                enemyRatings.Add(averageR / enemyTeam.Count);

                float averageRD = 0;
                foreach (PlayerInstantSummary opponent in enemyTeam) averageRD += opponent.RD;
                enemyDeviations.Add(averageRD / enemyTeam.Count);
            }

            // extract the matchResults
            List<MatchResult> matchResults = new List<MatchResult>();
            // Same order as enemyRatings, so index i refers to the same match in all three lists.
            foreach (MatchSummary ms in player.matchHistory) matchResults.Add(ms.result);

            // udpate our player's rating/deviation. We know this player belongs to the first team.
            UpdateStats(player.rating_estimated, player.deviation_estimated,
                           enemyRatings, enemyDeviations, matchResults, minDeviation,
                           out player.rating_estimated, out player.deviation_estimated);
        }

        /// <summary>
        /// This function allows setting the given deviation in its interval <see cref="MinDeviation"/> - <see cref="MaxDeviation"/>.
        /// </summary>
        /// <param name="v">The given deviation.</param>
        void setDeviationInInterval(ref float v)
        {
            // The upper bound is checked first, so if MinDeviation exceeds MaxDeviation the value
            // ends at MinDeviation.
            if (v > MaxDeviation) v = MaxDeviation;
            if (v < MinDeviation) v = MinDeviation;
        }

        /// <summary>
        /// This function keeps the enemy rating within <see cref="MaxDiffRating"/> of the player rating.
        /// </summary>
        /// <param name="myRating">The player rating.</param>
        /// <param name="enemyRating">The enemy rating.</param>
        void setEnemyRatingInInterval(float myRating, ref float enemyRating)
        {
            // For example, with myRating 1500 and MaxDiffRating 2000, an enemy at 4000 becomes
            // 3500 and one at -1000 becomes -500.
            if (enemyRating - myRating > MaxDiffRating) enemyRating = myRating + MaxDiffRating;
            if (enemyRating - myRating < -MaxDiffRating) enemyRating = myRating - MaxDiffRating;
        }

        /// <summary>
        /// This function updates a player rating / RD using the user history.
        /// </summary>
        /// <param name="player">The player to update (<see cref="Player"/>).</param>
        /// <param name="minDeviation">The minimum RD.</param>
        void UpdatePlayerVsAverageOpposingTeam(Player player, float minDeviation)
        {
            // build the opponents array, in the same order as the matchResult array
            List<float> enemyRatings = new List<float>();
            List<float> enemyDeviations = new List<float>();
            // One averaged rating and RD per history match, kept in history order.
            for (int i = 0; i < player.matchHistory.Count; ++i)
            {
                MatchSummary matchSummary = player.matchHistory[i];
                // take the average enemy rating
                float averageR = 0;
                {
                    List<PlayerInstantSummary> enemyTeam = (matchSummary.myTeam.Count == 1) ? matchSummary.enemyTeam : matchSummary.myTeam;
                    foreach (PlayerInstantSummary opponent in enemyTeam) averageR += opponent.R;
                    // An empty team divides 0 by 0 and yields NaN.
                    averageR /= enemyTeam.Count;
                }
                // same for deviation
                float averageRD = 0;
                {
                    List<PlayerInstantSummary> enemyTeam = (matchSummary.myTeam.Count == 1) ? matchSummary.enemyTeam : matchSummary.myTeam;
                    foreach (PlayerInstantSummary opponent in enemyTeam) averageRD += opponent.RD;
                    averageRD /= enemyTeam.Count;
                }

                enemyRatings.Add(averageR);
                enemyDeviations.Add(averageRD);
            }

            // extract the matchResults
            List<MatchResult> matchResults = new List<MatchResult>();
            // Built in history order to line up with enemyRatings and enemyDeviations.
            foreach (MatchSummary ms in player.matchHistory) matchResults.Add(ms.result);

            // udpate this player's rating / deviation. We know this player belongs to the first team.
            UpdateStats(player.rating_estimated, player.deviation_estimated,
                           enemyRatings, enemyDeviations, matchResults, minDeviation,
                           out player.rating_estimated, out player.deviation_estimated);
        }

        /// <summary>
        /// Allows updating a player rating/Rd vs all the player team as individual player.
        /// </summary>
        /// <param name="player">The player to update.</param>
        /// <param name="minDeviation">The min deviation to use for it's rating.</param>
        void UpdatePlayerVsAllIndividualOpponent(Player player, float minDeviation)
        {
            // build the opponents array, in the same order as the matchResult array
            if (player.matchHistory.Count == 0)
                return;

            // don't support more than 1v1 for now
            if (player.matchHistory[0].myTeam.Count != 1 || player.matchHistory[0].enemyTeam.Count != 1)
            {
                // Only the first history entry is checked for team sizes; later entries use index
                // 0 of each team. On this return the rating and RD stay as they were, but
                // UpdateFromHistoryAndClearHistory still clears the history.
                Ixtarex.Log.Error("Not supporting more that 1v1 for UpdatePlayerVsAllIndividualOpponent.");
                return;
            }

            List<float> enemyRatings = new List<float>();
            List<float> enemyDeviations = new List<float>();
            // One entry per match, taken from the single enemy of that match.
            for (int i = 0; i < player.matchHistory.Count; ++i)
            {
                MatchSummary matchSummary = player.matchHistory[i];
                Ixtarex.Log.Assert(matchSummary.myTeam[0].ID == matchSummary.enemyTeam[0].ID);
                enemyRatings.Add(matchSummary.enemyTeam[0].R);
                enemyDeviations.Add(matchSummary.enemyTeam[0].RD);
            }

            // extract the matchResults
            List<MatchResult> matchResults = new List<MatchResult>();
            foreach (MatchSummary ms in player.matchHistory) matchResults.Add(ms.result);

            // udpate this player's rating / deviation. We know this player belongs to the first team.
            UpdateStats(player.rating_estimated, player.deviation_estimated,
                           enemyRatings, enemyDeviations, matchResults, minDeviation,
                           out player.rating_estimated, out player.deviation_estimated);
        }

        /// <summary>
        /// This function allows updating players from player pair estimations.
        /// </summary>
        /// <param name="teamPair">The pair of teams.</param>
        /// <param name="matchResult">The result of the match.</param>
        /// <param name="minDeviation">The min deviation to found for the player rd.</param>
        public void updatePlayersFromEstimations(TeamPair teamPair, MatchResult matchResult, float minDeviation)
        {
            // update team 1
            {
                // Players are rated against the other team's stored averages, which are only as
                // current as the last PrepareTeamStats. Those averages are fields, so updating
                // team 1 first does not change what team 2 is rated against.
                Team myTeam = teamPair.teams[0];
                List<float> enemyRating = new List<float> { teamPair.teams[1].R_average_estimated };
                List<float> enemyDeviation = new List<float> { teamPair.teams[1].D_average_estimated };

                for (int i = 0; i < myTeam.players.Count; ++i)
                {
                    Player player = myTeam.players[i];
                    // A one-entry list to pair with the one-entry enemy lists.
                    List<MatchResult> matchResults = new List<MatchResult> { matchResult };

                    UpdateStats(player.rating_estimated, player.deviation_estimated,
                                   enemyRating, enemyDeviation, matchResults, minDeviation,
                                   out player.rating_estimated, out player.deviation_estimated);
                }
            }
            // update team 2
            {
                // Mirrors the team 1 block with the indexes swapped.
                Team myTeam = teamPair.teams[1];
                List<float> enemyRating = new List<float> { teamPair.teams[0].R_average_estimated };
                List<float> enemyDeviation = new List<float> { teamPair.teams[0].D_average_estimated };

                for (int i = 0; i < myTeam.players.Count; ++i)
                {
                    Player player = myTeam.players[i];
                    List<MatchResult> matchResults = new List<MatchResult> { matchResult };

                    UpdateStats(player.rating_estimated, player.deviation_estimated,
                                   enemyRating, enemyDeviation, matchResults, minDeviation,
                                   out player.rating_estimated, out player.deviation_estimated);
                }
            }
        }
    }

    /// <summary>
    /// This class represents a player instant summary: the player's id, rating and rating deviation.
    /// </summary>
    public class PlayerInstantSummary
    {
        private float R_p1;
        private float RD_p1;
        private int p1_ID;

        /// <summary>
        /// Allows setting the player rating.
        /// </summary>
        public float R { get { return R_p1; } set { R_p1 = value; } }

        /// <summary>
        /// Allows setting the player rating deviation.
        /// </summary>
        public float RD { get { return RD_p1; } set { RD_p1 = value; } }

        /// <summary>
        /// Allows setting the player Id.
        /// </summary>
        public int ID { get { return p1_ID; } set { p1_ID = value; } }

        /// <summary>
        /// Initializes a new instance of the <see cref="PlayerInstantSummary"/> class.
        /// </summary>
        public PlayerInstantSummary()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PlayerInstantSummary"/> class.
        /// </summary>
        /// <param name="ID">The player's Id.</param>
        /// <param name="R">The rating value.</param>
        /// <param name="RD">The rating deviation.</param>
        public PlayerInstantSummary(int ID, float R, float RD)
        {
            // Holds copies of the float values, so later changes to the player do not change this
            // snapshot.
            p1_ID = ID;
            R_p1 = R;
            RD_p1 = RD;
        }
    }

    /// <summary>
    /// This class represents a match summary.
    /// </summary>
    public class MatchSummary
    {
        public List<PlayerInstantSummary> myTeam;
        public List<PlayerInstantSummary> enemyTeam;
        public MatchResult result;

        /// <summary>
        /// Initializes a new instance of the <see cref="MatchSummary"/> class.
        /// </summary>
        public MatchSummary(List<PlayerInstantSummary> myTeam, List<PlayerInstantSummary> enemyTeam, MatchResult result)
        {
            // The lists are stored by reference. Summaries built in one addHistoryToPlayers call
            // share the same team lists.
            this.myTeam = myTeam;
            this.enemyTeam = enemyTeam;
            this.result = result;
        }
    }

#pragma warning disable 0618
    /// <summary>
    /// This class represents a pair of team.
    /// </summary>
    public class TeamPair
    {
        /// <summary>
        /// Index 0 and index 1 are the two sides; the Glicko updates read both.
        /// </summary>
        public Team[] teams;

        /// <summary>
        /// Leaves teams null, so SetTeam would throw until teams is assigned.
        /// </summary>
        public TeamPair()
        {

        }
        public void Write(MyStreamWriter writer)
        {

        }

        public TeamPair(Team team1, Team team2)
        {
            // Only positions 0 and 1 are valid for SetTeam.
            teams = new Team[2];
            SetTeam(team1, 0);
            SetTeam(team2, 1);
        }

        /// <summary>
        /// This function allows setting a given team in the team array at the given  position.
        /// </summary>
        /// <param name="t">The team to set.</param>
        /// <param name="pos">The position to set.</param>
        public void SetTeam(Team t, int pos)
        {
            teams[pos] = t;
        }

        /// <summary>
        /// This function allows add an estimated values to player history.
        /// </summary>
        /// <param name="matchResult">The match result.</param>
        public void AddEstimatedValuesToPlayerHistory(MatchResult matchResult)
        {
            // checks / sets values etc
            foreach (Team team in teams) team.PrepareTeamStats();

            {
                List<List<PlayerInstantSummary>> teamSummary = new List<List<PlayerInstantSummary>>();
                // Team averages are prepared first and every snapshot is taken before any history
                // is added. This way all players record the same values for this match.
                foreach (Team team in teams)
                {
                    List<PlayerInstantSummary> newTeam = new List<PlayerInstantSummary>();
                    foreach (Player player in team.players)
                    {
                        newTeam.Add(new PlayerInstantSummary(player.ID, player.rating_estimated, player.deviation_estimated));
                    }

                    teamSummary.Add(newTeam);
                }
                addHistoryToPlayers(teamSummary, matchResult);
            }
        }

        /// <summary>
        /// This function allows adding player history to the players of the given list.
        /// </summary>
        /// <param name="teamSummary">The list in which to put the match history.</param>
        /// <param name="matchResult">The match result.</param>
        private void addHistoryToPlayers(List<List<PlayerInstantSummary>> teamSummary, MatchResult matchResult)
        {
            foreach (Team team in teams)
            {
                foreach (Player p in team.players)
                {
                    // With two teams, both iterations give the player's own team as myTeam and the
                    // other as enemyTeam. The modulo wraps index 1 back to 0.
                    for (int i = 0; i < teamSummary.Count; ++i)
                    {
                        // Teams are compared by reference, so Player.Team must be the same object
                        // held in teams.
                        bool isOurTeam = (p.Team == teams[i]);
                        List<PlayerInstantSummary> team1 = (isOurTeam) ? teamSummary[i] : teamSummary[(i + 1) % teamSummary.Count];
                        List<PlayerInstantSummary> team2 = (isOurTeam) ? teamSummary[(i + 1) % teamSummary.Count] : teamSummary[i];
                        p.AddMatchSummary(new MatchSummary(team1, team2, matchResult));
                    }
                }
            }
        }
    }

#pragma warning restore 0618
    /// <summary>
    /// This class represents a player for the glicko game rating plugin.
    /// </summary>
    public class Player
    {
        /// <summary>
        /// The rolling history keeps at most the 20 most recent summaries.
        /// </summary>
        public static readonly int matchHistoryRollingSize = 20;
        public List<MatchSummary> matchHistoryRolling = new List<MatchSummary>();
        public List<MatchSummary> matchHistory = new List<MatchSummary>();
        public float rating_estimated;
        public float deviation_estimated;
        public int nbMatchs_Win;
        public int nbMatchs_Lost;
        public int nbMatchs_Draw;
        public readonly int ID;
        private Team team;

        /// <summary>
        /// This function allows adding a summary to this player history.
        /// </summary>
        /// <param name="matchSummary">The summary to add.</param>
        public void AddMatchSummary(MatchSummary matchSummary)
        {
            // add in normal history
            matchHistory.Add(matchSummary);

            // add the match summary to the rolling history and, if it exceeds max size, remove front.
            matchHistoryRolling.Add(matchSummary);
            // On the 21st add the oldest summary is dropped. matchHistory has no limit and is
            // emptied only by UpdateFromHistoryAndClearHistory.
            if (matchHistoryRolling.Count > matchHistoryRollingSize) matchHistoryRolling.RemoveAt(0);
        }

        /// <summary>
        /// This function returns the number of match played by this player.
        /// </summary>
        public int nbMatchs
        {
            get
            {
                // Counted only from IncrementNbMatchsPlayed, independent of the history lists.
                return nbMatchs_Win + nbMatchs_Lost + nbMatchs_Draw;
            }
        }

        /// <summary>
        /// This function allows incrementing the number of matches played by this player.
        /// </summary>
        /// <param name="matchResult">The match result (<see cref="MatchResult"/>).</param>
        public void IncrementNbMatchsPlayed(MatchResult matchResult)
        {
            // A MatchResult other than these three changes no counter.
            switch (matchResult)
            {
                case MatchResult.Win:
                    nbMatchs_Win++;
                    break;
                case MatchResult.Lose:
                    nbMatchs_Lost++;
                    break;
                case MatchResult.Draw:
                    nbMatchs_Draw++;
                    break;
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Player"/> class.
        /// </summary>
        /// <param name="ID">The id of the player.</param>
        /// <param name="rating_estimated">The player estimated rating.</param>
        /// <param name="deviation_estimated">The player estimated deviation.</param>
        public Player(int ID, float rating_estimated, float deviation_estimated)
        {
            this.ID = ID;
            this.rating_estimated = rating_estimated;
            this.deviation_estimated = deviation_estimated;
        }

        /// <summary>
        /// This function returns the player global win lost rate.
        /// </summary>
        public float WL_global
        {
            get
            {
                // The +1 avoids division by zero and draws are ignored. For example, 6 wins and 2
                // losses give 2.0; 3 wins and no losses give 3.0.
                return (float)(nbMatchs_Win) / (float)(nbMatchs_Lost + 1);
            }
        }

        /// <summary>
        /// This function returns the player rolling win lost.
        /// </summary>
        public float WL_rolling
        {
            get
            {
                // without match history , the player gets 0 back if he has no matches.
                if (matchHistoryRolling.Count == 0)
                    return 0;
                int nbWin = 0;
                for (int i = 0; i < matchHistoryRolling.Count; ++i)
                {
                    if (matchHistoryRolling[i].result == MatchResult.Win)
                        ++nbWin;
                }
                // Draws and losses both count in the denominator. For example, 12 wins in 20
                // matches give 0.6.
                return (float)(nbWin) / (float)(matchHistoryRolling.Count);
            }
        }

        public void Write(MyStreamWriter writer)
        {
        }

        /// <summary>
        /// This function allows to update player's parameters from stored history.
        /// </summary>
        /// <param name="glicko">The glicko engine.</param>
        /// <param name="updateMethod">The method to use to update the player.</param>
        /// <param name="minDeviation">The minimum deviation to respect.</param>
        public void UpdateFromHistoryAndClearHistory(Glicko glicko, UpdateMethod updateMethod, float minDeviation)
        {
            // History is cleared even when the update method returned early; the rolling history
            // is kept.
            glicko.updatePlayerFromHistory(this, updateMethod, minDeviation);
            matchHistory.Clear();
        }

        /// <summary>
        /// This function allows to update a player rating/RD from his history and clear it.
        /// </summary>
        /// <param name="glicko">The Glicko engine.</param>
        public void UpdateFromHistoryAndClearHistory(Glicko glicko)
        {
            // Uses SameDeltaForEveryTeammate and the static MinDeviation.
            glicko.updatePlayerFromHistory(this, UpdateMethod.SameDeltaForEveryTeammate, Glicko.MinDeviation);
            matchHistory.Clear();
        }

        /// <summary>
        /// Set by Team.Add; addHistoryToPlayers compares it by reference.
        /// </summary>
        public Team Team
        {
            get { return team; }
            set { team = value; }
        }
    }

    /// <summary>
    /// This class represents a team.
    /// </summary>
    public class Team
    {
        public int ID;
        public List<Player> players;

        public float R_average_estimated;
        public float D_average_estimated;

        /// <summary>
        /// Initializes a new instance of the <see cref="Team"/> class.
        /// </summary>
        /// <param name="teamID">The team id.</param>
        public Team(int teamID)
        {
            players = new List<Player>();
            ID = teamID;
        }

        /// <summary>
        /// This function returns the teams avarages rating.
        /// </summary>
        public float Rating
        {
            get
            {
                return R_average_estimated;
            }
        }

        /// <summary>
        /// This function returns the teams average deviation.
        /// </summary>
        public float Deviation
        {
            get
            {
                return D_average_estimated;
            }
        }

        /// <summary>
        /// This function calculates the average rating and rd of all player of the team.
        /// </summary>
        public void PrepareTeamStats()
        {
            float newRatingSum = 0;
            float newRDSum = 0;

            foreach (Player p in players)
            {
                newRatingSum += p.rating_estimated;
                newRDSum += p.deviation_estimated;
            }

            // With no players both averages become 0/0 = NaN.
            R_average_estimated = newRatingSum / players.Count;
            D_average_estimated = newRDSum / players.Count;
        }

        /// <summary>
        /// This function allows writing the team with the given writer.
        /// </summary>
        /// <param name="writer">The writer.</param>
        public void Write(MyStreamWriter writer)
        {
            writer.Write(ID);
            writer.Write(R_average_estimated);
            writer.Write(D_average_estimated);

            writer.Write(players.Count);

            // sorted players by rating
            players.Sort(delegate (Player a, Player b) { return (int)(a.rating_estimated - b.rating_estimated); });

            for (int i = 0; i < players.Count; ++i)
                players[i].Write(writer);
        }

        /// <summary>
        /// This function allows to a player to the team.
        /// </summary>
        /// <param name="player">The player to add.</param>
        public void Add(Player player)
        {
            // A player added to a second team keeps only the last team as Team.
            player.Team = this;
            players.Add(player);
        }
    }

}
