/*
 * Shows a title with two arrays of ingredient view models, top ingredients and ordinary ones,
 * built from an ingredients control info and the window. Fill runs at construction and on Update
 * when both arguments are present and info is an ingredients control info. Fill updates existing
 * items by index and creates new ones through the factory only for extra entries. Surplus items
 * are cleared, not removed, so both arrays only ever grow; Updated is stamped after every fill.
 */
using POS.Models;
using POS.Models.Interfaces;
using POS.ViewModels.Cash.Components.Base;
using POS.ViewModels.Interfaces;
using POS.ViewModels.Interfaces.Base;
using ReactiveUI;
using System;
using System.Collections.Generic;
using System.Dynamic;

namespace POS.ViewModels.Cash.Components.Simple.ForGrid;

public class IngredientsViewModel : ControlViewModelBase, IIngredientsViewModel
{
    private readonly IIngredientFactory ingredientFactory;
    public string title = string.Empty;

    private IIngredientViewModel[] ingredients = Array.Empty<IIngredientViewModel>();
    private ITopIngredientViewModel[] topIngredients = Array.Empty<ITopIngredientViewModel>();

    public DateTime Updated { get => update; set => this.RaiseAndSetIfChanged(ref update, value); }

    public string Title { get => title; set => this.RaiseAndSetIfChanged(ref title, value); }

    public IIngredientViewModel[] Ingredients { get => ingredients; set => this.RaiseAndSetIfChanged(ref ingredients, value); }

    public ITopIngredientViewModel[] TopIngredients { get => topIngredients; set => this.RaiseAndSetIfChanged(ref topIngredients, value); }

    /// <summary>
    /// Backing field for Updated, starting at construction time.
    /// </summary>
    public DateTime update = DateTime.Now;

    public IngredientsViewModel(IIngredientFactory ingredientFactory, IIngredientsControlInfo ingrs, IWindowInfo window)
        : base(ingrs)
    {
        this.ingredientFactory = ingredientFactory;
        Fill(ingrs, window);
    }

    public override void Update(IControlInfo info, IWindowInfo? window)
    {
        base.Update(info, window);
        if (window != null && info != null)
            if (info is IIngredientsControlInfo ingrs)
                Fill(ingrs, window);
    }

    private void Fill(IIngredientsControlInfo ingrs, IWindowInfo window)
    {
        Title = window.Title;
        // Every fill makes the control visible, whatever the counts.
        IsVisible = true;

        var topTmp = new List<ITopIngredientViewModel>();
        var tmp = new List<IIngredientViewModel>();

        // i counts incoming entries; indexes below the current array length reuse an item, the
        // rest are new.
        int i = 0;
        // Example: with 3 existing top items and 5 incoming, items 0 to 2 are updated, 2 are
        // created, and the array becomes 5 long. With 2 incoming instead, items 0 and 1 are
        // updated, item 2 is cleared, and the array stays 3 long.
        foreach (var ing in ingrs.TopIngredients)
        {
            // we update masters
            if (i < TopIngredients.Length)
                TopIngredients[i].ManualUpdate(ing, window);
            // create new items
            else
                topTmp.Add(ingredientFactory.Create(ing, window));
            i ++;
        }
        // hide non-used items
        if (ingrs.TopIngredients.Length < TopIngredients.Length)
            for (int j = ingrs.TopIngredients.Length; j < TopIngredients.Length; j++)
                TopIngredients[j].ClearContent();

        // combine all
        if (topTmp.Count > 0)
        {
            var newTop = new List<ITopIngredientViewModel>();
            newTop.AddRange(TopIngredients);
            newTop.AddRange(topTmp);
            // A new array is assigned only when items were added, so only then does TopIngredients
            // raise a change; in-place updates keep the same array.
            TopIngredients = newTop.ToArray();
        }

        // repeat ingredients
        i = 0;
        // Same reuse, create and clear pass for the ordinary ingredients, with i ending as the
        // incoming count.
        foreach (var ing in ingrs.Ingredients)
        {
            if (i < Ingredients.Length)
                Ingredients[i].ManualUpdate(ing, window);
            // create new items
            else
                tmp.Add(ingredientFactory.Create(ing, window));
            i ++;
        }
        // hide non-used items
        if (i < Ingredients.Length)
            for (int j = i; j < Ingredients.Length; j++)
                Ingredients[j].ClearContent();

        if (tmp.Count > 0)
        {
            var newIng = new List<IIngredientViewModel>();
            newIng.AddRange(Ingredients);
            newIng.AddRange(tmp);
            Ingredients = newIng.ToArray();
        }

        // Stamped on every fill, so the view is told of in-place item updates that raised no array
        // change.
        Updated = DateTime.Now;
    }

    public override bool Equals(IControlInfo other) =>
        other is IIngredientsControlInfo && base.Equals(other);
}
