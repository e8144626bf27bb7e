/*
 * Builds the crew window and the HUD's workplace groups panel as Unity UI objects. Button clicks
 * and hovers are bound to methods named on the game's own components, and the built parts are
 * handed to those components through Set under their field names. Every sailor entry and item slot
 * comes from the shared SailorEntry and ItemSlot helpers, so they all get the same button,
 * portrait, drag and tooltip wiring. The size of each workplace's entry list comes from the ship's
 * workplaces through MaxWorkers, and the equipment slots come from the saved player ship or a
 * fixed fallback. The panel's group tasks come from GroupTasks, which crosses the kitchen's and
 * the blacksmith station's task lists with the task and resource data in _resourcer.
 */
using System.Collections.Generic;
using System.Linq;
using Crew.View;
using Encounters;
using Sailors;
using SaveSystem;
using ShipResources;
using Tasks;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Workplaces;

namespace Start
{
    // The crew window (a group per workplace, the idle and the sick sailors, the ship's equipment slots) and the
    // workplace groups panel of the HUD with their group tasks.
    internal sealed partial class GuiBuilder
    {
        /// <summary>
        /// Takes the first ship workplace whose params carry this ID and returns its
        /// MaxWorkersCount. When no such workplace exists it returns 1, so the crew window still
        /// shows one entry for it. For example, Riggers with MaxWorkersCount 3 yields the entries
        /// Riggers1, Riggers2 and Riggers3.
        /// </summary>
        private int MaxWorkers(WorkplaceID id) =>
            _shipWorkplaces.FirstOrDefault(w => w.WorkplaceParams != null && w.WorkplaceParams.WorkplaceID == id)?.WorkplaceParams.MaxWorkersCount ?? 1;

        // A sailor's entry: its text shows the key attribute and the entry takes the sailor's name; click opens the sailor's
        // card (or assigns the best idle sailor), the portrait drags the sailor to another entry.
        private static T SailorEntry<T>(T entry) where T : GUISailorInteractable
        {
            var button = entry.Add<Button>();
            entry.Add<GuiCalls>();
            // The text is the button's target graphic, so the button's colour transitions play on
            // the text and not on an image.
            TextMeshProUGUI value = entry.Add<TextMeshProUGUI>();
            button.targetGraphic = value;
            // The portrait fills the entry. Its DragnDrop is given the entry's game object as the
            // thing that is dragged, so grabbing the portrait moves the whole entry.
            var portrait = Build.AddUi<GUISailorPortrait>("Portrait", entry.transform);
            Gui.Fill(portrait);
            portrait.Add<Image>();
            portrait.Add<DragnDrop.DragnDrop>().Set("_objectWithDraggable", entry.gameObject);
            // Moving the tooltip to the first sibling puts it behind the portrait and the text,
            // because Unity UI draws later children on top.
            Gui.Tooltip("SailorTooltip", entry.transform).transform.SetAsFirstSibling();
            entry.Set("_skillValue", value).Set("_guiSailorPortrait", portrait);
            // Both hover enter and hover exit name ToggleHighlight; OnHover tells them apart only
            // through the trailing true and false values.
            button.OnClick(entry, nameof(GUISailorInteractable.AssignWorkerClick))
                .OnHover(entry, nameof(GUISailorInteractable.ToggleHighlight), nameof(GUISailorInteractable.ToggleHighlight), true, false);
            return Gui.Fill(entry);
        }

        /// <summary>
        /// Makes a fresh entry object under the given parent.
        /// </summary>
        private static T SailorEntry<T>(string name, Transform parent) where T : GUISailorInteractable => SailorEntry(Build.AddUi<T>(name, parent));

        /// <summary>
        /// Builds the entry on an object from Gui.Prefab rather than under a parent. The crew view
        /// and the post-battle report receive these as templates for the lists they fill.
        /// </summary>
        private static T SailorPrefab<T>(string name) where T : GUISailorInteractable => SailorEntry(Gui.Prefab<T>(name, false));

