/*
 * Builds a control info from a button and its grid row and column.
 */
using Brarovo.Front.Api.TordeNo.Common.Windows;

namespace POS.Models.Interfaces;

public interface IControlInfoFactory
{
    IControlInfo Create(Button button, int row, int column);
}
