namespace Brarovo.Front.Api.TordeNo.Common.Windows
{
    /// <summary>
    /// Описание идентификаторов объектов.
    /// </summary>
    public enum Id
    {
        /// <summary>без</summary>
        _Без,
        /// <summary>без выбран</summary>
        _БезВыбран,
        /// <summary>доп</summary>
        _Доп,
        /// <summary>доп выбран</summary>
        _ДопВыбран,

        /// <summary>
        /// QRcode
        /// </summary>
        QR,

        /// <summary>
        /// back
        /// </summary>
        Б,
        /// <summary>без льда</summary>
        БезЛьда,
        /// <summary>без сдачи</summary>
        БезСдачи,
        /// <summary>ввод клавиатурой</summary>
        ВводКлв,
        /// <summary>ввод QR-кода</summary>
        ВводQRкод,
        /// <summary>восемь</summary>
        Восемь,
        /// <summary>выход</summary>
        Выход,
        /// <summary>двойной ноль</summary>
        ДблНоль,
        /// <summary>два</summary>
        Два,
        /// <summary>девять</summary>
        Девять,
        /// <summary>описание десерт. и выпечки Кафе</summary>
        ОписаниеДесИВыпечКафе,
        /// <summary>доставка</summary>
        Доставка,
        /// <summary>еда для сотрудников</summary>
        ЕдаДляСотр,
        /// <summary>завтр.</summary>
        Завтр,
        /// <summary>ингредиенты</summary>
        Ингредиенты,
        /// <summary>информация off-on</summary>
        ИнфоОнОф,
        /// <summary>информация on-off</summary>
        ИнфоОфОн,
        /// <summary>информация по QR-коду</summary>
        ИнфПоQRкоду,
        /// <summary>итог 0</summary>
        ИтогЗл,
        /// <summary>итог на выносе</summary>
        ИтогНаВын,
        /// <summary>итог доставка</summary>
        ИтогДоставка,
        /// <summary>локатор</summary>
        Локатор,
        /// <summary>меню</summary>
        М,
        /// <summary>меню менеджера</summary>
        МенюМенедж,
        /// <summary>меню работника</summary>
        МенюРаб,
        /// <summary>мобильный заказ вверх</summary>
        МобЗакВверх,
        /// <summary>мобильный заказ вниз</summary>
        МобЗакВниз,
        /// <summary>вызов мобильного заказа</summary>
        МобЗакВыз,
        /// <summary>вызов отмены мобильного заказа</summary>
        МобЗакОтм,
        /// <summary>мобильный заказ</summary>
        МобЗаказ,
        /// <summary>мобильный заказ доставки заказа</summary>
        МобЗакДостЗак,
        /// <summary>мобильный заказ обновить список заказов</summary>
        МобЗакОбнвСпис,
        /// <summary>мобильный заказ по номеру заказа</summary>
        МобЗакПоискЗак,
        /// <summary>мобильный заказ отмененных заказов</summary>
        МобЗакОтменныеЗаказы,
        /// <summary>назад в мобильный заказ</summary>
        НазадМобЗаказ,
        /// <summary>мультизаказ</summary>
        МультиЗакОнОф,
        /// <summary>мультизаказ</summary>
        МультиЗакОфОн,
        /// <summary>меню счастливые часы</summary>
        МенюСчастЧас,
        /// <summary>назад</summary>
        Назад,
        /// <summary>оплата наличными</summary>
        Наличные,
        /// <summary>описание напитки кафе</summary>
        ОписаниеНапКафе,
        /// <summary>ноль</summary>
        Ноль,
        /// <summary>обед</summary>
        Обед,
        /// <summary>обед завтрак</summary>
        ОбедЗавтр,
        /// <summary>один</summary>
        Один,
        /// <summary>ок</summary>
        ОК,
        /// <summary>описание десерт. и выпечки Кафе</summary>
        ОписДесИВыпечКафе,
        /// <summary>описание напитков Кафе</summary>
        ОписНапКафе,
        /// <summary>описание продуктов Кафе</summary>
        ОписПродКафе,
        /// <summary>оплата</summary>
        Оплата,
        /// <summary>оплата картой</summary>
        ОплатаКартой,
        /// <summary>оплата восемь</summary>
        ОплВосемь,
        /// <summary>оплата два</summary>
        ОплДва,
        /// <summary>оплата девять</summary>
        ОплДевять,
        /// <summary>оплата картой</summary>
        ОплКартой,
        /// <summary>оплата мобильным</summary>
        ОплМоб,
        /// <summary>оплата ноль</summary>
        ОплНоль,
        /// <summary>оплата один</summary>
        ОплОдин,
        /// <summary>оплата пять</summary>
        ОплПять,
        /// <summary>оплата семь</summary>
        ОплСемь,
        /// <summary>оплата три</summary>
        ОплТри,
        /// <summary>оплата четыре</summary>
        ОплЧетыре,
        /// <summary>оплата шесть</summary>
        ОплШесть,
        /// <summary>отменить ввод EFC</summary>
        ОтменВводEFC,
        /// <summary>отмена мобильного заказа</summary>
        ОтменМобЗак,
        /// <summary>отмена списания</summary>
        ОтменСпис,
        /// <summary>отмена списания</summary>
        ОтменаСписания,
        /// <summary>отмена доставки заказа</summary>
        ОтменаДоставки,
        /// <summary>отмена QR-кода</summary>
        ОтмQRкод,
        /// <summary>отчёт менеджера</summary>
        ОтчетМен,
        /// <summary>отмена клавиатурой</summary>
        ОтменКлв,
        /// <summary>очистить экран</summary>
        Очист,
        /// <summary>очистить все окна на выбранном терминале</summary>
        ОчистВбр,
        /// <summary>ошибка</summary>
        Ошибка,
        /// <summary>промо распродажи экран</summary>
        ПромоРаспЭкран,
        /// <summary>подсказки</summary>
        Подсказки,
        /// <summary>подсказки завтраки</summary>
        ПодсказкиЗавтрак,
        /// <summary>пять</summary>
        Пять,
        /// <summary>10 руб</summary>
        Руб10,
        /// <summary>100 руб</summary>
        Руб100,
        /// <summary>1000 руб</summary>
        Руб1000,
        /// <summary>200 руб</summary>
        Руб200,
        /// <summary>2000 руб</summary>
        Руб2000,
        /// <summary>50 руб</summary>
        Руб50,
        /// <summary>500 руб</summary>
        Руб500,
        /// <summary>5000 руб</summary>
        Руб5000,
        /// <summary>с</summary>
        С,
        /// <summary>СБП</summary>
        СБП,
        /// <summary>семь</summary>
        Семь,
        /// <summary>сделать малое комбо</summary>
        СделМалКомбо,
        /// <summary>сделать среднее комбо</summary>
        СделСтКомбо,
        /// <summary>сделать большое комбо</summary>
        СделБлКомбо,
        /// <summary>список заказов</summary>
        СписокЗак,
        /// <summary>мобильный заказ сохранить заказ</summary>
        СохранМобЗак,
        /// <summary>три</summary>
        Три,
        /// <summary>удаление товара</summary>
        УдалПрод,
        /// <summary>удалить спец. гриль</summary>
        УдалСпецГриль,
        /// <summary>Цены off-on</summary>
        ЦеныОнОф,
        /// <summary>Цены on-off</summary>
        ЦеныОфОн,
        /// <summary>четыре</summary>
        Четыре,
        /// <summary>шесть</summary>
        Шесть,
        /// <summary>текст главного экрана ЛП</summary>
        ЭкранЛП,
        /// <summary>электронный чек</summary>
        ЭлектрЧек,
        /// <summary>касса</summary>
        Cashier,
        /// <summary>чек</summary>
        Check,
        /// <summary>постановка денежного ящика</summary>
        ПостКассир,
        /// <summary>снятие денежного ящика</summary>
        СнятКассир,
        /// <summary>открытие дня ФР</summary>
        ОткрДняВФР,
        /// <summary>откат мобильного кода</summary>
        ОтменОплМоб,
        /// <summary>обнуление зависших заказов</summary>
        УдалениеЗависшихЗаказов,
        /// <summary>закрытие дня ФР</summary>
        ЗакрДняВФР,
        /// <summary>управление стоп-листом продуктов</summary>
        УпрСтопЛистПрод,
        /// <summary>выделить всё</summary>
        ВыдВсе,
        /// <summary>снять выделение</summary>
        СняВыд,
        /// <summary>актив</summary>
        Актив,
        /// <summary>в стоп</summary>
        ВСтоп,
        /// <summary>отметить всё</summary>
        ОтВсе,
        /// <summary>только стоп</summary>
        ТолСтоп,
        /// <summary>только актив</summary>
        ТолАкт,
        /// <summary>открытие ящика</summary>
        ОткрДенЯщ,
        /// <summary>нет</summary>
        Нет,
        /// <summary>да</summary>
        Да,
        /// <summary>возможность закрытия</summary>
        ВозмЗак,
        /// <summary>заблокировать Чек ЛП</summary>
        ЗаблокКассу,
        /// <summary>разблокировать Чек ЛП</summary>
        РазблКассу,
        /// <summary>списан</summary>
        Списан,
        /// <summary>Удалить заказ в чек-лайн омаре</summary>
        УдалЗаказ,
        /// <summary>История заказов в чек-лайн омаре</summary>
        ИсторияЗаказов,
        /// <summary>Назначить главным экраном несколько терминалов для синхронизации</summary>
        НазначГлавЭкр,
        /// <summary>Сброс</summary>
        МенюСбросЗак,
        /// <summary>
        /// This member has no description of its own. It is a separate value from МенюСбросЗак
        /// above it.
        /// </summary>
        МенюСбр,
        /// <summary>Обеденное предложение со скидкой</summary>
        ОбедСоСкидкой,
        /// <summary>Передача</summary>
        ПЕРЕДАЧА,
        /// <summary>Пропустить машину</summary>
        ПропустМаш,
        /// <summary>Назад в авто заказ</summary>
        АвтЗакНаз,
        /// <summary>Вперед в авто заказ</summary>
        АвтЗакВпер,
        /// <summary>Обновление авто заказ</summary>
        АвтЗакОбнв,
        /// <summary>Автоматическое обновление вкл/выкл</summary>
        АвтЗакАвтоОбнв,
        /// <summary>Выбор авто заказ в поиске по номеру</summary>
        АвтЗакПоиск,
        /// <summary>Выход с Авто-заказа</summary>
        АвтЗакВых,
        /// <summary>Повтор пред. Заказа</summary>
        ПовтПеред,
        /// <summary>Повтор пред. Заказа - Удаление заказа</summary>
        УдалЗакПеред,
        /// <summary>Возмещение по продажей</summary>
        ВозмПоПрод,
        /// <summary>Отмена возмещения</summary>
        ОтменаВозмещ,
        /// <summary>Сверка пред. итога банк.терм</summary>
        СверИтогБанк,
        /// <summary>Загрузка истории мобильных заказов по сотруднику</summary>
        ЗагрИстЗакСотр,
        // доставка
        /// <summary>тип заказа самовывоз</summary>
        ДостТипСамовывоз,
        /// <summary>тип заказа курьер</summary>
        ДостТипКурьер,
        // печать
        /// <summary>печать копии чека</summary>
        ПечКопЧек,
        // экран отчета за смену
        /// <summary>отмена</summary>
        Отмена,
        /// <summary>по дате</summary>
        ПоДате,
        /// <summary>по номеру заказа</summary>
        ПоНомЗак,
        /// <summary>назад экран возмещений</summary>
        НазадВозм,
        // окно ввода PIN кода
        /// <summary>ввод ПИН кода</summary>
        ПинВВОД,
        /// <summary>назад в ПИН код</summary>
        ПинНазад,
        // WelcomeWindow
        /// <summary>печать</summary>
        Печать,
        /// <summary>подсказка</summary>
        Подсказка,
        /// <summary>подсказка кидз комбо</summary>
        ПодсказкаКидзКомбо,
        // экран отображения чека
        /// <summary>назад с экрана просмотра чека</summary>
        НазадПеч,
        // окно информации об успешной синхронизации времени
        /// <summary>синхронизация времени</summary>
        СинхВрем,
        // окно информации об успешном обновлении данных о сотрудниках
        /// <summary>обновление данных о сотрудниках</summary>
        ОбнСотр,
        // не удаётся считать
        /// <summary>Не удаётся считать явку</summary>
        СчитЯвк,
        // окно состояния загрузки кэша продуктов
        /// <summary>статус загрузки</summary>
        СтатусЗагрузки,

