/*
 * Holds an optional component state, a controller action string and a view-update flag together.
 */
namespace ViewComponent.Input
{
    internal class ActionAndState
    {
        public ViewComponent.States? ComponentState { get; set; }
        public string ControllerUserAction { get; set; }
        public bool IsViewUpdate { get; set; }
    }
}
