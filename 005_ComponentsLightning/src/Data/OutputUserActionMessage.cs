/*
 * Publishes the first buffered user action from a ViewComponentBuffer as a UserActionBaseData
 * payload, the type InputUserActionMessage reads. The buffer's OutputCondition gates it, and Work
 * runs OutputAction.
 */
namespace ComponentsLightning.Data;

class OutputUserActionMessage
    : OutputMessage
{
    public OutputUserActionMessage(Component component)
        : base(component)
    {
        BaseData = new UserActionBaseData();
    }

    public override bool CalculateCondition()
    {
        return ((ViewComponentBuffer)component).OutputCondition();
    }

    /// <summary>
    /// Reads index 0 of four parallel collections, so each must hold at least one entry when Write
    /// runs, or the indexing throws.
    /// </summary>
    public override void Write()
    {
        ((UserActionBaseData)BaseData).UserAction = ((ViewComponentBuffer)component).userActions[0];
        ((UserActionBaseData)BaseData).ModalUserAction = ((ViewComponentBuffer)component).modalUserActions[0];
        ((UserActionBaseData)BaseData).ReceiptAction = ((ViewComponentBuffer)component).receiptActions[0];
        ((UserActionBaseData)BaseData).ActionGuid = ((ViewComponentBuffer)component).actionGuids[0];
    }

    public override void Work()
    {
        ((ViewComponentBuffer)component).OutputAction();
    }
}