        /// <summary>
        /// Gives any component a clickable image and routes the click to the slot's own method
        /// named by onClick. Equipment slots, encounter item slots, group tasks and workplace
        /// groups all share this setup.
        /// </summary>
        private static T ItemSlot<T>(T slot, string onClick) where T : Component
        {
            Button button = slot.Add<Button>();
            button.targetGraphic = slot.Add<Image>();
            slot.Add<GuiCalls>();
            button.OnClick(slot, onClick);
            return Gui.Fill(slot);
        }

        private void BuildCrewView()
        {
            // The screen is kept in _crewView so the other builders can reach it.
            var c = _crewView = Gui.Screen<CrewView>("CrewView", _root, false, true);
            Transform t = c.transform;
            Gui.Button("CrewBackground", t).OnClick(c, nameof(CrewView.OnBGClick));
            Close(c, "CloseCrewButton");

            // Builds one group panel with a label. For every workplace ID in it, the group gets as
            // many entries as MaxWorkers allows, named after the ID plus a 1-based index. The
            // cannon groups take three IDs each, so a group can hold several workplace
            // collections.
            CrewGroup Group(string name, string label, params WorkplaceID[] workplaces)
            {
                var group = Build.AddUi<CrewGroup>(name, t);
                Build.Text(name + "Label", group.transform, label);
                group.Set("_guiWorkplacesWorkersCollection", workplaces.Select(id =>
                {
                    // Marines entries are GUISailorMarine and get their two item slots from Marine
                    // before SailorEntry runs. Every other workplace gets a plain
                    // GUISailorInteractable.
                    var entries = Enumerable.Range(1, MaxWorkers(id))
                        .Select(i => (GUISailorInteractable)(id == WorkplaceID.Marines
                            ? SailorEntry(Marine(Build.AddUi<GUISailorMarine>($"{id}{i}", group.transform)))
                            : SailorEntry<GUISailorInteractable>($"{id}{i}", group.transform)))
                        .ToArray();
                    // The per-workplace collections are plain objects made with new, not
                    // components, and carry the workplace ID beside its entries.
                    return new GUIAssignGroupWorkplaceWorkers().Set("_workplaceID", id).Set("_workersEntries", entries);
                }).ToArray());
                return group;
            }

            GUISailorMarine Marine(GUISailorMarine marine)
            {
                marine.Set("_itemFirst", ItemSlot(Build.AddUi<GUIEncounterItemSlot>("FirstItem", marine.transform), nameof(GUIEncounterItemSlot.OnLeftClick)))
                    .Set("_itemSecond", ItemSlot(Build.AddUi<GUIEncounterItemSlot>("SecondItem", marine.transform), nameof(GUIEncounterItemSlot.OnLeftClick)));
                return marine;
            }

            // The infirmary template gets a herb button with click and hover calls, the herb's
            // image and tooltip, and red and green colours for dying and healing.
            var infirmary = Gui.Prefab<GUISailorInfirmary>("SickSailor", false);
            Button herb = Gui.Button("HerbButton", infirmary.transform).OnClick(infirmary, nameof(GUISailorInfirmary.NaHerb))
                .OnHover(infirmary, nameof(GUISailorInfirmary.OnHover), nameof(GUISailorInfirmary.UnHover));
            infirmary.Set("_herb", herb.GetComponent<Image>()).Set("_tooltipHerb", Gui.TooltipOn(herb))
                .Set("_dyingColor", Color.red).Set("_healingColor", Color.green);
            // SailorEntry runs after the herb button is added, so the sick sailor also gets the
            // same button, text, portrait and tooltip as every other entry.
            SailorEntry(infirmary);

            // The equipment selection panel is a template with its own CanvasGroup, and it carries
            // a template slot whose click goes to OnLeftClick.
            var itemsPanel = Gui.Prefab<GUIShipEquipmentItemsSelectionPanel>("ItemsSelection", false);
            CanvasGroup itemsPanelGroup = itemsPanel.Add<CanvasGroup>();
            itemsPanel.Set("_canvasGroup", itemsPanelGroup).Set("VisualsRect", (RectTransform)itemsPanel.transform)
                .Set("_itemSlotPrefab", ItemSlot(Gui.Prefab<GUIShipEquipmentItemSlot>("EquipmentItem", false), nameof(GUIShipEquipmentItemSlot.OnLeftClick)));
            Gui.Fill(itemsPanel);

            // Unlike the equipment panel, the expedition items panel is built once as a child of
            // the crew view.
            var expeditionItems = Gui.Panel<GUIEncountersItemsSelectionPanel>("ExpeditionItemsSelection", t, false);
            expeditionItems.Set("_itemSlotPrefab", ItemSlot(Gui.Prefab<GUIEncounterItemSlot>("ExpeditionItem", false), nameof(GUIEncounterItemSlot.OnLeftClick)));
            Gui.Fill(expeditionItems);

            // Four filter buttons, each passing its index to OnButtonClicked: 0 for Sum, 1 for
            // Fitness, 2 for Combat and 3 for Perception. Each button's two sprites come from
            // Build.BlankSprite, named after the filter plus On or Off.
            var filters = Build.AddUi<FitlerButtonsManager>("CrewFilters", t);
            filters.Set("_filterButtons", new[] { "Sum", "Fitness", "Combat", "Perception" }.Select((name, i) =>
            {
                Button button = Gui.Button($"Filter{name}Button", filters.transform, name).OnClick(filters, nameof(FitlerButtonsManager.OnButtonClicked), i);
                return new FitlerButtonsManager.FilterButton
                {
                    ImageRef = button.GetComponent<Image>(), ActiveSprite = Build.BlankSprite(name + "On"), InactiveSprite = Build.BlankSprite(name + "Off"),
                };
            }).ToList());

            // The slots root is made here, ahead of the slot groups built below, so that every
            // equipment slot can be parented under it.
            RectTransform slotsRoot = Gui.Rect("EquipmentSlots", t);
            c.Set("_playerShipName", Build.Text("CrewShipName", t));
            Build.Text("CaptainLabel", t, "Captain");
            // The captain is a single entry. Every crew group below is labelled with its
            // player-facing name, such as "Galley" for the kitchen.
            c.Set("_captain", SailorEntry<GUISailorInteractable>("Captain", t))
                .Set("_riggers", Group("Riggers", "Riggers", WorkplaceID.Riggers))
                .Set("_helm", Group("Helm", "Helm", WorkplaceID.SteeringWheelControlling))
                .Set("_blackSmith", Group("Blacksmith", "Blacksmith", WorkplaceID.BlacksmithStation))
                .Set("_cook", Group("Cook", "Galley", WorkplaceID.Kitchen))
                .Set("_leftCannons", Group("LeftCannons", "Port guns", WorkplaceID.CannonLeft1, WorkplaceID.CannonLeft2, WorkplaceID.CannonLeft3))
                .Set("_rightCannons", Group("RightCannons", "Starboard guns", WorkplaceID.CannonRight1, WorkplaceID.CannonRight2, WorkplaceID.CannonRight3))
                .Set("_marines", Group("Marines", "Landing party", WorkplaceID.Marines));
            // The idle and sick lists each get a root with its label inside it; the crew view
            // fills these roots with copies of the templates.
            RectTransform idle = Gui.Rect("IdleSailors", t);
            Build.Text("IdleSailorsLabel", idle, "Idle sailors");
            RectTransform sick = Gui.Rect("SickSailors", t);
            Build.Text("SickSailorsLabel", sick, "Sick and wounded");
            // Each equipment slot group covers one assignment and holds as many slots as
            // EquipmentSlots gives it, named like "CannonsSlot1". With the fallback that makes 6
            // cannon, 3 decoration and 1 halt slot.
            c.Set("_filterButtons", filters)
                .Set("_loafersRoot", idle)
                .Set("_sickSailorsRoot", sick)
                .Set("_guiSailorCrewGroupPrefab", SailorPrefab<GUISailorInteractable>("CrewSailor"))
                .Set("_guiSailorLoaferPrefab", SailorPrefab<GUISailorInteractable>("IdleSailor"))
                .Set("_guiSailorInfirmaryPrefab", infirmary)
                .Set("_itemsSelectionPanelPrefab", itemsPanel)
                .Set("_itemsSelectionPanelsRoot", Gui.Rect("ItemsSelectionPanels", t))
                .Set("_encountersItemsSelectionPanel", expeditionItems)
                .Set("_itemsSlotsGroups", EquipmentSlots().Select(pair => new GUIShipEquipmentItemsSlotsGroup().Set("_itemAssignmentID", pair.Key)
                    .Set("_itemSlots", Enumerable.Range(1, pair.Value)
                        .Select(i => ItemSlot(Build.AddUi<GUIShipEquipmentItemSlot>($"{pair.Key}Slot{i}", slotsRoot), nameof(GUIShipEquipmentItemSlot.OnLeftClick)))
                        .ToList())).ToList());
            Gui.Fill(c);
        }

