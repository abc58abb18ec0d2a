/*
 * Collects a PIN of up to nine digits from keypad button ids, can mask it, and can prefill a
 * default value. GetWindow must be called before ProcessInput, since it creates the window whose
 * buttons and text ProcessInput updates. One keypad slot switches between a back id when the input
 * is empty and a clear id once digits exist, and both ids are registered with GridHelper.
 * GetResult hands back the input and clears it.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using NLog;
using Brarovo.Front.Api.TordeNo.Common.Windows;

namespace ViewComponent
{
    public class PinCode
    {
        /// <summary>
        /// Set true by the constructor and by a new default. The clear button turns it off, so
        /// GetWindow stops re-inserting the default until a different default is passed.
        /// </summary>
        private bool useDefaultValue = false;

        private readonly ILogger logger;
        private const string _clearButton = "ПинОчист";
        private const string _backButton = "ПинНазад";
        private const int _maxPin = 9;
        private string defaultValue;
        
        private string InputString { get; set; }
        private string ShownString { get; set; }
        private bool HideInputString { get; set; }
        private XElement LoadedScreens { get; set; }
        private PinWindow Modal { get; set; }

        public PinCode(XElement screens, ILogger logger)
        {
            this.logger = logger;
            LoadedScreens = screens;
            logger.Info("PinCode constructor - clear input");
            ClearInput();
            useDefaultValue = true;
        }

        /// <summary>
        /// Returns true for back, after clearing, and for enter with non-empty input; clear, digits
        /// and enter on empty input return false.
        /// </summary>
        public bool ProcessInput(string input)
        {
            var result = false;
            switch (input)
            {
                case _backButton:
                    logger.Info("PinCode back button - clear input");
                    ClearInput();
                    result = true;
                    break;
                case "ПинВВОД":
                    if (string.IsNullOrEmpty(InputString))
                        break;
                    result = true;
                    break;
                case _clearButton:
                    logger.Info("PinCode clear button - clear input");
                    ClearInput();
                    useDefaultValue = false;
                    break;
                default:
                    ProcessDigits(input);
                    break;
            }
            
            // When the input changes state, the shared slot is swapped: empty input showing the
            // clear id switches to back, and non-empty input showing the back id switches to
            // clear.
            if (string.IsNullOrWhiteSpace(InputString) && Modal.Buttons.Exists(x => x.Id == _clearButton))
            {
                RenewClearBackButtons();
            }
            
            if(!string.IsNullOrWhiteSpace(InputString) && Modal.Buttons.Exists(x => x.Id == _backButton))
            {
                RenewClearBackButtons();
            }

            Modal.InputText = ShownString;

            return result;
        }

        private void RenewClearBackButtons()
        {
            // Finds whichever of the two ids currently occupies the slot and sets it from the
            // input state.
            var index = Modal.Buttons.FindIndex(x => (x.Id == _backButton) || (x.Id == _clearButton));

            Modal.Buttons[index].Id = !string.IsNullOrEmpty(InputString) ? _clearButton : _backButton; 
        }

        /// <summary>
        /// A single read: the value is returned and the input wiped, so a second call gives an
        /// empty string.
        /// </summary>
        public string GetResult()
        {
            var res = InputString;
            logger.Info("PinCode get result - clear input");
            ClearInput();
            return res;
        }

        /// <summary>
        /// Leaves useDefaultValue untouched, so the next GetWindow can still reinsert a default.
        /// </summary>
        public void ClearInput()
        {
            InputString = string.Empty;
            ShownString = string.Empty;
            logger.Info("PinCode clear input");
        }


        public ModalWindow GetWindow(string message, bool isSecretInput = false, bool isDefaultPinActionSet = false, string defaultValue = null)
        {
            // Null or "-1" disables the default. Passing the same default again keeps the current
            // flag, so a default switched off by clear stays off.
            if (defaultValue == null || defaultValue == "-1") 
            { 
                useDefaultValue = false; 
                this.defaultValue = null; 
            }
            else if (defaultValue != this.defaultValue)
            {
                useDefaultValue = true;
                this.defaultValue = defaultValue;
            }

            // The default is shown in plain text even when isSecretInput is set.
            if (useDefaultValue && !string.IsNullOrWhiteSpace(this.defaultValue) && string.IsNullOrWhiteSpace(InputString))
            {
                InputString = this.defaultValue;
                ShownString = InputString;
            }

            // Masking applies only to digits appended from now on; ShownString already built is
            // kept as it is.
            HideInputString = isSecretInput;
            Modal = new PinWindow(isDefaultPinActionSet);

            var buttons = GetButtons(isDefaultPinActionSet);
            Modal.Buttons = buttons;
            Modal.InputText = ShownString;
            Modal.Message = message;
            // Only one of the two ids is on screen at a time, so both names are registered here
            // for the slot to switch between.
            if (!GridHelper.IsButtonExist(_clearButton, out var names))
                GridHelper.AddName(_clearButton);
            if (!GridHelper.IsButtonExist(_backButton, out names))
                GridHelper.AddName(_backButton);
            return Modal;
        }

        /// <summary>
        /// Picks the screen with or without a back action and expects it to contain a back or clear
        /// id, whose entry is rewritten to match the current input.
        /// </summary>
        private List<Button> GetButtons(bool hasBackButton = false)
        {
            var id = ScreenSystemId.pinpopup;
            if (hasBackButton)
            {
                id = ScreenSystemId.pinpopupwithback;
            }

            var buttonsCollection = LoadedScreens.Element(id.ToString());
            var result = new List<Button>();

            if (buttonsCollection == null)
            {
                logger.Error("Can't find screen for pin popup");
                return result;
            }

            var buttons = buttonsCollection.Elements("btn").ToArray();

            var outputStrs = buttons.Select(btn => btn.Value).ToList();

            var expectedBackButtonIndex = outputStrs.FindIndex(x => x == _backButton || x == _clearButton);
            outputStrs[expectedBackButtonIndex] = !string.IsNullOrEmpty(InputString) ? _clearButton : _backButton;
            result = GridHelper.CreateButtonsCollectionNames(buttons, outputStrs);
            return result;
        }

        private void ProcessDigits(string input)
        {
            // At nine characters further digits are ignored, and a default of that length or
            // longer blocks all digit input.
            if (!IsValidInput())
                return;

            switch (input)
            {
                case "ПинНоль":
                    Append("0");
                    break;
                case "ПинОдин":
                    Append("1");
                    break;
                case "ПинДва":
                    Append("2");
                    break;
                case "ПинТри":
                    Append("3");
                    break;
                case "ПинЧетыре":
                    Append("4");
                    break;
                case "ПинПять":
                    Append("5");
                    break;
                case "ПинШесть":
                    Append("6");
                    break;
                case "ПинСемь":
                    Append("7");
                    break;
                case "ПинВосемь":
                    Append("8");
                    break;
                case "ПинДевять":
                    Append("9");
                    break;
            }
        }

        private void Append(string s)
        {
            InputString += s;
            ShownString += HideInputString ? "*" : s;
            // Logs only asterisks of the shown length, so this log line holds no digits.
            logger.Info("PinCode new string: {@ShownString}", new string('*', ShownString.Length));
        }

        private bool IsValidInput()
        {
            return InputString.Length < _maxPin;
        }
    }
}
