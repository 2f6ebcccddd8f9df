/*
 * Builds a conversation chart in memory, saves it to a temp file, reloads it and then queries,
 * clones and walks the loaded copy. The later sections do the same kind of round trip for a quest
 * chart, global variables and user tooltips. After that it formats an enum through EnumDisplay and
 * clones an alert. Node IDs and the nodes' conditional components are set up in BuildConversation,
 * and the lookups in Run depend on that exact layout. The output prints what the library returns
 * rather than asserting it.
 */
using System;
using System.Collections;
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

namespace Examples
{
    /// <summary>Builds, saves and walks a conversation and a quest chart, then runs the global
    /// variable, tooltip, enum display and alert models on data made here.</summary>
    public static class EvriNorExample
    {
        public enum Mood
        {
            [Description("Very happy")] Happy,
            Sad
        }

        /// <summary>
        /// The file names are fixed, so each run overwrites the files from the last run.
        /// </summary>
        static string TempFile(string name) { return Path.Combine(Path.GetTempPath(), name); }

        /// <summary>
        /// Links refer to their target only by ID, so the target node does not need to exist yet
        /// when the link is made. Both ends are set, and the link is stored on the source node.
        /// </summary>
        static void Link(FlowChartNode from, FlowChartLink link, int to)
        {
            link.FromNodeID = from.NodeID;
            link.ToNodeID = to;
            from.Links.Add(link);
        }

        /// <summary>0 links to 1 and 2, both lead to bank 3 (children 4, 5) and the bank leads to 6.</summary>
        public static ConversationData BuildConversation()
        {
            var data = new ConversationData();
            var root = new TalkNode { NodeID = 0 };
            var ask = new PlayerResponseNode { NodeID = 1 };
            var leave = new PlayerResponseNode { NodeID = 2 };
            var bank = new BankNode { NodeID = 3 };
            // The container relationship is written on both sides: the bank lists 4 and 5, and
            // those two nodes name 3 as their ContainerNodeID.
            bank.ChildNodeIDs.AddRange(new[] { 4, 5 });
            var chatter = new ChatterNode { NodeID = 6 };
            data.Nodes.AddRange(new FlowChartNode[] { root, ask, leave, bank,
                new TalkNode { NodeID = 4, ContainerNodeID = 3 }, new TalkNode { NodeID = 5, ContainerNodeID = 3 }, chatter });
            Link(root, new DialogueLink(), 1);
            Link(root, new DialogueLink(), 2);
            Link(ask, new DialogueLink(), 3);
            Link(leave, new DialogueLink(), 3);
            Link(bank, new DialogueLink(), 6);
            // Run's HasScript check later looks for this script on node 1.
            ask.OnEnterScripts.Add(new ScriptCall { Data = new ScriptCallData { FullName = "Quest.GiveGold" } });
            // The nested expression is added as the second component of node 2's conditionals. Run
            // reads it back as Components[1] and searches for its World.IsNight call to see
            // whether HasConditional descends into nested blocks.
            var nested = new ConditionalExpression();
            nested.Components.Add(new ConditionalCall { Data = new ScriptCallData { FullName = "World.IsNight" } });
            leave.Conditionals.Components.Add(new ConditionalCall { Data = new ScriptCallData { FullName = "Player.HasGold" } });
            leave.Conditionals.Components.Add(nested);
            // One past the highest ID used here (6).
            data.NextNodeID = 7;
            return data;
        }

