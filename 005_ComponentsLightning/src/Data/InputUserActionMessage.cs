/*
 * Passes one user action to a MailInputSenderComponent. The component's mail-content condition
 * gates it, Read copies the action texts and Guid into the component's fields, and Work runs the
 * mail-content action.
 */
namespace ComponentsLightning.Data;

class InputUserActionMessage : InputMessage
{
    public InputUserActionMessage(Component component) : base(component)
    {
        BaseData = new UserActionBaseData();
    }

    public override bool CalculateCondition()
    {
        return ((MailInputSenderComponent)component).InputMailContentCondition();
    }

    /// <summary>
    /// All four values are copied unconditionally, so an empty string or Guid.Empty in BaseData
    /// overwrites whatever the component held.
    /// </summary>
    public override void Read()
    {
        ((MailInputSenderComponent)component).userAction = ((UserActionBaseData)BaseData).UserAction;
        ((MailInputSenderComponent)component).modalUserAction = ((UserActionBaseData)BaseData).ModalUserAction;
        ((MailInputSenderComponent)component).receiptAction = ((UserActionBaseData)BaseData).ReceiptAction;
        ((MailInputSenderComponent)component).actionGuid = ((UserActionBaseData)BaseData).ActionGuid;
    }

    public override void Work()
    {
        ((MailInputSenderComponent)component).InputMailContentAction();
    }
}