        // игнорируем дубли заказов
        /// <summary>Удалить заказ с нижнего экрана</summary>
        УдалЗаказНижн,
        /// <summary>Выбор терминала в допикс для сброса заказа</summary>
        МенюСбрВыбрТерм,
        /// <summary>добавить сообщения поверх всех окон</summary>
        ПоверхВсехОкон,

        // DTRunner
        /// <summary>Аренда ресурсов: Управление доступностью ресурса</summary>
        РаннерАр,
        /// <summary> Аренда ресурсов: Ресурслока включена</summary>
        РаннерАрВкл,
        /// <summary> Аренда ресурсов: Ресурслока выключена</summary>
        РаннерАрВыкл,
        /// <summary> Проведение денежных средств: Включить проверку денежного ящика</summary>
        ВклПровДенежЯщ,
        /// <summary> Проведение денежных средств: Отключить проверку денежного ящика</summary>
        ОтклПровДенежЯщ,
        /// <summary>DTRunnerCommand: командыDTRunnerCommand</summary>
        ИзмЗаказа,
        /// <summary>
        /// These two members and the two loyalty members that follow are commands in the same
        /// DTRunner group as ИзмЗаказа.
        /// </summary>
        ОтмЗаказа,
        ЛояльностьСписатьБаллы,
        ЛояльностьОтменитьСписание,
        /// <summary>DTRunnerCommand: командыDTRunnerCommand</summary>
        ГрильМеню,
        /// <summary>
        /// This member has no description of its own and sits between the DTRunner and non-fiscal
        /// entries.
        /// </summary>
        ВыборКаналаПродаж,

