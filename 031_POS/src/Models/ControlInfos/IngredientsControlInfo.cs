/*
 * Places two lists in the grid: the ingredients and, separately, the top ingredients.
 */
using POS.Models.Interfaces;
using Brarovo.Front.Api.TordeNo.Common.Windows;
using System;

namespace POS.Models.ControlInfos
{
    /// <inheritdoc cref="IIngredientsControlInfo"/>
    public class IngredientsControlInfo : ControlInfoBase, IIngredientsControlInfo
    {
        public IIngredientControlInfo[] Ingredients { get; set; }
        public ITopIngredientControlInfo[] TopIngredients { get; set; }

        /// <summary>
        /// Both start as shared empty arrays, not null, so callers can enumerate them before any
        /// data is assigned.
        /// </summary>
        public IngredientsControlInfo( Button button, int row, int column ) : base( button, row, column )
        {
            Ingredients = Array.Empty<IIngredientControlInfo>();
            TopIngredients = Array.Empty<ITopIngredientControlInfo>();
        }
    }
}
