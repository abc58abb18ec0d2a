using System;
using System.Collections.Generic;
using InterComponentContracts.Dto.Promo.InternalDto;
using InterComponentContracts.Models;

namespace InterComponentContracts.Dto
{
    /// <summary>
    ///     Содержит информацию об акции.
    /// </summary>
    public class QrInfo
    {
        /// <summary>
        ///     Возможное состояние акции.
        /// </summary>
        public enum QrState
        {
            Adding = 0,
            Added = 1,
            Deleted = 2
        }

        /// <summary>
        /// State is not set here, so it keeps its default value Adding (0).
        /// </summary>
        public QrInfo()
        {
            Code = String.Empty;
            IsLoyalty = false;
            Name = String.Empty;
            ShortDescription = String.Empty;
            LongDescription = String.Empty;
            Wait = false;
            Empty = false;
            ItemGuids = new List<string>();
        }

        /// <summary>
        ///     Устанавливает начальные параметры.
        /// </summary>
        /// <param name="qrCode">QR-код</param>
        public QrInfo(string qrCode)
        {
            // A new code always starts in Adding, with no descriptions and no triggers.
            State = QrState.Adding;
            Code = qrCode;
            IsLoyalty = false;
            Name = String.Empty;
            ShortDescription = String.Empty;
            LongDescription = String.Empty;
            Wait = false;
            Empty = false;
            ItemGuids = new List<string>();
        }

        /// <summary>
        ///     Состояние акции.
        /// </summary>
        public QrState State;

        /// <summary>
        ///     QR-код.
        /// </summary>
        public String Code;

        /// <summary>
        ///     Признак наличия количественной акции в заказе.
        /// </summary>
        public Boolean IsLoyalty;

        /// <summary>
        ///     Наименование акции.
        /// </summary>
        public String Name;

        /// <summary>
        ///     Краткое описание.
        /// </summary>
        public String ShortDescription;

        /// <summary>
        ///     Полное описание.
        /// </summary>
        public String LongDescription;

        /// <summary>
        ///     Признак ожидания триггеров.
        /// </summary>
        public Boolean Wait;

        /// <summary>
        /// Cleared by both SetInfo overloads.
        /// </summary>
        public Boolean Empty;

        /// <summary>
        ///     Набор триггеров, сформированных акцией.
        /// </summary>
        public List<string> ItemGuids;

        /// <summary>
        ///     Устанавливает информацию по акции.
        /// </summary>
        /// <param name="promoItem">Информация об акции.</param>
        /// <param name="wait">Признак ожидания триггеров.</param>
        public void SetInfo(InternalPromoItem promoItem, Boolean wait)
        {
            // ItemGuids and State are not touched, so existing triggers and state stay when the
            // info is updated.
            Code = promoItem.Code;
            IsLoyalty = promoItem.IsLoyalty;
            Name = promoItem.Name;
            ShortDescription = promoItem.ShortDescription;
            LongDescription = promoItem.LongDescription;
            Empty = false;
            Wait = wait;
        }
        
        /// <summary>
        ///     Устанавливает информацию по акции.
        /// </summary>
        /// <param name="promoItem">Информация об акции.</param>
        /// <param name="wait">Признак ожидания триггеров.</param>
        public void SetInfo(OrderPromoDto promoItem, Boolean wait)
        {
            // promoItem is dereferenced here before the later ?. checks, so those checks cannot
            // turn a null argument into defaults.
            Code = promoItem.QrCode;
            IsLoyalty = promoItem.IsLoyalty;
            // A null name or description from the promo becomes an empty string.
            Name = promoItem?.Name ?? String.Empty;
            ShortDescription = promoItem?.ShortDescription ?? String.Empty;
            LongDescription = promoItem?.LongDescription ?? String.Empty;
            Empty = false;
            Wait = wait;
        }
    }
}
