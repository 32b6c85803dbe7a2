/*
 * Checks that the notification component schedules and cancels a notification through the native
 * device layer. The tests use the engine stub's functions to read back what was handed to the
 * device. Each test loads a one-rule schedule as JSON, then schedules by the rule's Id. The other
 * tests cover a date already past, which never reaches the device, and a simulated delay, which
 * waits in the scheduler's own world instead of on the device.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;
using Ixtarex.Engine.Notifications;
using Xunit;

namespace Ixtarex.Engine.Tests
{
    [Collection(EngineCollection.Name)]
    public class NotificationTests
    {
        /// <summary>
        /// These query the engine stub's list of notifications handed to the device. The strings
        /// come back as ANSI pointers, and the delay as an int.
        /// </summary>
        [DllImport("__Internal")] static extern int EngineStub_GetScheduledNotificationCount();
        [DllImport("__Internal")] static extern IntPtr EngineStub_GetScheduledNotificationType(int index);
        [DllImport("__Internal")] static extern IntPtr EngineStub_GetScheduledNotificationMessage(int index);
        [DllImport("__Internal")] static extern int EngineStub_GetScheduledNotificationDelay(int index);

        readonly EngineFixture fixture;

        public NotificationTests(EngineFixture fixture)
        {
            this.fixture = fixture;
        }

        [Fact]
        public void ANotificationIsScheduledOnTheDeviceByItsRuleAndCanceled()
        {
            var notifications = new NotificationComponent();
            var notificationObject = Online.Add(fixture, "Notifications", notifications);
            // A Delay of 3600000 reaches the device as a delay between 3598 and 3600, which is
            // 3600 seconds with room for time passing between scheduling and reading it back.
            notifications.LoadSchedule("[{\"Id\":\"energy_full\",\"Delay\":3600000,\"LocalizedMessageId\":\"Your energy is full\",\"Enabled\":true}]");

            // The values are read before the cancel, while the notification is still the stub's
            // first one at index 0.
            notifications.Scheduler.Schedule("energy_full");
            var count = EngineStub_GetScheduledNotificationCount();
            var type = Marshal.PtrToStringAnsi(EngineStub_GetScheduledNotificationType(0));
            var message = Marshal.PtrToStringAnsi(EngineStub_GetScheduledNotificationMessage(0));
            var delay = EngineStub_GetScheduledNotificationDelay(0);
            notifications.Scheduler.Cancel("energy_full");
            // Off the application's thread the cancel waits for the main loop's next turn.
            fixture.RunFrames(1);

            Assert.Equal(1, count);
            Assert.Equal("energy_full", type);
            Assert.Equal("Your energy is full", message);
            Assert.InRange(delay, 3598, 3600);
            Assert.Equal(0, EngineStub_GetScheduledNotificationCount());
            notificationObject.Destroy();
        }

        [Fact]
        public void ANotificationWhoseDateHasPassedIsNotHandedToTheDeviceEvenWhenTheSchedulerLetsItThrough()
        {
            var notifications = new NotificationComponent();
            var notificationObject = Online.Add(fixture, "Notifications", notifications);
            // This rule has no Delay because the date is given to Schedule directly.
            notifications.LoadSchedule("[{\"Id\":\"energy_full\",\"LocalizedMessageId\":\"Your energy is full\",\"Enabled\":true}]");
            ((Ixtarex.Engine.Notifications.Scheduler<Ixtarex.Engine.Notifications.ScheduleConfig>)notifications.Scheduler).AlwaysScheduleIfInPast = true;

            // A date an hour past: even with the scheduler letting it through, the device must
            // receive nothing.
            notifications.Scheduler.Schedule("energy_full", DateTime.Now.AddHours(-1));

            Assert.Equal(0, EngineStub_GetScheduledNotificationCount());
            notificationObject.Destroy();
        }

        [Fact]
        public void ANotificationWhoseDelayIsSimulatedWaitsInTheSchedulersOwnWorldUntilCanceled()
        {
            var notifications = new NotificationComponent();
            var notificationObject = Online.Add(fixture, "Notifications", notifications);
            notifications.LoadSchedule("[{\"Id\":\"energy_full\",\"Delay\":3600000,\"LocalizedMessageId\":\"Your energy is full\",\"Enabled\":true}]");
            // With SimulateDelay set, scheduling makes an entity in the scheduler's world instead
            // of handing the notification to the device.
            var scheduler = (Scheduler<ScheduleConfig>)notifications.Scheduler;
            scheduler.SimulateDelay = true;

            scheduler.Schedule("energy_full");
            // Single throws unless exactly one root child of the scheduler's world has a
            // ScheduleEntityComponent.
            var simulator = scheduler.World.Root.Children.Select(entity => entity.Components.FirstOfType<ScheduleEntityComponent>()).Single(component => component != null);
            var handedToTheDevice = EngineStub_GetScheduledNotificationCount();
            scheduler.Cancel("energy_full");
            // One frame lets the cancel take effect before the world is checked.
            fixture.RunFrames(1);

            Assert.Equal(0, handedToTheDevice);
            Assert.Equal("energy_full", simulator.NotificationId);
            Assert.True(simulator.Success && simulator.Enabled);
            // The scheduler's world is a separate one, not the application's world.
            Assert.NotSame(scheduler.World, GameApplication.Instance.World);
            // No ProcessEntity may be left among the root children of the scheduler's world.
            Assert.DoesNotContain(scheduler.World.Root.Children, entity => entity is ProcessEntity);
            notificationObject.Destroy();
        }
    }
}
