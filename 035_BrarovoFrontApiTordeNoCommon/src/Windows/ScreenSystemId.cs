namespace Brarovo.Front.Api.TordeNo.Common.Windows
{
    /// <summary>
    /// Системные идентификаторы окон
    /// Нельзя переставлять, так как эти значения хранятся в тегах (особенно popup'ов)!
    /// Можно добавлять в конец.
    /// </summary>
    public enum ScreenSystemId
    {
        /// <summary>дополнительный</summary>
        additional,
        /// <summary>авторизация проходит по карте</summary>
        сardAuthPopUp,
        /// <summary>выбор пункта при оплате наличными</summary>
        choicepopup,
        /// <summary>выбор пункта при просмотре информации о продукте</summary>
        choicepopupforinfo,
        /// <summary>выбор пункта при просмотре информации о продукте в формате карты</summary>
        choicepopupforinfocancel,
        /// <summary>выбор пункта при запросе на печать чека</summary>
        choicepopupfororder,
        /// <summary>печать чека на кассе</summary>
        choicepopupforprintorder,
        /// <summary>выбор пункта при открытии терминала</summary>
        choicepopupterm,
        /// <summary>окно подтверждения</summary>
        confirmpopup,
        /// <summary>Одобренное проверочное окно с кнопками OK and Cancel</summary>
        confirmpopupOkCancel,
        /// <summary>окно для ввода пин-кода для логина - распознование жетона</summary>
        employeetabnumber,
        /// <summary>окно для ввода пин-кода для логина - распознование жетона</summary>
        employeetabnumberload,
        /// <summary>окно ошибки</summary>
        error,
        /// <summary>окно пользовательских заказов</summary>
        finedmobileorderpopup,
        /// <summary>окно мобильных заказов</summary>
        mobileorderspopup,
        /// <summary>окно отмененных мобильных заказов</summary>
        mobilecancelledorderspopup,
        /// <summary>окно ожидания перевода</summary>
        paymentwaitpopup,
        /// <summary>окно ожидания успешного завершения отмены перевода</summary>
        paymentwaitcancelpopup,
        /// <summary>повтор последнего заказа</summary>
        pinpopup,
        /// <summary>окно для ввода пин - распозновение жетона</summary>
        pinpopupwithback,
        /// <summary>отображает ошибку авто-перевода</summary>
        popupAutoTransferError,
        /// <summary>прогресс-бар</summary>
        progress,
        /// <summary>отчёт</summary>
        report,
        /// <summary>окна</summary>
        screen,
        /// <summary>окно для возврата</summary>
        stornosearchchoicepopup,
        /// <summary>отчет за смену</summary>
        alwaysontopchoicepopup,
        /// <summary>окно формы оплаты</summary>
        tender,
        /// <summary>окно формы функционала</summary>
        function,
        /// <summary>окно ожидания списания</summary>
        writeoffwaitpopup,
        /// <summary>выбор пункта при запросе на печать продолжения чека</summary>
        printchequesearchchoicepopup,
        /// <summary>окошко загрузчика меню</summary>
        under,
        /// <summary>окно загрузки интерфейса</summary>
        uiloadpopup,
        /// <summary>отображает окно сообщений операторов</summary>
        message,
        /// <summary>окно выбора команды удаленного запуска функций через DTRunner</summary>
        dtrunnercommandchoicepopup,
        /// <summary>окно информации о продукте</summary>
        productinfopopup,
        /// <summary>окно ожидания выполнения процесса</summary>
        processwaitpopup,
        /// <summary>
        /// This member has no description of its own. It keeps its position because, as the summary
        /// warns, these values are stored in tags, so existing members must not be reordered.
        /// </summary>
        kitchenlist,
        /// <summary>окно ожидания просроченных заказов на миниОРБ</summary>
        expiredkitchenordersminiorbpopup,
    }
}
