namespace Brarovo.Front.Api.TordeNo.Common.Enums
{
    /// <summary>
    /// Тип авторизации
    /// </summary>
    public enum AuthorizationTypes
    {
        /// <summary>
        /// По логину и паролю
        /// </summary>
        Login = 0,
        /// <summary>
        /// По пину на карте и паролю в ОПОС-режиме
        /// </summary>
        CardOposMode = 1,
        /// <summary>
        /// По пину на карте и паролю в клава-биде (синхронизация с кассой)
        /// </summary>
        CardKbMode = 2,
    }
}