        public static void Run(string[] args)
        {
            // 1. Conversation chart: save, load, look up, clone.
            ConversationData conversation = BuildConversation();
            string convFile = TempFile("EvriNorConversation.xml");
            ConversationData.Save(conversation, convFile);
            ConversationData loaded = ConversationData.Load(convFile);
            // The last value tells whether the loaded chart's ClassExtender points back at the
            // chart itself.
            Console.WriteLine("Loaded conversation: {0} nodes ({1}), extender bound: {2}", loaded.Nodes.Count,
                string.Join(", ", loaded.Nodes.Select(n => n.GetType().Name + " " + n.NodeID)), loaded.ClassExtender.SourceObject == loaded);
            Console.WriteLine("GetNodeByID(3): {0}", loaded.GetNodeByID(3));
            Console.WriteLine("GetAllLinks: {0}", string.Join("; ", loaded.GetAllLinks()));
            var convClone = (ConversationData)loaded.Clone();
            // Removes by position from the clone only, so the source's count shows whether the two
            // share one node list.
            convClone.Nodes.RemoveAt(6);
            Console.WriteLine("Clone has {0} nodes, source keeps {1}", convClone.Nodes.Count, loaded.Nodes.Count);

            // 2. Walks.
            var table = new SortedDictionary<int, FlowChartNode>(loaded.Nodes.ToDictionary(n => n.NodeID));
            Console.WriteLine("Depth order (node<parent): {0}", string.Join(" ", DepthOrder(table)));
            Console.WriteLine("Level order: {0}", string.Join(" ", LevelOrder(table)));
            foreach (NodeRun run in loaded.GenerateNodeRuns())
                Console.WriteLine("Run from reset node {0}{1}: {2}", run.ResetNode.NodeID, run.IsStartNode ? " (start)" : "",
                    string.Join(" ", run.Nodes.Select(n => n.NodeID)));
            // The same call on a chart with no nodes shows what an empty input returns.
            Console.WriteLine("Runs of an empty conversation: {0}", new ConversationData().GenerateNodeRuns().Count);
            // These three cases cover node 3, which has two predecessors (1 and 2), node 6, whose
            // only predecessor is the bank, and root node 0, which has none.
            Console.WriteLine("GetPrecedingNodeID(3) = {0}, (6) = {1}, (0) = {2}", loaded.GetPrecedingNodeID(3), loaded.GetPrecedingNodeID(6), loaded.GetPrecedingNodeID(0));

            // 3. Node model.
            FlowChartNode leave = loaded.GetNodeByID(2);
            // The clone is made before the search, so FindMatchingExpression has a separate copy
            // of the same structure to look in.
            var leaveClone = (FlowChartNode)leave.Clone();
            var nested = (ConditionalExpression)leave.Conditionals.Components[1];
            Console.WriteLine("Node 1 HasScript(Quest.GiveGold): {0}; node 2 HasConditional(World.IsNight): {1}, (Quest.GiveGold): {2}",
                loaded.GetNodeByID(1).HasScript("Quest.GiveGold"), leave.HasConditional("World.IsNight"), leave.HasConditional("Quest.GiveGold"));
            ConditionalExpression match = leave.FindMatchingExpression(nested, leaveClone);
            // Compared by reference, so True means the match came from the clone and not from the
            // source.
            Console.WriteLine("FindMatchingExpression gives the clone's block: {0} ({1})", match == leaveClone.Conditionals.Components[1], match);
            var exprClone = (ConditionalExpression)leave.Conditionals.Clone();
            var calls = new List<ScriptCallData>();
            // GetAllScriptCalls fills the list passed in rather than returning a new one.
            exprClone.GetAllScriptCalls(calls);
            Console.WriteLine("Expression clone calls: {0}; display: \"{1}\" / \"{2}\"", string.Join(", ", calls.Select(c => c.FullName)),
                exprClone.GetDisplayString(true), exprClone.GetDisplayString(false));

            // 4. Quests.
            var location = new QuestEventLocation { EventID = 1, DisplayName = "Gate", TriggerObject = "T_Gate" };
            var locationCopy = new QuestEventLocation();
            // Copy fills an existing object, while the calls below use Clone; the prints show both
            // ways.
            locationCopy.Copy(location);
            var interact = new QuestEventInteract { EventID = 2, DisplayName = "Lever", Object = "Lever01" };
            var global = new QuestEventGlobalVariable { EventID = 3, DisplayName = "Door", VariableName = "DoorOpen", VariableValue = 1 };
            Console.WriteLine("Events: {0} | {1} | {2} ({3})", locationCopy, interact.Clone(), global.Clone(), ((QuestEvent)global.Clone()).EventType);
            var endState = new QuestEndState { EndStateID = 5, DisplayName = "Saved the town" };
            var endCopy = new QuestEndState();
            endCopy.Copy(endState);
            Console.WriteLine("End state copy: {0}, clone: {1}, description ID {2}", endCopy, endState.Clone(), endCopy.DescriptionID);
            // A plain FlowChartData is used for the quest, with its ClassExtender set here before
            // saving.
            var quest = new FlowChartData { ClassExtender = new ClassExtender() };
            var start = new QuestNode { NodeID = 0 };
            var objective = new ObjectiveNode { NodeID = 1 };
            var check = new ConditionalNode { NodeID = 2 };
            // The end node refers to end state 5 only by number; this matches the EndStateID given
            // to the end state built above.
            var end = new EndStateNode { NodeID = 3, EndStateID = 5, Failed = true };
            quest.Nodes.AddRange(new FlowChartNode[] { start, objective, check, end });
            Link(start, new QuestLink(), 1);
            // This is node 1's only link, so after the reload it is read back as Links[0].
            Link(objective, new QuestLink { RequiredToExitObjective = true }, 2);
            Link(check, new QuestLink(), 3);
            string questFile = TempFile("EvriNorQuest.xml");
            FlowChartData.Save(quest, questFile);
            FlowChartData questLoaded = FlowChartData.Load(questFile);
            Console.WriteLine("Loaded quest chart: {0}", string.Join(", ", questLoaded.Nodes.Select(n => n.NodeType + " " + n.NodeID)));
            var loadedEnd = (EndStateNode)questLoaded.GetNodeByID(3);
            Console.WriteLine("{0}: end state {1}, failed {2}; link 1->2 required to exit: {3}", loadedEnd, loadedEnd.EndStateID, loadedEnd.Failed,
                ((QuestLink)questLoaded.GetNodeByID(1).Links[0]).RequiredToExitObjective);

            // 5. Global variables.
            var globals = new GlobalVariablesData();
            // Both paths are set by hand, and main's path does not contain its parent's. The paths
            // are printed after UpdateFolderPaths so its effect shows.
            var quests = new GlobalVariablesData.Folder { Guid = Guid.NewGuid(), Path = @"Old\Quests" };
            var main = new GlobalVariablesData.Folder { Guid = Guid.NewGuid(), ParentGuid = quests.Guid, Path = @"Old\Main" };
            globals.Folders.AddRange(new[] { quests, main });
            // The tags Gold and Gold_02 are both taken before the lookups below, which ask with
            // "GOLD" and "gold" to show how letter case is treated.
            globals.GlobalVariables.Add(new GlobalVariablesData.GlobalVariable { Tag = "Gold", FolderGuid = main.Guid, InitialValue = 100 });
            globals.GlobalVariables.Add(new GlobalVariablesData.GlobalVariable { Tag = "Gold_02", FolderGuid = main.Guid });
            string globalsFile = TempFile("EvriNorGlobals.xml");
            GlobalVariablesData.Save(globals, globalsFile);
            GlobalVariablesData globalsLoaded = GlobalVariablesData.Load(globalsFile);
            Console.WriteLine("GetGlobalVariable(\"GOLD\") initial value {0}; GetUniqueTag(\"gold\") = {1}; IsTagUnique(new \"gold\") = {2}",
                globalsLoaded.GetGlobalVariable("GOLD").InitialValue, globalsLoaded.GetUniqueTag("gold"),
                globalsLoaded.IsTagUnique(new GlobalVariablesData.GlobalVariable { Tag = "gold" }));
            globalsLoaded.UpdateFolderPaths();
            Console.WriteLine("Folder paths: {0}", string.Join(", ", globalsLoaded.Folders));
            var globalsClone = (GlobalVariablesData)globalsLoaded.Clone();
            Console.WriteLine("Global clone: {0} folders, {1} variables; source keeps {2} and {3}", globalsClone.Folders.Count,
                globalsClone.GlobalVariables.Count, globalsLoaded.Folders.Count, globalsLoaded.GlobalVariables.Count);

            // 6. User tooltips.
            var tips = new UserTooltipData();
            // Added as Soldier and then Archer, so the printed order after Sort shows the sorting.
            tips.UserTooltips.Add(new UserTooltipData.UserTooltip("Game.Units.Soldier", "Health", "Hit points left"));
            tips.UserTooltips.Add(new UserTooltipData.UserTooltip("Game.Units.Archer", "Range", "Shot distance"));
            string tipsFile = TempFile("EvriNorTooltips.xml");
            UserTooltipData.Save(tips, tipsFile);
            UserTooltipData tipsLoaded = UserTooltipData.Load(tipsFile);
            tipsLoaded.Sort();
            var tip = tipsLoaded.GetTooltip("Game.Units.Soldier", "Health");
            Console.WriteLine("Tooltip {0}.{1}: {2}; sorted: {3}", tip.DisplayClassName, tip.VariableName, tip,
                string.Join(", ", tipsLoaded.UserTooltips.Select(t => t.DisplayClassName)));
            var tipsClone = (UserTooltipData)tipsLoaded.Clone();
            Console.WriteLine("Tooltip clone: {0}, source keeps {1}", tipsClone.UserTooltips.Count, tipsLoaded.UserTooltips.Count);

            // 7. Enum display names.
            var display = new EnumDisplay(typeof(Mood));
            Console.WriteLine("EnumDisplay: Happy -> \"{0}\", Sad -> \"{1}\"; \"Very happy\" -> {2}, \"Sad\" -> {3}",
                display.ConvertTo(null, null, Mood.Happy, typeof(string)), display.ConvertTo(null, null, Mood.Sad, typeof(string)),
                EnumDisplay.ConvertStringToEnum(typeof(Mood), "Very happy"), display.ConvertFrom(null, null, "Sad"));

            // 8. Alerts.
            var alert = new Alert { AssignedTo = "Dana", Notes = "Line too long" };
            var alertClone = (Alert)alert.Clone();
            // The clone is changed after cloning, and both display strings are printed to show
            // whether the two objects share data.
            alertClone.Notes = "Fixed";
            Console.WriteLine("Alert: {0} | clone: {1}", alert.DisplayString, alertClone.DisplayString);
        }

        /// <summary>Walks the chart depth first; each entry is "node" or "node&lt;parent".</summary>
        public static List<string> DepthOrder(SortedDictionary<int, FlowChartNode> table)
        {
            // Walked by hand with MoveNext and Current. Entries with a null ParentNode are printed
            // as a bare ID, and the others as "child<parent".
            var depth = new DepthEnumeration(table);
            var order = new List<string>();
            while (depth.MoveNext())
            {
                var d = (DepthNode)depth.Current;
                order.Add(d.Node.NodeID + (d.ParentNode == null ? "" : "<" + d.ParentNode.Node.NodeID));
            }
            return order;
        }

        public static List<int> LevelOrder(SortedDictionary<int, FlowChartNode> table)
        {
            // Non-generic enumerator: Current is an object and is cast to a node.
            IEnumerator breadth = new BreadthEnumeration(table);
            var order = new List<int>();
            while (breadth.MoveNext()) order.Add(((FlowChartNode)breadth.Current).NodeID);
            return order;
        }
    }
}
