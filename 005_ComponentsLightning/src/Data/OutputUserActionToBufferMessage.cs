/*
 * Publishes the current user action of a ViewComponentUserActions as a UserActionToBuffer payload,
 * the type InputUserActionToBufferMessage reads into the buffer. The component's own condition
 * gates it, and Work runs its output action.
 */
namespace ComponentsLightning.Data;

class OutputUserActionToBufferMessage
    : OutputMessage
{
    public OutputUserActionToBufferMessage(Component component)
        : base(component)
    {
        BaseData = new UserActionToBuffer();
    }

    public override bool CalculateCondition()
    {
        return ((ViewComponentUserActions)component).OutputUserActionCondition();
    }

    /// <summary>
    /// All four values are written together, so the action, modal action, receipt action and Guid
    /// stay a matched set.
    /// </summary>
    public override void Write()
    {
        ((UserActionToBuffer)BaseData).UserAction = ((ViewComponentUserActions)component).UserAction;
        ((UserActionToBuffer)BaseData).ModalUserAction = ((ViewComponentUserActions)component).ModalUserAction;
        ((UserActionToBuffer)BaseData).ReceiptAction = ((ViewComponentUserActions)component).ReceiptAction;
        ((UserActionToBuffer)BaseData).ActionGuid = ((ViewComponentUserActions)component).ActionGuid;
    }

    public override void Work()
    {
        ((ViewComponentUserActions)component).OutputUserActionAction();
    }
}
