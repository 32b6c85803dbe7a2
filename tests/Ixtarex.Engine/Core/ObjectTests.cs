/*
 * Exercises the engine's object model inside the shared running program: the component lifecycle
 * and component removal, finding and moving objects by path, component groups and systems, object
 * pools, references, saved levels, routed events and the game synchronization context. Each test
 * builds its objects under the fixture world's LevelComponents, or in a World of its own, and
 * turns frames with fixture.RunFrames where the engine needs one. Each test destroys what it made,
 * so later tests of the collection find the same world. RecordingComponent.Calls is static and
 * shared, so tests clear it before acting and then keep only the entries with their own tag
 * prefix.
 */
using System;
using System.Linq;
using Ixtarex.Templates;
using Ixtarex.Util;
using Xunit;

namespace Ixtarex.Engine.Tests
{
    /// <summary>
    /// Joining the engine collection gives this class the single EngineFixture and runs it one test
    /// at a time with the other engine tests.
    /// </summary>
    [Collection(EngineCollection.Name)]
    public class ObjectTests
    {
        readonly EngineFixture fixture;

        public ObjectTests(EngineFixture fixture)
        {
            this.fixture = fixture;
        }

        [Fact]
        public void ComponentGoesThroughItsLifecycleInOrder()
        {
            // Calls may still hold entries of earlier tests, and other components of the world add
            // to it while frames run, so it is cleared here and filtered by "c:" below.
            RecordingComponent.Calls.Clear();
            var component = new RecordingComponent { Tag = "c" };
            var gameObject = new GameObject("Lifecycle", component);
            // Building the object records nothing; the calls begin only once it is parented into
            // the running world.
            Assert.Empty(RecordingComponent.Calls);

            gameObject.Parent = fixture.World.LevelComponents;
            fixture.RunFrames(1);
            gameObject.RemoveComponent(component);
            // By the end of this second frame the removed component has been stopped and
            // destroyed. The expected list is the full order: create, start and poststart, one
            // update in the first frame, then stop and destroy after RemoveComponent.
            fixture.RunFrames(1);

            Assert.Equal(new[] { "c:create", "c:start", "c:poststart", "c:update", "c:stop", "c:destroy" },
                RecordingComponent.Calls.Where(call => call.StartsWith("c:")));
            Assert.Equal(0, gameObject.ComponentsCount);
            gameObject.Destroy();
        }

        [Fact]
        public void ObjectsAreFoundRenamedMovedDisabledAndDestroyed()
        {
            // Find takes a path relative to Root ("LevelComponents/Parent/Child"), while Path
            // below starts with Root's own name, "root/".
            var parent = new GameObject("Parent") { Parent = fixture.World.LevelComponents };
            var child = new GameObject("Child", new RecordingComponent { Tag = "child" }) { Parent = parent };
            Assert.Same(child, fixture.World.Root.Find("LevelComponents/Parent/Child"));

            child.Name = "Renamed";
            // The rename and the move both take effect at once: Find under the old parent fails
            // and Path already shows the new name and parent.
            child.Parent = fixture.World.LevelComponents;
            Assert.Null(parent.Find("Child"));
            Assert.Equal("root/LevelComponents/Renamed", child.Path);

            RecordingComponent.Calls.Clear();
            child.Enabled = false;
            // After one frame the disabled child is no longer Active, and it records no update in
            // that frame.
            fixture.RunFrames(1);
            Assert.False(child.Active);
            Assert.DoesNotContain("child:update", RecordingComponent.Calls);

            child.Destroy();
            parent.Destroy();
            Assert.Equal(new[] { "child:stop", "child:destroy" }, RecordingComponent.Calls.Where(call => call.StartsWith("child:")));
            Assert.Null(fixture.World.Root.Find("LevelComponents/Renamed"));
            Assert.True(child.Destroyed);
        }

