/*
 * Builds EvriNor charts, global-variable lists and tooltip lists in memory, round-trips most of
 * them through XML files in the temp folder, and checks lookups, walks and clones on the results.
 * Conversation() builds a new seven-node chart on each call, so the three tests using it can
 * change it freely. Link sets a link's endpoints and attaches it to its source node, which is how
 * every chart here gets its edges. The clone checks change or clear the copy, then assert the
 * original is unchanged, so any shared list or object would show up as a failure.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using EvriNor;
using EvriNor.FlowCharts;
using EvriNor.FlowCharts.Conversations;
using EvriNor.FlowCharts.Quests;
using EvriNor.GlobalVariables;
using EvriNor.Tools;
using Xunit;

namespace Tests
{
    /// <summary>EvriNor data models on charts and lists built here, saved to temp files.</summary>
    public class EvriNorTests
    {
        /// <summary>
        /// Happy's Description gives EnumDisplay a text that differs from the member name; Sad has
        /// none, so its name is expected as the text.
        /// </summary>
        public enum Mood { [Description("Very happy")] Happy, Sad }

        /// <summary>
        /// A new GUID per call gives each save its own file, so no two tests write to the same
        /// path.
        /// </summary>
        static string TempFile() { return Path.Combine(Path.GetTempPath(), "EvriNorTests-" + Guid.NewGuid().ToString("N") + ".xml"); }

        /// <summary>
        /// The target is only an ID; the link is stored on the source node, so each node's Links
        /// holds its outgoing edges.
        /// </summary>
        static void Link(FlowChartNode from, FlowChartLink link, int to)
        {
            link.FromNodeID = from.NodeID;
            link.ToNodeID = to;
            from.Links.Add(link);
        }

        // 0 links to 1 and 2, both lead to PlayFirst bank 3 (children 4, 5), and the bank leads to 6.
        static ConversationData Conversation()
        {
            var data = new ConversationData();
            // Children 4 and 5 are recorded both ways: in the bank's ChildNodeIDs and through each
            // child's ContainerNodeID of 3.
            var bank = new BankNode { NodeID = 3 };
            bank.ChildNodeIDs.AddRange(new[] { 4, 5 });
            data.Nodes.AddRange(new FlowChartNode[] { new TalkNode { NodeID = 0 }, new PlayerResponseNode { NodeID = 1 }, new PlayerResponseNode { NodeID = 2 },
                bank, new TalkNode { NodeID = 4, ContainerNodeID = 3 }, new TalkNode { NodeID = 5, ContainerNodeID = 3 }, new ChatterNode { NodeID = 6 } });
            // Each pair is from, to; nodes 4 and 5 get no links and are reached only as bank
            // children.
            foreach (var pair in new[] { new[] { 0, 1 }, new[] { 0, 2 }, new[] { 1, 3 }, new[] { 2, 3 }, new[] { 3, 6 } })
                Link(data.GetNodeByID(pair[0]), new DialogueLink(), pair[1]);
            // Node 2 gets an exit script and a two-part condition whose second part is a nested
            // expression, for the clone and lookup checks.
            var leave = data.GetNodeByID(2);
            leave.OnExitScripts.Add(new ScriptCall { Data = new ScriptCallData { FullName = "Quest.GiveGold" } });
            var nested = new ConditionalExpression();
            nested.Components.Add(new ConditionalCall { Data = new ScriptCallData { FullName = "World.IsNight" } });
            leave.Conditionals.Components.Add(new ConditionalCall { Data = new ScriptCallData { FullName = "Player.HasGold" } });
            leave.Conditionals.Components.Add(nested);
            return data;
        }

        [Fact]
        public void Conversation_SaveLoadLookupAndClone()
        {
            string file = TempFile();
            // Going through a file means the checks below also cover that concrete node and link
            // types survive the round trip.
            ConversationData.Save(Conversation(), file);
            ConversationData data = ConversationData.Load(file);

            Assert.Equal(new[] { "TalkNode", "PlayerResponseNode", "PlayerResponseNode", "BankNode", "TalkNode", "TalkNode", "ChatterNode" },
                data.Nodes.Select(n => n.GetType().Name));
            // After Load, each ClassExtender must point back at the loaded object that owns it.
            Assert.Same(data, data.ClassExtender.SourceObject);
            Assert.All(data.Nodes, n => Assert.Same(n, n.ClassExtender.SourceObject));
            Assert.All(data.Nodes.SelectMany(n => n.Links), l => { Assert.IsType<DialogueLink>(l); Assert.Same(l, l.ClassExtender.SourceObject); });
            Assert.Equal(new[] { 4, 5 }, ((BankNode)data.GetNodeByID(3)).ChildNodeIDs);
            // Digs to the nested expression's first call to show that nesting is kept by the round
            // trip.
            Assert.Equal("World.IsNight", ((ConditionalCall)((ConditionalExpression)data.GetNodeByID(2).Conditionals.Components[1]).Components[0]).Data.FullName);
            Assert.Null(data.GetNodeByID(9));
            // The expected order lists 3>6 twice, once after each path into the bank, following
            // node 0's links depth-first.
            Assert.Equal("0>1 1>3 3>6 0>2 2>3 3>6", string.Join(" ", data.GetAllLinks().Select(l => l.FromNodeID + ">" + l.ToNodeID)));

            // Removing a node and clearing links on the clone must leave the loaded chart with
            // seven nodes and node 1 with its one link.
            var clone = (ConversationData)data.Clone();
            clone.Nodes.RemoveAt(0);
            clone.GetNodeByID(1).Links.Clear();
            Assert.Equal(7, data.Nodes.Count);
            Assert.Single(data.GetNodeByID(1).Links);
        }

        [Fact]
        public void ConversationWalks_ListEachNodeOnceAndSplitRuns()
        {
            ConversationData data = Conversation();
            // A SortedDictionary keyed by NodeID hands the walks their table in ID order.
            var table = new SortedDictionary<int, FlowChartNode>(data.Nodes.ToDictionary(n => n.NodeID));

            // The bank is reached from 1 and from 2; its children are listed once.
            Assert.Equal("0 1<0 4<1 5<4 6<4 2<0", string.Join(" ", Examples.EvriNorExample.DepthOrder(table)));
            // Only nodes reached by links are expected, so bank children 4 and 5 are absent: 0,
            // then 1 and 2, then 3, then 6.
            Assert.Equal(new[] { 0, 1, 2, 3, 6 }, Examples.EvriNorExample.LevelOrder(table));

            // Each run is written as its ResetNode ID, a star if IsStartNode, a colon and its node
            // IDs; for example the second run, reset at 4, holds only 6.
            Assert.Equal(new[] { "0*:1 4 5", "4:6", "0*:2" }, data.GenerateNodeRuns().Select(r =>
                r.ResetNode.NodeID + (r.IsStartNode ? "*" : "") + ":" + string.Join(" ", r.Nodes.Select(n => n.NodeID))));
            // An empty chart yields no runs and an empty table no levels, without throwing.
            Assert.Empty(new ConversationData().GenerateNodeRuns());
            Assert.Empty(Examples.EvriNorExample.LevelOrder(new SortedDictionary<int, FlowChartNode>()));

            // Node 3 has two predecessors, 1 and 2; the expected answer is 1, whose link comes
            // first.
            Assert.Equal(1, data.GetPrecedingNodeID(3));
            Assert.Equal(3, data.GetPrecedingNodeID(6));
            // The root has no predecessor and gets INVALID_NODE_ID.
            Assert.Equal(FlowChartNode.INVALID_NODE_ID, data.GetPrecedingNodeID(0));
        }

        [Fact]
        public void NodeModel_CloneScriptsAndConditions()
        {
            var leave = (PlayerResponseNode)Conversation().GetNodeByID(2);
            // Added before cloning so the clone has one entry to clear.
            leave.ExcludedSpeakerClasses.Add(Guid.NewGuid());
            var clone = (PlayerResponseNode)leave.Clone();
            // The later checks on leave (HasScript Quest.GiveGold, HasConditional Player.HasGold
            // and World.IsNight, the single GUID) fail if any of these edits reached the original.
            clone.OnExitScripts[0].Data.FullName = "Quest.TakeGold";
            ((ConditionalCall)clone.Conditionals.Components[0]).Data.FullName = "Player.IsPoor";
            clone.OnExitScripts.Clear();
            clone.ExcludedSpeakerClasses.Clear();
            ((ConditionalExpression)clone.Conditionals.Components[1]).Components.Clear();
            Assert.Same(clone, clone.ClassExtender.SourceObject);
            Assert.Single(leave.ExcludedSpeakerClasses);

            Assert.True(leave.HasScripts);
            Assert.True(leave.HasScript("Quest.GiveGold"));
            // Script names are expected to match case-sensitively.
            Assert.False(leave.HasScript("quest.givegold"));
            Assert.True(leave.HasConditional("World.IsNight") && leave.HasConditional("Player.HasGold"));
            // Quest.GiveGold is an exit script, not a condition, so HasConditional must not find
            // it.
            Assert.False(leave.HasConditional("Quest.GiveGold"));

            var nested = (ConditionalExpression)leave.Conditionals.Components[1];
            // FindMatchingExpression maps an expression in leave to the one at the same place in
            // the clone, the root included; an expression not in leave gives null.
            Assert.Same(clone.Conditionals.Components[1], leave.FindMatchingExpression(nested, clone));
            Assert.Same(clone.Conditionals, leave.FindMatchingExpression(leave.Conditionals, clone));
            Assert.Null(leave.FindMatchingExpression(new ConditionalExpression(), clone));

            var expression = (ConditionalExpression)leave.Conditionals.Clone();
            var calls = new List<ScriptCallData>();
            expression.GetAllScriptCalls(calls);
            // The top-level call comes first, then the call inside the nested expression.
            Assert.Equal(new[] { "Player.HasGold", "World.IsNight" }, calls.Select(c => c.FullName));
            // The expected strings differ only by the bool: true adds And, false leaves a trailing
            // space.
            Assert.Equal("() And", expression.GetDisplayString(true));
            Assert.Equal("() ", expression.GetDisplayString(false));
        }

        [Fact]
        public void Quests_EventsEndStatesAndSavedChart()
        {
            var location = new QuestEventLocation { EventID = 1, DisplayName = "Gate", TriggerObject = "T1" };
            var copy = new QuestEventLocation();
            // Copy fills an existing object; ToString is expected as ID, a dash, the name, then
            // the trigger in brackets.
            copy.Copy(location);
            Assert.Equal("1 - Gate(T1)", copy.ToString());
            Assert.Equal("2 - Lever(L1)", new QuestEventInteract { EventID = 2, DisplayName = "Lever", Object = "L1" }.Clone().ToString());
            // The variable name and value both appear in brackets in the expected text, and
            // EventType is read through the base QuestEvent.
            var global = (QuestEvent)new QuestEventGlobalVariable { EventID = 5, DisplayName = "Door", VariableName = "DoorOpen", VariableValue = 1 }.Clone();
            Assert.Equal("5 - Door(DoorOpen, 1)", global.ToString());
            Assert.Equal(QuestEventType.GlobalVariable, global.EventType);
            var end = new QuestEndState { EndStateID = 5, DisplayName = "Won", PackageID = 3 };
            var endCopy = new QuestEndState();
            endCopy.Copy(end);
            // One string checks three things: Copy's ToString, that PackageID was copied, and
            // Clone's ToString.
            Assert.Equal("5 - Won 3 | 5 - Won", endCopy + " " + endCopy.PackageID + " | " + end.Clone());

            var chart = new FlowChartData { ClassExtender = new ClassExtender() };
            chart.Nodes.AddRange(new FlowChartNode[] { new QuestNode { NodeID = 0 }, new ObjectiveNode { NodeID = 1 }, new ConditionalNode { NodeID = 2 },
                new EndStateNode { NodeID = 3, EndStateID = 5, Failed = true } });
            // Only the objective's link sets RequiredToExitObjective, so after loading it can be
            // told apart from the others.
            Link(chart.Nodes[0], new QuestLink(), 1);
            Link(chart.Nodes[1], new QuestLink { RequiredToExitObjective = true }, 2);
            Link(chart.Nodes[2], new QuestLink(), 3);
            string file = TempFile();
            FlowChartData.Save(chart, file);
            FlowChartData loaded = FlowChartData.Load(file);

            // NodeType must match each node's class after Load.
            Assert.Equal(new[] { FlowChartNodeType.Quest, FlowChartNodeType.Objective, FlowChartNodeType.Conditional, FlowChartNodeType.EndState },
                loaded.Nodes.Select(n => n.NodeType).ToArray());
            var endNode = (EndStateNode)loaded.GetNodeByID(3);
            Assert.True(endNode.Failed);
            Assert.Equal(5, endNode.EndStateID);
            Assert.True(((QuestLink)loaded.GetNodeByID(1).Links[0]).RequiredToExitObjective);
            Assert.False(((QuestLink)loaded.GetNodeByID(2).Links[0]).RequiredToExitObjective);
            Assert.Same(loaded.GetNodeByID(2), loaded.GetNodeByID(2).ClassExtender.SourceObject);
        }

        [Fact]
        public void GlobalVariables_SaveLoadLookupPathsAndClone()
        {
            var data = new GlobalVariablesData();
            // Stored paths don't match the parent chain, and UpdateFolderPaths is expected to
            // rebuild them from ParentGuid links, Quests at the root.
            var quests = new GlobalVariablesData.Folder { Guid = Guid.NewGuid(), Path = @"Old\Quests" };
            var main = new GlobalVariablesData.Folder { Guid = Guid.NewGuid(), ParentGuid = quests.Guid, Path = @"Old\Main" };
            var side = new GlobalVariablesData.Folder { Guid = Guid.NewGuid(), ParentGuid = main.Guid, Path = "Side" };
            data.Folders.AddRange(new[] { quests, main, side });
            data.GlobalVariables.Add(new GlobalVariablesData.GlobalVariable { Tag = "Gold", FolderGuid = main.Guid, InitialValue = 100 });
            // Gold_02 is taken, so the next unique tag for gold is expected to be gold_03.
            data.GlobalVariables.Add(new GlobalVariablesData.GlobalVariable { Tag = "Gold_02", FolderGuid = main.Guid });
            string file = TempFile();
            GlobalVariablesData.Save(data, file);
            GlobalVariablesData loaded = GlobalVariablesData.Load(file);

            // Tag lookup ignores case: GOLD finds Gold.
            Assert.Equal(100, loaded.GetGlobalVariable("GOLD").InitialValue);
            Assert.Null(loaded.GetGlobalVariable("Silver"));
            // The suffix keeps the requested text's case and skips the taken _02; a free tag comes
            // back unchanged.
            Assert.Equal("gold_03", loaded.GetUniqueTag("gold"));
            Assert.Equal("Silver", loaded.GetUniqueTag("Silver"));
            // An existing variable counts as unique against itself; a new one tagged gold does
            // not, since Gold exists.
            Assert.True(loaded.IsTagUnique(loaded.GlobalVariables[0]));
            Assert.False(loaded.IsTagUnique(new GlobalVariablesData.GlobalVariable { Tag = "gold" }));
            loaded.UpdateFolderPaths();
            // Each expected path joins the last segment of each folder's old path along its
            // ParentGuid chain, so Old\Main under Old\Quests becomes Quests\Main.
            Assert.Equal(new[] { "Quests", @"Quests\Main", @"Quests\Main\Side" }, loaded.Folders.Select(f => f.Path));

            // Renaming the clone's variable must leave the loaded tags as they were.
            var clone = (GlobalVariablesData)loaded.Clone();
            clone.GlobalVariables[0].Tag = "Silver";
            Assert.Equal(3, clone.Folders.Count);
            Assert.Equal(3, loaded.Folders.Count);
            Assert.Equal(new[] { "Gold", "Gold_02" }, loaded.GlobalVariables.Select(g => g.Tag));
        }

        [Fact]
        public void UserTooltips_SaveLoadLookupSortAndClone()
        {
            var data = new UserTooltipData();
            data.UserTooltips.Add(new UserTooltipData.UserTooltip("Game.Units.Soldier", "Health", "Hit points"));
            // Two entries share the Archer class, so Sort has to order by variable name within a
            // class.
            data.UserTooltips.Add(new UserTooltipData.UserTooltip("Game.Units.Archer", "Range", "Shot distance"));
            data.UserTooltips.Add(new UserTooltipData.UserTooltip("Game.Units.Archer", "Ammo", "Arrows"));
            string file = TempFile();
            UserTooltipData.Save(data, file);
            UserTooltipData loaded = UserTooltipData.Load(file);

            Assert.Equal("Hit points", loaded.GetTooltip("Game.Units.Soldier", "Health").Text);
            // Class names are expected to match case-sensitively, unlike global-variable tags.
            Assert.Null(loaded.GetTooltip("game.units.soldier", "Health"));
            loaded.Sort();
            // Expected order is by class, then variable; DisplayClassName is expected to be the
            // last part of the class path.
            Assert.Equal(new[] { "Archer.Ammo", "Archer.Range", "Soldier.Health" }, loaded.UserTooltips.Select(t => t.DisplayClassName + "." + t.VariableName));

            var clone = (UserTooltipData)loaded.Clone();
            // After Sort, entry 0 is the Ammo tooltip, so the later Arrows check shows the clone's
            // edit did not reach the original.
            clone.UserTooltips[0].Text = "changed";
            Assert.Equal(3, clone.UserTooltips.Count);
            Assert.Equal(3, loaded.UserTooltips.Count);
            Assert.Equal("Arrows", loaded.UserTooltips[0].Text);
        }

        [Fact]
        public void EnumDisplay_ConvertsBothWays()
        {
            // ConvertTo gives the Description text where there is one and the member name
            // otherwise; ConvertStringToEnum reverses it and throws ArgumentException on unknown
            // text.
            var display = new EnumDisplay(typeof(Mood));
            Assert.Equal("Very happy", display.ConvertTo(null, null, Mood.Happy, typeof(string)));
            Assert.Equal("Sad", display.ConvertTo(null, null, Mood.Sad, typeof(string)));
            Assert.Equal(Mood.Happy, EnumDisplay.ConvertStringToEnum(typeof(Mood), "Very happy"));
            Assert.Equal(Mood.Sad, display.ConvertFrom(null, null, "Sad"));
            Assert.Throws<ArgumentException>(() => EnumDisplay.ConvertStringToEnum(typeof(Mood), "Angry"));
        }

        [Fact]
        public void Alert_CloneAndDisplayString()
        {
            // DisplayString is expected as the upper-cased assignee, the status (Open for a new
            // alert), then the notes; only the clone's notes change.
            var alert = new Alert { AssignedTo = "Dana", Notes = "Too long" };
            var clone = (Alert)alert.Clone();
            clone.Notes = "Fixed";
            Assert.Equal("DANA (Open) - Too long", alert.DisplayString);
            Assert.Equal("DANA (Open) - Fixed", clone.DisplayString);
        }
    }
}