        // The ship's equipment slots per assignment, as many as the player's ship data holds (the ship preset gives them).
        private static Dictionary<ItemAssignmentID, int> EquipmentSlots()
        {
            // Each null-conditional step gives up quietly: a missing GameState, no PlayerShip
            // among its saveable entities, or a null value all leave ship null and lead to the
            // fallback.
            var ship = Object.FindObjectOfType<GameState>()?.SaveableEntities.OfType<PlayerShip>().FirstOrDefault()?.ShipData.ShipEquipmentItemsIDs.Value;
            // An array position doubles as the assignment ID, and empty or null positions are
            // dropped. For example, [6 items, null, 1 item] becomes {0: 6, 2: 1}.
            if (ship != null)
                return Enumerable.Range(0, ship.Length).Where(i => ship[i] != null && ship[i].Count > 0).ToDictionary(i => (ItemAssignmentID)i, i => ship[i].Count);
            return new Dictionary<ItemAssignmentID, int> { [ItemAssignmentID.Cannons] = 6, [ItemAssignmentID.Decoration] = 3, [ItemAssignmentID.Halt] = 1 };
        }

        // The workplace groups along the bottom: hover shows the group's tasks, a click on a task sets it, a click on the group
        // repeats it once more.
        private void BuildWorkplacesPanel()
        {
            // Builds the bottom HUD panel. It shows at once, unlike the crew window, because its
            // Gui.Screen call passes true.
            var p = Gui.Screen<WorkplacesPanelGUI>("WorkplacesPanel", _root, true);
            Transform t = p.transform;
            Gui.Button("ReturnCameraButton", t).OnClick(p, nameof(WorkplacesPanelGUI.OnReturnMainCameraClick));
            Gui.Button("ToggleResourcesButton", t).OnClick(p, nameof(WorkplacesPanelGUI.ToggleResources));

            // The task entry template gets a CanvasGroup, an indexed name, and click and hover
            // calls through ItemSlot.
            var taskEntry = Gui.Prefab<WorkplaceGroupTaskGUI>("GroupTask", false);
            taskEntry.Set("_canvasGroup", taskEntry.Add<CanvasGroup>());
            GuiIndexedName.Add(taskEntry);
            ItemSlot(taskEntry, nameof(WorkplaceGroupTaskGUI.OnClick))
                .OnHover(taskEntry, nameof(WorkplaceGroupTaskGUI.OnHover), nameof(WorkplaceGroupTaskGUI.UnHover));
            // The tasks list template holds the task entry template and reacts to hover itself, so
            // the list can stay open while the pointer is over it.
            var tasksList = Gui.Prefab<WorkplaceGroupTasksListGUI>("GroupTasks", false);
            tasksList.Set("_canvasGroup", tasksList.Add<CanvasGroup>()).Set("_groupTaskPrefab", taskEntry)
                .OnHover(tasksList, nameof(WorkplaceGroupTasksListGUI.OnHover), nameof(WorkplaceGroupTasksListGUI.UnHover));
            Gui.Fill(tasksList);

            // The task info template holds two problem texts, a name and a description. It also
            // holds four arrays of three ingredient parts, so position i in each array belongs to
            // the same ingredient row.
            var info = Gui.Prefab<WorkplaceGroupTaskInfo>("GroupTaskInfo", false);
            CanvasGroup infoGroup = info.Add<CanvasGroup>();
            info.Set("_canvasGroup", infoGroup)
                .Set("_noWorkersProblemRoot", Build.Text("NoWorkersProblem", info.transform, "No free worker").gameObject)
                .Set("_noResourcesProblemRoot", Build.Text("NoResourcesProblem", info.transform, "Not enough resources").gameObject)
                .Set("_taskName", Build.Text("GroupTaskName", info.transform)).Set("_taskDescription", Build.Text("GroupTaskDescription", info.transform))
                .Set("_craftIngredientsInProgress", Enumerable.Range(1, 3).Select(i => Gui.Fill(Build.AddUi<GuiWorkplaceItemInProgress>("Ingredient" + i, info.transform))).ToArray())
                .Set("_craftIngredientsNames", Enumerable.Range(1, 3).Select(i => Build.Text("IngredientName" + i, info.transform)).ToArray())
                .Set("_craftIngredientsIcons", Enumerable.Range(1, 3).Select(i => Gui.Image("IngredientIcon" + i, info.transform)).ToArray())
                .Set("_craftIngredientsAmountsText", Enumerable.Range(1, 3).Select(i => Build.Text("IngredientAmount" + i, info.transform)).ToArray());
            Gui.Fill(info);

            // One group widget is made per group in the collection, which means only Cook and
            // Blacksmith appear, even when a group has no tasks.
            WorkplacesGroupsTasksCollection collection = GroupTasks();
            p.Set("_groupsTasksCollection", collection)
                .Set("_workplaceGroups", collection.WorkplaceGroupTasks.Select(g =>
                {
                    // Every object name starts with the group type, as in "CookGroup" and
                    // "CookGroupLessButton", which keeps the two groups' children apart.
                    var group = Build.AddUi<WorkplaceGroupGUI>(g.WorkplaceGroupType + "Group", t);
                    // A left click goes through ItemSlot to OnClickLeft, while the "-" button
                    // calls OnClickRight.
                    ItemSlot(group, nameof(WorkplaceGroupGUI.OnClickLeft))
                        .OnHover(group, nameof(WorkplaceGroupGUI.OnHover), nameof(WorkplaceGroupGUI.UnHover));
                    Build.Text(g.WorkplaceGroupType + "GroupLabel", group.transform, g.WorkplaceGroupType.ToString());
                    Gui.Button(g.WorkplaceGroupType + "GroupLessButton", group.transform, "-").OnClick(group, nameof(WorkplaceGroupGUI.OnClickRight));
                    Gui.Button(g.WorkplaceGroupType + "GroupCameraButton", group.transform).OnClick(group, nameof(WorkplaceGroupGUI.OnSwitchCameraClick));
                    // Every group's camera button uses the FreeLook camera point.
                    group.Set("_workplaceGroupType", g.WorkplaceGroupType).Set("_cameraPointID", CameraControl.CameraPointID.FreeLook)
                        .Set("_taskRepeatTimesText", Build.Text(g.WorkplaceGroupType + "RepeatTimes", group.transform));
                    return Gui.Fill(group);
                }).ToArray())
                .Set("tasksListPrefab", tasksList).Set("_taskInfoPrefab", info)
                .Set("_taskInfoRoot", Gui.Rect("GroupTaskInfos", t));
            Gui.Fill(p);
        }