        [Fact]
        public void GroupFollowsTheActiveComponentsOfItsType()
        {
            // The group selects by a type predicate, is keyed by the object array, and with
            // ActiveOnly holds only active components. Its membership follows parenting and
            // disabling at once, with no frame turned.
            ComponentGroup group = fixture.World.GetGroup(type => typeof(RecordingComponent).IsAssignableFrom(type),
                new object[] { "recording" }, ComponentGroupOptions.ActiveOnly);
            var component = new RecordingComponent { Tag = "grouped" };
            var gameObject = new GameObject("Grouped", component) { Parent = fixture.World.LevelComponents };
            Assert.Contains(component, group.Components);

            gameObject.Enabled = false;
            Assert.DoesNotContain(component, group.Components);
            gameObject.Destroy();
        }

        /// <summary>
        /// A system over all RecordingComponents that records each member it gains or loses under
        /// the component's Name, not its Tag.
        /// </summary>
        class RecordingSystem : ComponentSystem
        {
            public override ComponentGroup Group => ComponentGroup.Create(typeof(RecordingComponent));

            public override void OnComponentAdded(Component component) => RecordingComponent.Calls.Add("system+" + component.Name);

            public override void OnComponentRemoved(Component component) => RecordingComponent.Calls.Add("system-" + component.Name);
        }

        [Fact]
        public void SystemLearnsTheMembersOfItsGroup()
        {
            RecordingComponent.Calls.Clear();
            var before = new GameObject("Before", new RecordingComponent { Name = "before" }) { Parent = fixture.World.LevelComponents };
            // "Before" is already in the world when the system arrives. The expected list shows
            // that the system is told of it first, then of "after", and then of the removal of
            // "before" when that object is destroyed.
            var system = new GameObject("System", new RecordingSystem()) { Parent = fixture.World.LevelComponents };
            var after = new GameObject("After", new RecordingComponent { Name = "after" }) { Parent = fixture.World.LevelComponents };
            before.Destroy();

            Assert.Equal(new[] { "system+before", "system+after", "system-before" }, RecordingComponent.Calls.Where(call => call.StartsWith("system")));
            after.Destroy();
            system.Destroy();
        }

        [Fact]
        public void PoolPreloadsSleepingInstancesUntilDisposed()
        {
            // The template only names the instances. GetPool preloads two of them right away, as
            // the assertions show, and parents each one, disabled, under LevelComponents.
            var template = new TObject(new TValue(new TName("Name"), "Pooled"));
            GameObjectPool pool = fixture.World.GetPool(template, 2, 3);
            GameObject[] instances = pool.Instances.ToArray();

            Assert.Equal(2, instances.Length);
            Assert.All(instances, instance => Assert.False(instance.Enabled));
            Assert.Equal(2, fixture.World.LevelComponents.Children.Count(child => child.Name == "Pooled"));

            pool.Dispose();
            // Disposing the pool destroys every instance it preloaded.
            Assert.All(instances, instance => Assert.True(instance.Destroyed));
        }

        [Fact]
        public void APooledObjectSwitchedOffGoesToTheRecycleBinWithItsComponentsAndComesBackActive()
        {
            var template = new TObject(new TValue(new TName("Name"), "Recycled"));
            GameObjectPool pool = fixture.World.GetPool(template, 1, 1);
            GameObject instance = pool.Instances.Single();
            var component = new RecordingComponent { Tag = "recycled" };
            instance.AddComponent(component);
            var switched = new System.Collections.Generic.List<string>();
            // Records each poolable state change, telling the pooled object apart from its
            // component: "object:False" or "component:True".
            Action<TComponent, bool> recorded = (poolable, enabled) => switched.Add((poolable == instance ? "object:" : "component:") + enabled);
            fixture.World.PoolableStateChanged += recorded;

            // Switching the instance off sends both it and the component added to it to the
            // RecycleBin state, and disables the component.
            fixture.World.SetPoolableState(instance, false);
            Assert.False(component.Enabled);
            Assert.Equal(InternalBaseObject.PoolableActiveState.RecycleBin, instance.PoolableState);
            Assert.Equal(InternalBaseObject.PoolableActiveState.RecycleBin, component.PoolableState);

            fixture.World.SetPoolableState(instance, true);
            fixture.World.PoolableStateChanged -= recorded;
            Assert.Equal(InternalBaseObject.PoolableActiveState.Active, instance.PoolableState);
            // In both directions the component is switched before its object: off gives
            // component:False then object:False, on gives component:True then object:True.
            Assert.Equal(new[] { "component:False", "object:False", "component:True", "object:True" }, switched);
            pool.Dispose();
        }

