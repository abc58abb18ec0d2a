/*
 * Builds the bump-load progress popup. Its buttons come from the btn elements of the uiloadpopup
 * screen definition. Its steps are deserialized from a JSON array of step DTOs that is passed in
 * at construction. Create maps each DTO to a LoadProgressStep and leaves the window's Message and
 * Text empty.
 */
using System.Linq;
using System.Xml.Linq;
using InterComponentContracts.Dto;
using Newtonsoft.Json;
using Brarovo.Front.Api.TordeNo.Common.Windows;

namespace ViewComponent.Factories
{
    internal class BumpLoadStatusWindowFactory
    {
        private readonly string bumpLoadStatusSerialized;
        private readonly XElement loadedScreens;

        public BumpLoadStatusWindowFactory(XElement screens, string bumpLoadStatusSerialized)
        {
            loadedScreens = screens;
            this.bumpLoadStatusSerialized = bumpLoadStatusSerialized;
        }

        public ModalWindow Create()
        {
            var view = new BumpLoadStatusModalWindow();
            // Element returns null when the screens element has no uiloadpopup child, and the
            // chained Elements call would then throw, so that popup definition must be present.
            var buttons = GridHelper.CreateButtonsCollectionNames(loadedScreens.Element(ScreenSystemId.uiloadpopup.ToString()).Elements("btn").ToArray(), null, null, null);
            view.Buttons.AddRange(buttons);
            view.Message = "";
            view.Text = "";
            view.Steps = MakeSteps(bumpLoadStatusSerialized);
            return view;
        }

        private System.Collections.Generic.List<LoadProgressStep> MakeSteps(string serializedStatus)
        {
            // An empty JSON array gives an empty step list. A JSON null deserializes to null, and
            // the Select that follows would then throw.
            var deserializedStatus = JsonConvert.DeserializeObject<System.Collections.Generic.List<BumpLoadStepDto>>(serializedStatus);
            return deserializedStatus.Select(x => LoadStepFromStatus(x)).ToList();
        }

        private LoadProgressStep LoadStepFromStatus(BumpLoadStepDto step)
        {
            return new LoadProgressStep
            {
                StepName = step.StepName,
                Color = step.StepColor,
                StatusText = step.StepText,
                Message = string.Join("\r\n", step.Message)
            };
        }

    }
}
