#nullable enable

using System;

namespace Integration.KdsBalancerPlugin.CallModels;

/// <summary>
/// Value equality compares Enabled, Code and Name, so two terminals with equal fields count as the
/// same entry.
/// </summary>
public sealed record Terminal
{
    /// <summary>
    /// Defaults to false when not set, so an omitted value reads as disabled.
    /// </summary>
    public bool Enabled { get; init; }

    /// <summary>
    /// May be null, so check it before using it as a lookup key.
    /// </summary>
    public string? Code { get; init; }

    public string? Name { get; init; }
}

/// <summary>
/// Использует KDS Balancer в логике работы с прогнозом нагрузки на станциях приготовления
/// </summary>
public sealed record SetBatchTerminalStatusRequest
{    
    /// <summary>
    /// Ид терминал, для которых нужно включить ребалансировку
    /// </summary>
    public string[] EnableTerminals { get; init; } = Array.Empty<string>();

    /// <summary>
    /// Ид терминалов, для которых нужно выключить ребалансировку
    /// </summary>
    public string[] DisableTerminals { get; init; } = Array.Empty<string>();
    
    /// <summary>
    /// Указывает на необходиомсть сразу запуска ребалансировки
    /// </summary>
    public bool IsRebalanceRequired { get; init; }
}

/// <summary>
/// Ответ на запрос <see cref="SetBatchTerminalStatusRequest"/>
/// </summary>
public sealed record SetBatchTerminalStatusResponse()
{
    /// <summary>
    /// Status and Error are independent and both may be null; nothing here makes Error depend on
    /// Status, so callers check each.
    /// </summary>
    public string? Status { get; init; }
    
    public Error? Error { get; init; }
}

public sealed record Error
{
    /// <summary>
    /// May be null even when an Error instance is present.
    /// </summary>
    public string? Description { get; init; }
}

/// <summary>
/// Запрос на изменение состояния стационной группы и терминалов
/// </summary>
public sealed record SwitchKitchenGroupAndTerminalsRequest
{
    /// <summary>
    /// Идентификатор стационарной группы
    /// </summary>
    public required Guid KitchenGroupId { get; init; }

    /// <summary>
    /// Включена ли маршрутизкация на группу
    /// </summary>
    public required bool KitchenGroupIsActive { get; init; }

    /// <summary>
    /// Перечень идентификаторов терминалов, для которых нужно
    /// выключить ребалансировку
    /// </summary>
    public Guid[] TerminalIds { get; init; } = Array.Empty<Guid>();
}

/// <summary>
/// Ответ на запрос <see cref="SwitchKitchenGroupAndTerminalsRequest"/>
/// </summary>
public sealed record SwitchKitchenGroupAndTerminalsResponse()
    : BaseResponse
{
    /// <summary>
    /// Идентификатор стационарной группы
    /// </summary>
    public required Guid KitchenGroupId { get; init; }

    /// <summary>
    /// Включена ли маршрутизаия на стационарную группу в KDS Balancer
    /// </summary>
    public required bool KitchenGroupIsActive { get; init; }

    /// <summary>
    /// Состояние ребалансировки по терминалам
    /// </summary>
    public SwitchedTerminalInfo[] Terminals { get; init; } = Array.Empty<SwitchedTerminalInfo>();
}

/// <summary>
/// Информация о состоянии отключения ребалансировки заказов на терминале
/// </summary>
public sealed record SwitchedTerminalInfo
{
    /// <summary>
    /// Идентификатор терминала
    /// </summary>
    public required Guid Id { get; init; }

    /// <summary>
    /// Код терминала
    /// </summary>
    public required string Code { get; init; }

    /// <summary>
    /// Включена ли балансировка для терминала на KDS Balancer
    /// </summary>
    public required bool IsActive { get; init; }
}
