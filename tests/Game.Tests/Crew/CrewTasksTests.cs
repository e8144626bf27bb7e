/*
 * Tests the crew's tasks in a fresh sailing game per test: gun reloading and the riggers' stand-by
 * places, the sail order that needs riggers, personal tasks and the captain's idling, dragging the
 * idle sailor to the galley, and cooking with its repeat counter and cancellation. Each test reads
 * registries from the game, drives it with input commands, waits with Until for the crew to walk
 * or work, and ends with no problems reported.
 */
using System.Linq;
using Crew.View;
using Interactables;
using Sailors;
using Ship;
using ShipResources;
using Tasks;
using UnityEngine;
using Workplaces;
using Xunit;
using Host = global::Start;

namespace Game.Tests.Crew
{
    public class CrewTasksTests
    {
        /// <summary>
        /// A worker counts as arrived within 0.1 world units of the point, so 0.05 away passes and
        /// 0.2 fails. World positions make the points' parents irrelevant.
        /// </summary>
        private static bool StandsAt(TaskWorker worker, Component point) =>
            Vector3.Distance(worker.transform.position, point.transform.position) < 0.1f;

        [Fact]
        public void TheGunnerLoadsHisGunAndTheRiggersWalkToTheirPlacesToSetTheSailsThatNoRiggerCanSet()
        {
            using var game = new SailingGame();
            var workplaces = game.Get<WorkplacesRegistry>();
            // The direct cast throws if the workplace registered under CannonLeft1 is not a
            // Cannon, which is the type that has ReadyToShoot.
            var gun = (Cannon)workplaces.GetWorkplaceByID(WorkplaceID.CannonLeft1);
            Workplace riggers = workplaces.GetWorkplaceByID(WorkplaceID.Riggers);
            // The riggers are copied into an array now, so the same sailors can be assigned back
            // after RemoveAllWorkers.
            TaskWorker[] crew = riggers.WorkersAssigned.Select(w => w.Value).ToArray();
            WorkplaceStandByPoint[] places = riggers.GetComponentsInChildren<WorkplaceStandByPoint>();
            var sails = game.Get<PlayerShipSails>();

            // The port gunner's reloading (a task made from its params) ends with the gun ready; the riggers stand at their places.
            Assert.Equal(TaskID.CannonReloading, gun.CurrentTask.Value.TaskParams.TaskID);
            // Both conditions must hold in the same frame within 200 frames: the gun reloaded, and
            // every rigger at one of the stand-by places.
            Assert.True(game.Until(() => gun.ReadyToShoot.Value && crew.All(w => places.Any(p => StandsAt(w, p))), 200));
            Assert.Equal(places.Length, crew.Length);
            Assert.All(crew, w => Assert.IsType<WorkplaceStandBy>(w.CurrentTask));

            // W sets the lower sails, but only when the riggers' workplace has a sailor.
            riggers.RemoveAllWorkers();
            game.Do("key W");
            // With the workplace empty, the order leaves the sails at None instead of raising
            // them.
            Assert.Equal(SailsRaisedStateID.None, sails.CurrentSailsRaisedStateID.Value);

            foreach (TaskWorker worker in crew)
                riggers.AssignWorker(worker, false);
            game.Do("key W");
            Assert.Equal(SailsRaisedStateID.First, sails.CurrentSailsRaisedStateID.Value);
            // The first raised state deploys sails 0, 1 and 3 fully and leaves 2, 4 and 5 furled,
            // in the order of sails.Sails.
            Assert.Equal(new[] { 1f, 1f, 0f, 1f, 0f, 0f }, sails.Sails.Select(s => s.DeployedState.Value));
            Assert.Equal("", game.Problems);
        }

        [Fact]
        public void EverySailorHasHisPersonalTasksAndTheCaptainStandsAboutTheIdlePoints()
        {
            using var game = new SailingGame();
            var workers = game.Get<WorkersRegistry>();
            TaskWorker captain = workers.Captain;
            TasksRegistry tasks = game.Get<TaskManager>().TasksRegistry;
            IdlePointFloorWall[] idlePoints = game.Ship.GetComponentsInChildren<IdlePointFloorWall>();

            // With N alive workers, the registry must hold exactly N tasks of each personal kind,
            // one per sailor.
            foreach (TaskID personal in new[] { TaskID.IdleStand, TaskID.Eat, TaskID.KillYourself })
                Assert.Equal(workers.AliveWorkers.Count, Enumerable.Range(0, tasks.TasksCount).Count(i => tasks.GetTask(i).TaskParams.TaskID == personal));
            // The captain has no workplace, so he can only stand at an idle point, not a stand-by
            // place.
            Assert.Null(captain.CurrentWorkplace.Value);
            Assert.True(game.Until(() => idlePoints.Any(p => StandsAt(captain, p)), 200));
            Assert.Equal(TaskType.Idle, captain.CurrentTask.TaskParams.TaskType);
            Assert.Equal("", game.Problems);
        }