        /// <summary>
        /// This marks the entry into the non-fiscal mode. Its cancel and exit buttons follow
        /// directly below.
        /// </summary>
        НефискальныйРежим, 

        /// <summary>Forexpay Нефискальный режим: Отменить</summary>
        НефискальныйРежимОтмена,
        /// <summary>Forexpay Нефискальный режим: Выйти</summary>
        НефискальныйРежимВыход,
        /// <summary>Доступ к базовым функциям и настройкам</summary>
        МенюТехПод,
        /// <summary>
        /// The members from here to the end of the enum have no descriptions of their own. They
        /// continue the implicit numbering, so new identifiers should be added after the last one.
        /// Inserting a member above would shift every value after it.
        /// </summary>
        МенюУпрКухн,
        ВклКухнОдин,
        ВклКухнДва,
        ВыклКухнОдин,
        ВыклКухнДва,
        ДобВыбрКухнМон,
        ДобВсеКухнМон,
        УдалВыбрКухнМон,
        УдалВсеКухнМон,
        КухнМонВыбрЛев,
        КухнМонВыбрПрав,
        ПокКодПрод,
        СкрКодПрод,
        /// <summary>
        /// This button belongs with the expiredkitchenordersminiorbpopup screen in ScreenSystemId.
        /// The next member is the exit button for that screen.
        /// </summary>
        ПросроченныеЗаказыМиниОРБ,
        ПросрочЗакМиниОРБВых,
        /// <summary>экран смены ПИН-кода</summary>
        PinChangeForm,
        /// <summary>экран выбора обеда</summary>
        SelectLunchLabel,
        /// <summary>экран выбора рабочего обеда</summary>
        SelectWorkLunchLabel,
        /// <summary>главный экран заказа</summary>
        WINDOW_ORDERNE_MAIN_WINDOW_ID,
        /// <summary>сделать очень большое комбо</summary>
        SizeVeryBigCombo,
        /// <summary>подтверждение паузы заказа</summary>
        PauseOrderConfirm,
        /// <summary>сообщение о восстановлении текущего заказа</summary>
        MessageToRestoreCurrentOrder,
        /// <summary>экран ожидания</summary>
        Preloader,
        /// <summary>экран определения покупателя</summary>
        OrderInputPayDefineCustomer,
        /// <summary>экран ввода кода продукта</summary>
        CodeWindow,
        /// <summary>дополнительный экран</summary>
        Additional,
        /// <summary>отмена оплаты автозаказа проведена</summary>
        PaymentDriveThruUnprocessingProcessed,
        /// <summary>отмена автозаказа с отменой оплаты</summary>
        DriveThruUnprocessingCancelOrder,
        /// <summary>пересчёт денег</summary>
        CountMoney,
        /// <summary>выбор действия с заказом</summary>
        SelectOrderActionPage,
    }
}
