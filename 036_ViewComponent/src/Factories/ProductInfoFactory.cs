/*
 * Passes the loaded layout, info text and image bytes straight into a product info window.
 */
using Brarovo.Front.Api.TordeNo.Common.Windows;
using System.Xml.Linq;

namespace ViewComponent.Factories
{
    internal class ProductInfoFactory
    {
        public ModalWindow Create(XElement loadedScreens, string info, byte[] image)
        {
            return new ProductInfoWindow(loadedScreens, info, image);
        }
    }
}
