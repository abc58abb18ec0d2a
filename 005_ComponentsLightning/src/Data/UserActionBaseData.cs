/*
 * Payload for one user action: three strings and a Guid, all initialised empty so a fresh instance
 * holds no nulls.
 */
using System;

namespace ComponentsLightning.Data;

class UserActionBaseData : BaseData
{
    public string UserAction = String.Empty;
    public string ModalUserAction = String.Empty;
    public string ReceiptAction = String.Empty;
    public Guid ActionGuid = Guid.Empty;
    /// <summary>
    /// Copies all four fields; a baseData of another payload type throws InvalidCastException at
    /// the cast.
    /// </summary>
    public override void Copy(BaseData baseData)
    {
        UserAction = ((UserActionBaseData)baseData).UserAction;
        ModalUserAction = ((UserActionBaseData)baseData).ModalUserAction;
        ReceiptAction = ((UserActionBaseData)baseData).ReceiptAction;
        ActionGuid = ((UserActionBaseData)baseData).ActionGuid;
    }
}
