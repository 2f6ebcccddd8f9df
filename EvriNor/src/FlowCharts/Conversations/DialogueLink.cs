/*
 * A link between conversation nodes that adds nothing to FlowChartLink.
 */
namespace EvriNor.FlowCharts.Conversations
{
    public class DialogueLink : FlowChartLink
    {
    }
}
