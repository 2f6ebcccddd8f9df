/*
 * Flow chart enums. FlowChartNodeType names the node kinds, and the node classes report theirs
 * through NodeType.
 */
namespace EvriNor.FlowCharts
{
    public enum LogicalOperator { And }

    public enum FlowChartNodeType { Bank, Conditional, EndState, Script, TriggerConversation, Quest, Objective, Talk, PlayerResponse, Chatter }

    public enum BankNodePlayType { PlayFirst, PlayAll, PlaySequence, PlayRandom }

    public enum AlertType { Writer }

    public enum AlertStatusType { Open }
}