        [Fact]
        public void AnIdleSailorDraggedToTheGalleyLeavesTheIdleGroupAndWalksToHisPlaceThere()
        {
            using var game = new SailingGame();
            var workers = game.Get<WorkersRegistry>();
            Workplace galley = game.Get<WorkplacesRegistry>().GetWorkplaceByID(WorkplaceID.Kitchen);
            // Single also asserts that the game starts with exactly one free worker.
            TaskWorker idle = workers.FreeWorkers.Single().Value;
            var camera = game.Get<CameraControl.CameraControl>();

            game.Do("key C");
            Transform idleGroup = Object.FindObjectOfType<CrewView>().transform.Find("IdleSailors");
            Assert.NotNull(idleGroup.Find(idle.Sailor.Name));
            // Both paths are quoted because their names contain spaces.
            game.Do($"drag \"{idle.Sailor.Name}/Portrait\" \"Cook/No worker/Portrait\"");
            Assert.Same(idle, galley.WorkersAssigned[0].Value);
            Assert.Empty(workers.FreeWorkers);
            // The portrait, named after the sailor, moves out of the idle group and into the Cook
            // group.
            Assert.Null(idleGroup.Find(idle.Sailor.Name));
            Assert.NotNull(Host.Player.Find("Cook/" + idle.Sailor.Name));
            game.Do("key C");

            Assert.True(game.Until(() => StandsAt(idle, galley.transform.Find("StandBy_1")), 200));
            Assert.IsType<WorkplaceStandBy>(idle.CurrentTask);

            // The group's camera button looks at the workplace point; the panel's return button back at the manoeuvre point.
            game.Do("click CookGroupCameraButton");
            Assert.Equal(CameraControl.CameraPointID.FreeLook, camera.CurrentCameraPoint.Value.Settings.ID);
            game.Do("click ReturnCameraButton");
            Assert.Equal(CameraControl.CameraPointID.Maneuver, camera.CurrentCameraPoint.Value.Settings.ID);
            Assert.Equal("", game.Problems);
        }

        [Fact]
        public void TheCookTurnsAFishFromTheHoldIntoSoupWhileTheMeatSoupThatWantsFruitCannotStart()
        {
            using var game = new SailingGame();
            Workplace galley = game.Get<WorkplacesRegistry>().GetWorkplaceByID(WorkplaceID.Kitchen);
            var hold = game.Get<ShipResourcesHolder>();
            // The local function reads the live amount on every call, so it sees the hold change
            // while frames run.
            int Amount(InteractableObjectID id) => hold.AvailableResources[id].Amount.Value;
            galley.AssignWorker(game.Get<WorkersRegistry>().FreeWorkers.Single().Value, false);
            int fish = Amount(InteractableObjectID.Fish), meat = Amount(InteractableObjectID.Meat);
            // GroupTask_0 is the fish soup and GroupTask_1 the meat soup, as the checks after each
            // click show.
            const string tasks = "Task list - Cook/GroupTasksRoot/";

            // The meat soup wants fruit, which the hold lacks: its info tells so and a click starts nothing.
            game.Do("hover CookGroup", $"hover {tasks}GroupTask_1");
            Assert.NotNull(Host.Player.Find("MeatSoup/NoResourcesProblem"));
            game.Do($"click {tasks}GroupTask_1", $"unhover {tasks}GroupTask_1");
            Assert.Null(galley.CurrentTask.Value);

            // The fish soup starts; a click on the group cooks one more, its - button one less.
            game.Do($"click {tasks}GroupTask_0", "unhover CookGroup");
            Assert.Equal(TaskID.CookFishSoup, galley.CurrentTask.Value.TaskParams.TaskID);
            TMPro.TMP_Text repeat = Host.Player.Find("CookRepeatTimes").GetComponent<TMPro.TMP_Text>();
            game.Do("click CookGroup");
            // The counter reads 2 after the extra click and 1 after the minus button; once the
            // only soup is cooked it shows empty text, not 0.
            Assert.Equal("2", repeat.text);
            game.Do("click CookGroupLessButton");
            Assert.Equal("1", repeat.text);

            // The cook takes a fish from the barrel, cooks at the stove, and the soup reaches the hold.
            Assert.True(game.Until(() => Amount(InteractableObjectID.FishSoup) == 1, 300));
            // Exactly one fish is used and no meat, so the refused meat soup took nothing from the
            // hold.
            Assert.Equal(fish - 1, Amount(InteractableObjectID.Fish));
            Assert.Equal(meat, Amount(InteractableObjectID.Meat));
            Assert.Null(galley.CurrentTask.Value);
            Assert.Equal("", repeat.text);
            Assert.Equal("", game.Problems);
        }

        [Fact]
        public void CookingCancelledAtItsLastRepeatGivesTheFishBackAndTheCookStandsBy()
        {
            using var game = new SailingGame();
            Workplace galley = game.Get<WorkplacesRegistry>().GetWorkplaceByID(WorkplaceID.Kitchen);
            var fish = game.Get<ShipResourcesHolder>().AvailableResources[InteractableObjectID.Fish].Amount;
            int before = fish.Value;
            TaskWorker cook = game.Get<WorkersRegistry>().FreeWorkers.Single().Value;
            galley.AssignWorker(cook, false);

            game.Do("hover CookGroup", "click Task list - Cook/GroupTasksRoot/GroupTask_0", "unhover CookGroup");
            // IsStarted is reached by the time the fish has left the hold, as the next check
            // shows.
            Assert.True(game.Until(() => galley.CurrentTask.Value.IsStarted, 30));
            Assert.Equal(before - 1, fish.Value);
            // Minus at the last repeat clears the task instead of leaving zero repeats, and the
            // fish taken at the start comes back.
            game.Do("click CookGroupLessButton");
            Assert.Null(galley.CurrentTask.Value);
            Assert.Equal(before, fish.Value);
            Assert.IsType<WorkplaceStandBy>(cook.CurrentTask);
            Assert.Equal("", game.Problems);
        }
    }
}
