/*
 * Carries a single success flag, false until set; Copy takes it from another
 * ComponentInitResultData or any subclass of it.
 */
namespace InterComponentContracts.Datas
{
    public class ComponentInitResultData : ComponentBase.Data
    {
        public bool IsInitializedSuccess;
  
        public override void Copy(ComponentBase.Data data)
        {
            IsInitializedSuccess = ((ComponentInitResultData) data).IsInitializedSuccess;
        }
    }
}
