using System.Collections.Generic;
using Brarovo.Front.Api.TordeNo.Common.ValueObjects;
using InterComponentContracts.Interfaces;
using System;

namespace InterComponentContracts.Commands
{
    /// <summary>
    /// Добавить продукты в стоп лист
    /// </summary>
    public class AddProductToStopList : IPluginCommand
    {
        /// <summary>
        /// An empty list is accepted; only null is rejected.
        /// </summary>
        public AddProductToStopList(List<StopListArgument> data)
        {
            // The caller's list instance is stored, not a copy, so later changes by the caller are
            // visible here.
            Data = data ?? throw new ArgumentNullException(nameof(data));
        }

        /// <summary>
        /// Данные для добавления в CommandResult.AnswerData.
        /// </summary>
        public List<StopListArgument> Data { get; }
    }
}