        [Fact]
        public void AnObjectPoolRefusesATemplateNetworkedWithItsChildren()
        {
            // A unique temporary file holds a template that sets NetworkAll. The pool reads this
            // file by name through TemplateName.
            string file = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "pool-" + Guid.NewGuid() + ".template");
            System.IO.File.WriteAllText(file, @"{ ""format"": ""JsonTemplateWriter"", ""instance"": { ""Name"": ""Networked"", ""NetworkAll"": true } }");
            // The pool reads its template through the manager of its world, the world's synchronization.
            var network = new GameObject("Network", new SynchronizationComponent()) { Parent = fixture.World.LevelComponents };
            var pool = new ObjectPoolComponent { InitialSize = 2 };
            var holder = new GameObject("Pool", pool) { Parent = fixture.World.LevelComponents };
            // TemplateName is set only after the pool's object is in the world, next to the
            // synchronization component.
            pool.TemplateName = file;

            Assert.True(pool.Template.NetworkAll);
            // With two instances to make from this networked template, Dispose throws
            // GameException. Once InitialSize is set to 0, Dispose completes, and the test then
            // removes its objects and the file.
            Assert.Throws<GameException>(() => pool.Dispose());
            pool.InitialSize = 0;
            pool.Dispose();
            holder.Destroy();
            network.Destroy();
            System.IO.File.Delete(file);
        }

        [Fact]
        public void ReferencesResolveWhileTheirTargetLivesAndUnknownTypesStayOut()
        {
            var component = new RecordingComponent { Tag = "target" };
            var gameObject = new GameObject("Target", component) { Parent = fixture.World.LevelComponents };
            // One reference is held by component and the other by path from the root. Both resolve
            // while the target lives.
            var reference = new UnresolvedComponent(component);
            var byPath = new UnresolvedGameObject(fixture.World, "root/LevelComponents/Target");
            Assert.Same(component, reference.Resolve());
            Assert.Same(gameObject, byPath.Resolve());
            // Type.GetType returns null for a name it cannot find, and a reference with no type is
            // not Valid.
            Assert.False(new UnresolvedComponent(reference.Owner, Type.GetType("NoSuchComponent"), reference.Id).Valid);

            gameObject.Destroy();
            // Once the target is destroyed, both kinds of reference resolve to null rather than to
            // the destroyed objects.
            Assert.Null(reference.Resolve());
            Assert.Null(byPath.Resolve());

            var template = new TObject(new TValue(new TName("Name"), "Unknown"));
            var unknown = new TObject();
            unknown.DeclaredType = "NoSuchComponent";
            var components = new TArray();
            components.Add(unknown);
            template[new TName("Components")] = components;
            // The template declares one component of an unknown type. Instantiate still makes the
            // object and leaves that component out, so it has no components.
            GameObject made = fixture.World.Instantiate(template, fixture.World.LevelComponents);
            Assert.Equal(0, made.ComponentsCount);
            made.Destroy();
        }
        [Fact]
        public void ComponentsAreRemovedByType()
        {
            var gameObject = new GameObject("ByType", new RecordingComponent { Tag = "a" }, new RecordingComponent { Tag = "b" }) { Parent = fixture.World.LevelComponents };
            // One frame is turned so both components have started before they are removed.
            fixture.RunFrames(1);

            // The generic RemoveComponent takes out one component of the type, leaving one, and
            // RemoveComponents takes out all that remain.
            gameObject.RemoveComponent<RecordingComponent>();
            Assert.Single(gameObject.Components.OfType<RecordingComponent>());
            gameObject.RemoveComponents<RecordingComponent>();
            Assert.Empty(gameObject.Components);
            gameObject.Destroy();
        }

