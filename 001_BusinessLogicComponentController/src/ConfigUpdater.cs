using System;
using System.Collections.Generic;
using Entities.Enums;
using Brarovo.Front.Api.TordeNo.Common.Windows;
using NLog;

namespace BusinessLogicComponent.Controller
{
  /// <summary>
  /// Реализует механизм, который при обновлении конфигурации,
  /// позволяет применить обновление при выполнении строго определенных условий.
  /// </summary>
  public class ConfigUpdater
  {
    readonly ILogger log;

    /// <summary>
    /// Флаг, который информирует о необходимости обновить конфигурацию.
    /// </summary>
    private bool needConfigUpdate;

    /// <summary>
    /// Флаг, информирующий, что процесс обновления конфигурации уже запущен
    /// и поэтому обновление конфигурации уже не требует подтверждения.
    /// </summary>
    private bool updateInProgress;

    /// <summary>
    /// Конструктор.
    /// </summary>
    /// <param name="log">Подсистема регистрации событий.</param>
    public ConfigUpdater(ILogger log)
    {
      this.log = log ?? throw new ArgumentNullException("log");
      needConfigUpdate = false;
      updateInProgress = false;
    }

    /// <summary>
    /// Устанавливает состояния, требуемые для обновления конфигурации.
    /// </summary>
    /// <param name="controllerState">Состояние контроллера.</param>
    /// <returns>Новое состояние контроллера.</returns>
    public ControllerStates SetNeedUpdate(ControllerStates controllerState)
    {
      // While an update is running, a repeated request changes nothing, so the state passed in is
      // returned unchanged.
      if (!updateInProgress)
      {
        needConfigUpdate = true;

        //при перезагрузке конфига во время приема заказа обновляем конфигурациюили ждём его применения в случае редактирования, чтобы избежать ошибки, откладывая его на завершение редактирования
        if (controllerState != ControllerStates.WaitForOrderUpdate)
        {
          controllerState = ControllerStates.UpdateView;
        }
      }
      log.Debug("Update in progress: {@UpdateInProgress}", updateInProgress);
      return controllerState;
    }

    /// <summary>
    /// Окончание обновления конфигурации.
    /// </summary>
    public void SetUpdateDone()
    {
      log.Debug("Set update done.");
      // Both flags are cleared, so a request that came during the update is dropped and is not
      // replayed.
      needConfigUpdate = false;
      updateInProgress = false;
    }

    /// <summary>
    /// Проверяет возможность обновление конфигурации.
    /// </summary>
    /// <param name="screen">Имя окна.</param>
    /// <param name="screenNames">Список окон.</param>
    /// <returns>Признак возможности обновления.</returns>
    private bool IsUpdateAllowed(string screen, List<string> screenNames)
    {
      bool result = true;

      // No update while the PIN change form is current or open anywhere in the screen stack.
      if (screen != Id.PinChangeForm.ToString())
      {
        int i = 0;
        while (i < screenNames.Count && screenNames[i] != Id.PinChangeForm.ToString())
        {
          i++;
        }

        if (i < screenNames.Count)
        {
          result = false;
        }
      }
      else
      {
        result = false;
      }

      return result;
    }

    /// <summary>
    /// Проверяет возможность обновление конфигурации.
    /// </summary>
    /// <param name="componentState">Состояние компонента.</param>
    /// <param name="orderNew">Заказ.</param>
    /// <param name="screen">Имя окна.</param>
    /// <param name="screenNames">Список окон.</param>
    /// <returns>Признак возможности обновления.</returns>
    public bool CheckConfigUpdate(ControllerStates componentState, OrderNew orderNew,
      string screen, List<string> screenNames)
    {
      bool result = false;

      if (needConfigUpdate)
      {
        // An update is applied only when idle with an order that is open or being paid; a null
        // order always defers it.
        if (componentState == ControllerStates.WaitForNotificationOrUserAction && orderNew != null)
        {
          if (orderNew.State == OrderState.Sales || orderNew.State == OrderState.SubTotal)
          {
            if(IsUpdateAllowed(screen, screenNames))
            {
              // Setting updateInProgress here blocks further SetNeedUpdate calls until
              // SetUpdateDone is called.
              updateInProgress = true;
              needConfigUpdate = false;
              result = true;
            }
          }
        }
      }

      return result;
    }
  }
}
