/*
 * Recognises drive-thru actions and forwards them to the controller. IsDriveThruAction gates the
 * whole method, and any other action returns an empty result. The refresh id shows the spinner
 * before forwarding. Actions shaped as "DriveThru", one separator and a digit also set the
 * caller's driveThruTitle and log it.
 */
using NLog;
using Brarovo.Front.Api.TordeNo.Common.Windows;
using System;
using System.Collections.Generic;

namespace ViewComponent.Input.ReturnsActionAndState
{
    /// <summary>
    /// Обработка «ДриверТру» и зависимых команд.
    /// </summary>
    internal class ProcessDriveThruInput
    {
        public ActionAndState Process(
            string userAction,
            Action showSpinner,
            List<string> driveThruTitles,
            ref string driveThruTitle,
            ILogger log)
        {
            var result = new ActionAndState();

            if (IsDriveThruAction(userAction))
            {
                if (userAction == Id.АвтЗакОбнв.ToString())
                {
                    showSpinner();
                }

                result.ControllerUserAction = userAction;
                // Index 10 is the character after the nine letters of "DriveThru" and one
                // separator, so "DriveThru 2" gives i = 2. Only that single digit is read, which
                // limits this lookup to indexes 0 through 9.
                if (userAction.StartsWith("DriveThru")
                    && userAction.Length > 10
                    && userAction[10] >= '0' && userAction[10] <= '9')
                {
                    int posAndLenNum = 10;
                    int i = userAction[posAndLenNum] - '0';
                    // An index past the end of driveThruTitles yields an empty title instead of an
                    // exception.
                    if (i < driveThruTitles.Count)
                    {
                        driveThruTitle = driveThruTitles[i];
                    }
                    else
                    {
                        driveThruTitle = string.Empty;
                    }

                    log.Info("Нажатие на заказе с заголовком: {@DriveThruTitle}", driveThruTitle);
                }

                result.ComponentState = States.SendUserActionToController;
            }

            return result;
        }

        private static bool IsDriveThruAction(string userAction)
        {
            // Any action starting with "DriveThru" counts, and so do five specific Id values.
            if (userAction.StartsWith("DriveThru")
                || userAction == Id.АвтЗакНаз.ToString()
                || userAction == Id.АвтЗакВпер.ToString()
                || userAction == Id.АвтЗакОбнв.ToString()
                || userAction == Id.АвтЗакПоиск.ToString()
                || userAction == Id.АвтЗакВых.ToString())
            {
                return true;
            }

            return false;
        }
    }
}
