/*
 * Conversation option enums; each declares one value, which is also its zero default.
 */
namespace EvriNor.FlowCharts.Conversations
{
    public enum BookmarkType { Unassigned }

    public enum ConversationType { Conversation }

    public enum PlayType { Normal }

    public enum PersistenceType { None }

    public enum DisplayType { Conversation }

    public enum StringType { General }
}
