/*
 * Feeds one user action into a ViewComponentBuffer. The buffer's InputCondition gates it, Read
 * copies the action strings and Guid from the UserActionToBuffer payload, and Work runs the
 * buffer's InputAction.
 */
namespace ComponentsLightning.Data;

class InputUserActionToBufferMessage : InputMessage
{
    public InputUserActionToBufferMessage(Component component) : base(component)
    {
        BaseData = new UserActionToBuffer();
    }

    public override bool CalculateCondition()
    {
        return ((ViewComponentBuffer)component).InputCondition();
    }

    /// <summary>
    /// Values are assigned field by field, so the buffer keeps them even if BaseData is later
    /// refilled.
    /// </summary>
    public override void Read()
    {
        ((ViewComponentBuffer)component).userAction = ((UserActionToBuffer)BaseData).UserAction;
        ((ViewComponentBuffer)component).modalUserAction = ((UserActionToBuffer)BaseData).ModalUserAction;
        ((ViewComponentBuffer)component).receiptAction = ((UserActionToBuffer)BaseData).ReceiptAction;
        ((ViewComponentBuffer)component).actionGuid = ((UserActionToBuffer)BaseData).ActionGuid;
    }

    public override void Work()
    {
        ((ViewComponentBuffer)component).InputAction();
    }
}
