/*
 * Kinds of quest event: location, interaction or global variable.
 */
namespace EvriNor.FlowCharts.Quests
{
    public enum QuestEventType { Location, Interact, GlobalVariable }
}
