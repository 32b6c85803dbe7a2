/*
 * Drives cinematic playback and trigger zones through frames of the shared engine world. A
 * cinematic with an "Intro" clip ending at 0.5 s keys the actor's Enabled to false at 0.2 s. A
 * sequence read from Cinematic.seq beside the tests must then reach "Done" after between 0.5 s and
 * 1 s of played time, leaving the actor disabled. A radius trigger zone watching one object by
 * path reports entry and exit as that object is moved in and out.
 */
using System.Collections.Generic;
using Xunit;

namespace Ixtarex.Engine.Tests
{
    [Collection(EngineCollection.Name)]
    public class CinematicTests
    {
        readonly EngineFixture fixture;

        public CinematicTests(EngineFixture fixture)
        {
            this.fixture = fixture;
        }

        [Fact]
        public void ASequencePlaysAClipOfACinematicAndGoesOnAtItsEnd()
        {
            var actor = new GameObject("Actor") { Parent = fixture.World.LevelComponents };
            // The cinematic's 1 s end is the upper bound the played time is checked against.
            var cinematic = new Cinematic { TimeEnd = 1f };
            cinematic.Clips.Add(new Clip { Name = "Intro", TimeBegin = 0f, TimeEnd = 0.5f });
            var group = new ActorGroup(cinematic, actor);
            cinematic.ActorGroups.Add(group);
            var track = new Track(group) { PropertyPath = "Enabled" };
            group.Tracks.Add(track);
            // The keyframe sets Enabled to false at 0.2 s, inside the clip, so the actor stays
            // disabled once the clip has played.
            track.InsertKeyframe(new Keyframe(track, 0.2f, false), 0.2f);
            // AutoPlay is off, so only the sequence starts the cinematic.
            var cinema = new GameObject("Cinema", new CinematicComponent { Cinematic = cinematic, AutoPlay = false, Loop = false })
            {
                Parent = fixture.World.LevelComponents
            };
            // A frame first, so that the played time starts at one frame's step and not at the time
            // since the last test's frame.
            fixture.RunFrames(1);
            var sequence = new SequenceComponent { SequencePath = SequenceFiles.Path("Cinematic.seq") };
            var director = new GameObject("Director", sequence) { Parent = fixture.World.LevelComponents };

            float played = 0f;
            // Frames run until the sequence reports "Done" or 1000 frames pass, and each frame's
            // world time is added up.
            for (int frame = 0; frame < 1000 && sequence.State != "Done"; frame++)
            {
                fixture.RunFrames(1);
                played += fixture.World.DeltaTime.Seconds;
            }
            Assert.Equal("Done", sequence.State);
            // "Done" comes after the clip's 0.5 s end but no later than the cinematic's 1 s end.
            Assert.InRange(played, 0.5f, 1f);
            Assert.False(actor.Enabled);

            director.Destroy();
            cinema.Destroy();
            actor.Destroy();
        }

        [Fact]
        public void ATriggerZoneRaisesEnteredAndExitedAsATargetCrossesIt()
        {
            var mover = new GameObject("Mover") { Parent = fixture.World.LevelComponents };
            mover.WorldPosition = new Vector3(10f, 0f, 0f);
            // The target is given as the mover's path, not as an object reference.
            var zone = new TriggerZoneRadiusComponent { Radius = 2f, TargetPaths = new List<string> { mover.Path } };
            var events = new List<string>();
            zone.Entered += (sender, e) => events.Add("entered " + e.GameObject.Name);
            zone.Exited += (sender, e) => events.Add("exited " + e.GameObject.Name);
            var zoneObject = new GameObject("Zone", zone) { Parent = fixture.World.LevelComponents };
            fixture.RunFrames(1);
            // The mover starts 10 units out, so the first frame raises nothing.
            Assert.Empty(events);

            // (1, 0, 1) is about 1.41 from the origin, inside the radius of 2; (0, 0, -5) is 5
            // away, outside it.
            mover.WorldPosition = new Vector3(1f, 0f, 1f);
            fixture.RunFrames(1);
            mover.WorldPosition = new Vector3(0f, 0f, -5f);
            fixture.RunFrames(1);
            Assert.Equal(new[] { "entered Mover", "exited Mover" }, events);

            zoneObject.Destroy();
            mover.Destroy();
        }
    }
}
