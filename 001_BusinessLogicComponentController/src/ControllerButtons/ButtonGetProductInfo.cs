/*
 * Looks up a product by the number after the "GetProductInfo " prefix and asks the model for its
 * details, adding the product id to the command.
 */
namespace BusinessLogicComponent.Controller.ControllerButtons
{
    public class ButtonGetProductInfo : ButtonBase
    {
        //---------------------------------------------------------------------------
        public ButtonGetProductInfo(BusinessLogicControllerComponent controller) : base(controller) { }
        //---------------------------------------------------------------------------
        public override void Action()
        {
            const string prefix = "GetProductInfo ";
            // The action must start with the 15-character prefix. The rest is compared with each
            // product's Number.
            string barcode = Controller.ControllerUserAction.Substring(prefix.Length);

            int i = 0;
            // A linear search that stops at the first product whose Number matches, or at the end
            // of the array.
            while (i < Controller.ProductsAndCombos.Products.Length &&
                   Controller.ProductsAndCombos.Products[i].Number != barcode)
            { i++; }

            if (i < Controller.ProductsAndCombos.Products.Length)
            {
                // For example, "GetProductInfo 12" with a matching product of id 7 becomes
                // "GetProductInfo 12 7".
                Controller.Function = Controller.ControllerUserAction + " " + Controller.ProductsAndCombos.Products[i].ProductId.ToString();
                Controller.ComponentState = ControllerStates.CallModel;
            }
            else
            {
                // When nothing matches, only a warning is logged, and Function and state are left
                // as they were.
                Controller.Log.Warn("Product '{0}' is not found", barcode);
            }
        }
        //---------------------------------------------------------------------------
    }
}