        // The group tasks of the cook and the blacksmith: one per production task that the ship's kitchen or station
        // can do and the data knows.
        private WorkplacesGroupsTasksCollection GroupTasks()
        {
            // Builds the group tasks for the cook and the blacksmith. Each one is created only
            // when the workplace lists the task, the table below maps it, the task data knows it,
            // and, for a crafting task, a resource of the crafted type exists.
            var collection = Build.Asset<WorkplacesGroupsTasksCollection>("WorkplacesGroupsTasks");
            // Each row pairs a group type with its workplace and a table from task ID to group
            // task ID. A task missing from the table never becomes a group task.
            var groups = new[]
            {
                (WorkplaceGroupType.Cook, WorkplaceID.Kitchen, new Dictionary<TaskID, WorkplaceGroupTaskID>
                {
                    [TaskID.CookBiscuit] = WorkplaceGroupTaskID.Cook_Biscuit, [TaskID.CookSaltedFish] = WorkplaceGroupTaskID.Cook_SaltedFish,
                    [TaskID.CookSaltedMeat] = WorkplaceGroupTaskID.Cook_SaltedMeat, [TaskID.CookFishSoup] = WorkplaceGroupTaskID.Cook_SoupFish,
                    [TaskID.CookMeatSoup] = WorkplaceGroupTaskID.Cook_SoupMeat,
                }),
                (WorkplaceGroupType.Blacksmith, WorkplaceID.BlacksmithStation, new Dictionary<TaskID, WorkplaceGroupTaskID>
                {
                    [TaskID.CraftArmor] = WorkplaceGroupTaskID.BS_CraftArmor, [TaskID.CraftAxe] = WorkplaceGroupTaskID.BS_CraftAxe,
                    [TaskID.CraftMusket] = WorkplaceGroupTaskID.BS_CraftMatchlock, [TaskID.CraftChainshot] = WorkplaceGroupTaskID.BS_CraftChainshot,
                    [TaskID.CraftCannonball] = WorkplaceGroupTaskID.BS_CraftRoundShot, [TaskID.CraftGrapeshot] = WorkplaceGroupTaskID.BS_CraftGrapeshot,
                    [TaskID.CraftSpear] = WorkplaceGroupTaskID.BS_Craft_Spear, [TaskID.CraftPickaxe] = WorkplaceGroupTaskID.BS_Craft_Pickaxe,
                    [TaskID.CraftHarpoon] = WorkplaceGroupTaskID.BS_Craft_Harpoon, [TaskID.CraftSword] = WorkplaceGroupTaskID.BS_Craft_Sword,
                    [TaskID.CraftFlintlock] = WorkplaceGroupTaskID.BS_Craft_Flintlock, [TaskID.CraftSplittingAxe] = WorkplaceGroupTaskID.BS_Craft_SplittingAxe,
                }),
            };
            foreach ((WorkplaceGroupType type, WorkplaceID workplaceID, Dictionary<TaskID, WorkplaceGroupTaskID> tasks) in groups)
            {
                var group = new WorkplaceGroupTasks(type);
                // When the ship has no such workplace, an empty task list is used, so the group is
                // still added but with no tasks.
                Workplace workplace = _shipWorkplaces.FirstOrDefault(w => w.WorkplaceParams != null && w.WorkplaceParams.WorkplaceID == workplaceID);
                foreach (TaskID taskID in workplace?.WorkplaceParams.TasksCollection ?? new TaskID[0])
                {
                    // With no _resourcer, the task is null and is skipped by the check below.
                    TaskParams task = _resourcer?.TasksCollection.Tasks.Find(x => x.TaskID == taskID);
                    // A crafting task is dropped when no resource has an InteractableObjectType
                    // equal to its ResourceCraftID. For example, CraftSword from the station,
                    // present in the table and the data, is skipped if no resource has its craft
                    // type.
                    if (!tasks.ContainsKey(taskID) || task == null
                        || task.Craft && _resourcer.ResourcesCollection.Resources.All(r => r.InteractableObjectType != task.ResourceCraftID))
                        continue;
                    // Each group task links to exactly one workplace task. Its name falls back to
                    // the task ID's text, its description is empty, and it has no stat effects and
                    // no resources to spend.
                    group.WorkplaceGroupTaskParams.Add(new WorkplaceGroupTaskParams()
                        .Set("_tasksLinks", new[] { new WorkplaceGroupTasksLink().Set("_workplaceID", workplaceID).Set("_taskID", taskID) })
                        .Set("_taskNameTech", taskID.ToString()).Set("_taskName", task.TaskName ?? taskID.ToString()).Set("_taskDescription", "")
                        .Set("_taskIconSprite", Build.BlankSprite(taskID.ToString())).Set("_groupTaskID", tasks[taskID])
                        .Set("_groupTaskStatEffects", new GroupTaskStatEffect[0]).Set("_resourcesToSpend", new GroupTaskResourcesSpend[0]));
                }
                // The group is added even when it is empty, so the panel always gets both groups.
                collection.WorkplaceGroupTasks.Add(group);
            }
            return collection;
        }
    }
}
