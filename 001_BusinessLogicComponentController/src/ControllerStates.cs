namespace BusinessLogicComponent.Controller
{
  /// <summary>
  /// Main loop states; handlers set one to pick what runs next.
  /// </summary>
  public enum ControllerStates
  {
    /// <summary>
    /// Начинается однократная инициализация модели
    /// </summary>
    StartInitModel,
    /// <summary>
    /// Ожидается результат вызова метода получения начального состояния модели
    /// </summary>
    WaitForInitModel,
    /// <summary>
    /// Запускается цикл вызова метода получения ввода с консоли
    /// </summary>
    StartInputReceiver,
    /// <summary>
    /// Форма обновления контекста представления
    /// </summary>
    UpdateView,
    /// <summary>
    /// Нужно вызвать метод обновления состояния модели после обновления состояния представления
    /// </summary>
    CallModelAfterViewUpdate,
    /// <summary>
    /// Ожидается действие пользователя и/или уведомление от модели
    /// </summary>
    WaitForNotificationOrUserAction,
    /// <summary>
    /// Вызывается метод модели
    /// </summary>
    CallModel,
    /// <summary>
    /// Ожидается результат вызова метода модели
    /// </summary>
    WaitForCallResult,
    /// <summary>
    /// Ожидается обновление заказа
    /// </summary>
    WaitForOrderUpdate
  }
}
