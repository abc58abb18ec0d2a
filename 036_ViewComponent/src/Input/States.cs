// The input handlers name the view's states by the bare name States: it is the enum nested in ViewComponent.
global using States = ViewComponent.ViewComponent.States;