        [Fact]
        public void SavedLevelLoadsBackAsItWas()
        {
            string file = System.IO.Path.Combine(System.IO.Path.GetTempPath(), Guid.NewGuid() + ".level");
            // A world of its own, so loading levels into it leaves the fixture's running world as
            // it was. The finally block disposes it and deletes the saved file.
            var world = new World(true, false, true);
            try
            {
                world.LoadLevel("Level1");
                world.SaveToFile(file);
                // Reloading from the saved file replaces Level1. Root then holds SceneComponents,
                // LevelComponents and exactly one level object, named as before, with its children
                // in the same order.
                world.LoadLevel(file);

                GameObject level = world.Root.Children.Single(child => child != world.SceneComponents && child != world.LevelComponents);
                Assert.Equal("Level1", level.Name);
                Assert.Equal(new[] { "Player", "Camera" }, level.Children.Select(child => child.Name));
                Assert.Single(level.Find("Player").Components);
            }
            finally
            {
                world.Dispose();
                System.IO.File.Delete(file);
            }
        }

        [Fact]
        public void RoutedEventBubblesFromAnObjectToItsParentsAndWorld()
        {
            var parent = new GameObject("Holder") { Parent = fixture.World.LevelComponents };
            var child = new GameObject("Profile") { Parent = parent };
            var reached = new System.Collections.Generic.List<string>();
            // The child has no handler of its own. The event bubbles to the parent and then to the
            // world.
            RoutedEventHandler<ProfileComponent.ProfileEventArgs> onParent = (sender, e) => reached.Add("parent");
            RoutedEventHandler<ProfileComponent.ProfileEventArgs> onWorld = (sender, e) => reached.Add("world");
            parent.AddHandler(ProfileComponent.ProfileLoaded, onParent);
            fixture.World.AddHandler(ProfileComponent.ProfileLoaded, onWorld);
            // The handler on the world must come off even if the test fails, because the world is
            // shared by every test of the collection.
            try
            {
                child.RaiseEvent(ProfileComponent.ProfileLoaded, new ProfileComponent.ProfileEventArgs(null));
                parent.RemoveHandler(ProfileComponent.ProfileLoaded, onParent);
                // The parent's handler was removed, so the second raise reaches only the world.
                // The result is parent, world, world.
                child.RaiseEvent(ProfileComponent.ProfileLoaded, new ProfileComponent.ProfileEventArgs(null));
            }
            finally
            {
                fixture.World.RemoveHandler(ProfileComponent.ProfileLoaded, onWorld);
                parent.Destroy();
            }

            Assert.Equal(new[] { "parent", "world", "world" }, reached);
        }

        [Fact]
        public void WorkSentFromAnotherThreadWhileTheContextIsOffHasRunWhenSendReturns()
        {
            using (var context = new GameSynchronizationContext())
            using (var queued = new System.Threading.ManualResetEventSlim())
            {
                bool ran = false, ranWhenSendReturned = false;
                // WorkItemAdded signals once Send from the pool thread has queued its work. Until
                // the context is enabled, nothing runs it.
                context.WorkItemAdded += queued.Set;
                var sent = System.Threading.Tasks.Task.Run(() => { context.Send(_ => ran = true, null); ranWhenSendReturned = ran; });
                queued.Wait();

                context.Enabled = true;
                // Each pass runs the queued items, stopping once Send has returned, or after 500
                // passes of about 10 ms each, so a hang fails the assertion instead of blocking
                // the test.
                for (int frame = 0; frame < 500 && !sent.IsCompleted; frame++, System.Threading.Thread.Sleep(10))
                    context.ExecuteItems();

                // Send returned only after its delegate had run, so ranWhenSendReturned saw ran as
                // true.
                Assert.True(sent.IsCompleted && ranWhenSendReturned);
            }
        }
    }
}
