/*
 * Has the same four fields as UserActionBaseData but is a separate type, so Copy's cast throws if
 * it is handed a UserActionBaseData.
 */
using System;

namespace ComponentsLightning.Data;

class UserActionToBuffer : BaseData
{
    public string UserAction = String.Empty;
    public string ModalUserAction = String.Empty;
    public string ReceiptAction = String.Empty;
    public Guid ActionGuid = Guid.Empty;
    /// <summary>
    /// Copies immutable strings and a Guid value, so the two instances share no mutable state.
    /// </summary>
    public override void Copy(BaseData baseData)
    {
        UserAction = ((UserActionToBuffer)baseData).UserAction;
        ModalUserAction = ((UserActionToBuffer)baseData).ModalUserAction;
        ReceiptAction = ((UserActionToBuffer)baseData).ReceiptAction;
        ActionGuid = ((UserActionToBuffer)baseData).ActionGuid;
    }
}
