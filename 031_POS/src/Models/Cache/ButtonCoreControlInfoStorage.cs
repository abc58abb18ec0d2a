using System;
using System.Collections.Generic;
using POS.Models.Interfaces;

namespace POS.Models.Cache
{
    /// <summary>
    ///     Кеширует <see cref="IButtonCoreControlInfo" />  при поиске по ключу через метод <see cref="GetOrAdd" />.
    /// </summary>
    public static class ButtonCoreControlInfoStorage
    {
        #region Methods

        /// <summary>
        ///     Ищет объект по ключу в кеше. Если не найден, добавляет в хранилище .
        /// </summary>
        /// <param name="key">Ключ.</param>
        /// <param name="creator">Метод, создающий объект.</param>
        /// <returns>Объект.</returns>
        public static IButtonCoreControlInfo GetOrAdd(string key, Func<IButtonCoreControlInfo> creator)
        {
            IButtonCoreControlInfo button;

            {
                // Fast path: an existing entry is read under the lock and returned at once. A null key
                // throws ArgumentNullException.
                IButtonCoreControlInfo buttonTmp;
                lock (_locker)
                    _buttons.TryGetValue(key, out buttonTmp);
                if (buttonTmp is null)
                    lock (_locker)
                    {
                        // Checked again under the lock, because another thread may have added the
                        // key in between; creator runs at most once per key.
                        if (!_buttons.ContainsKey(key))
                        {
                            // If creator throws, nothing is stored.
                            button = creator();
                            _buttons.Add(key, button);
                        }
                        else
                        {
                            button = _buttons[key];
                        }
                    }
                else
                    button = buttonTmp;
            }

            return button;
        }

        #endregion

        #region Dictionary

        private static readonly object _locker = new object();

        private static readonly Dictionary<string, IButtonCoreControlInfo> _buttons = new();

        #endregion
    }
}
