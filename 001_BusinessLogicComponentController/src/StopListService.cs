/*
 * Keeps the stop list view for a product catalog. ProcessStopList splits every product size into
 * stopped and active items, keyed as "number,size", then re-serializes them and re-filters the
 * displayed lines. Selection methods add or toggle entries in SelectedStopListItems. The two
 * button handlers turn the selection into an AddProductToStopList or RemoveProductFromStopList
 * command text, applying the catalog's modifier and dish links. Each re-filter clears the
 * selection, and modifier articles are recognized and paired with dish articles through the
 * ModifierCodePattern setting, where every 'x' marks a free position.
 */
using Entities.DirtyModels;
using Entities.Enums;
using InterComponentContracts.Dto.Order;
using InterComponentContracts.Models;
using NLog;
using Brarovo.Front.Api.TordeNo.Common;
using Brarovo.Front.Api.TordeNo.Common.Configuration.OptionModels;
using Brarovo.Front.Api.TordeNo.Common.Helpers;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace BusinessLogicComponent.Controller {
    /// <summary>
    /// Page stop list service.
    /// </summary>
    public class StopListService {
        private readonly StopListItemFactory factory;
        private readonly ILogger log;
        private readonly ProductsAndCombos productsAndCombos;
        private readonly Settings settings;
        /// <summary>
        /// Holds product numbers that are kept out of the displayed lines and out of the dishes
        /// stopped along with a modifier. A mandatory modifier listed here does not stop its dish
        /// from being activated.
        /// </summary>
        private readonly HashSet<string> stopListRestriction;

        /// <summary>
        /// Collects keys of restricted product sizes that arrived in an incoming stop list.
        /// CheckRestrictedProductsInStopList reads them to build a removal command.
        /// </summary>
        private readonly List<string> restrictedProductsInStopList = new List<string>();

        /// <summary>
        /// Keyed by "number,size" from CreateKey. Mandatory modifier lookups probe it with a "null"
        /// size, for example "9012,null".
        /// </summary>
        private Dictionary<string, StopListItem> activeProducts = new Dictionary<string, StopListItem>();
        /// <summary>
        /// Union of stopped and active items keyed by their Action. ProcessStopListSelect resolves
        /// clicked lines through it.
        /// </summary>
        private Dictionary<string, StopListItem> allProducts = new Dictionary<string, StopListItem>();

        // view props
        private List<StopListItem> displayedStopListItems = new List<StopListItem>();

        /// <summary>
        /// Reapplied by UpdateLines so that a refreshed stop list keeps the current search.
        /// </summary>
        private string lastStopListInputSearchText = string.Empty;

        private List<StopListItem> stoppedProducts = new List<StopListItem>();

        /// <summary>
        /// Pairs an Action with its item. The selection methods keep entries unique by scanning the
        /// list, so insertion order is preserved.
        /// </summary>
        public List<KeyValuePair<string, StopListItem>> SelectedStopListItems { get; } =
            new List<KeyValuePair<string, StopListItem>>();

        /// <summary>
        /// Last Stop List Update Time.
        /// </summary>
        public DateTime StopListLastUpdateTime { get; private set; } = DateTime.MinValue;

        /// <summary>
        /// Blocked and available products.
        /// </summary>
        public List<StoppedProductAndSizeDto> StoppedButAvailableProducts { get; private set; } =
            new List<StoppedProductAndSizeDto>();

        /// <summary>
        /// Serialized collection of all product lines visible in the stop list.
        /// If the Stop List is already serialized and stored,
        /// in order to avoid useless serialization, we store links to those serialized strings.
        /// This does not apply to displayed stop list lines(search related),
        /// because they can actively change while the search query changes.
        /// </summary>
        public string AllProductLinesSerialized { get; private set; } = string.Empty;

        /// <summary>
        /// Serialized blocked product lines visible in the stop list.
        /// </summary>
        public string BlockedProductsLineSerialized { get; private set; } = string.Empty;

        /// <summary>
        /// Stopped items are shown until SetStopListFilter picks another filter.
        /// </summary>
        public StopListFilterTypes SelectedStopListFilterType { get; private set; } = StopListFilterTypes.Stop;

        /// <summary>
        /// Every argument is required, and any null throws ArgumentNullException.
        /// </summary>
        public StopListService( ILogger log, StopListItemFactory factory, Settings settings,
            ProductsAndCombos productsAndCombos, HashSet<string> stopListRestriction ) {
            this.log = log ?? throw new ArgumentNullException( nameof( log ) );
            this.factory = factory ?? throw new ArgumentNullException( nameof( factory ) );
            this.settings = settings ?? throw new ArgumentNullException( nameof( settings ) );
            this.productsAndCombos = productsAndCombos ?? throw new ArgumentNullException( nameof( productsAndCombos ) );
            this.stopListRestriction = stopListRestriction ?? throw new ArgumentNullException( nameof( stopListRestriction ) );
        }

        /// <summary>
        /// Serialized on every read rather than cached, because the displayed lines change with
        /// each search.
        /// </summary>
        public string DisplayedStopListItemsSerialized {
            get {
                return XmlSerializerHelper.Serialize( displayedStopListItems );
            }
        }

        /// <summary>
        /// For each catalog product and each of its sizes, the size is stopped when the incoming
        /// list has an entry with the same product number and size name, and active otherwise. For
        /// example, product 101 with sizes S and L plus an incoming entry for 101 L gives stopped
        /// "101,L" and active "101,S". All stored collections are then replaced and UpdateLines
        /// refreshes the serialized strings and the displayed lines.
        /// </summary>
        public void ProcessStopList( List<StoppedProductAndSizeDto> stopList ) {
            if ( stopList == null ) {
                throw new ArgumentNullException( nameof( stopList ) );
            }
            using ( log.DebugScopeDuration( nameof( ProcessStopList ) ) ) {
                var blockedProducts = new List<StoppedProductAndSizeDto>( stopList.Count );
                var stopProducts = new List<StopListItem>( stopList.Count );
                var active = new Dictionary<string, StopListItem>( productsAndCombos.Products.Length );

                // Set before the catalog walk, so it records when processing began.
                StopListLastUpdateTime = DateTime.Now;
                foreach ( ProductDto product in productsAndCombos.Products ) {
                    var isFromStopListRestriction = stopListRestriction.Contains( product.Number );
                    foreach ( SizeWithPricesDto productSize in product.SizeWithPrices ) {
                        StoppedProductAndSizeDto found = FindProduct( stopList, product, productSize );
                        var actionKey = CreateKey( product.Number, productSize.ProductSizeName );
                        if ( found != null ) {
                            blockedProducts.Add( found );
                            // The false argument marks the item as unavailable: the add button
                            // skips it and the remove button accepts it.
                            stopProducts.Add( factory.Create( product, false, actionKey, productSize.ProductSizeName ) );
                            if ( isFromStopListRestriction ) {
                                restrictedProductsInStopList.Add( actionKey );
                                log.Warn( "Product {@ProductName} with the number {@ProductNumber}" +
                                          " is on the restricted list. It must be activated later.", product.Name, product.Number );
                            }
                        } else {
                            // Dictionary.Add throws ArgumentException if one product lists the
                            // same size name twice.
                            active.Add( actionKey, factory.Create( product, true, actionKey, productSize.ProductSizeName ) );
                        }
                    }
                }

                // refresh
                StoppedButAvailableProducts = blockedProducts;
                stoppedProducts = stopProducts;
                activeProducts = active;
                // ToDictionary throws ArgumentException when stopped and active items share an
                // Action.
                allProducts = stoppedProducts.Concat( activeProducts.Values ).ToDictionary( stopListItem => stopListItem.Action );

                UpdateLines();
            }
        }

        /// <summary>
        /// Re-filtering clears the user's selection, so it runs only when either serialized string
        /// differs from the stored one. An identical stop list leaves both the selection and the
        /// displayed lines untouched.
        /// </summary>
        private void UpdateLines() {
            var hasChanged = false;

            var blockedLinesSerialized = XmlSerializerHelper.Serialize( stoppedProducts );
            if ( BlockedProductsLineSerialized != blockedLinesSerialized ) {
                BlockedProductsLineSerialized = blockedLinesSerialized;
                hasChanged = true;
            }

            var allLinesSerialized = XmlSerializerHelper.Serialize( allProducts.Values.ToList() );
            if ( AllProductLinesSerialized != allLinesSerialized ) {
                AllProductLinesSerialized = allLinesSerialized;
                hasChanged = true;
            }

            if ( hasChanged ) {
                FilterStopListByKeyboardTextInput( lastStopListInputSearchText );
            }
        }

        /// <summary>
        /// A linear scan per size, so ProcessStopList costs products × sizes × stop list entries.
        /// Returns the first match, or null when there is none.
        /// </summary>
        private static StoppedProductAndSizeDto FindProduct( List<StoppedProductAndSizeDto> stopList,
            ProductDto product, SizeWithPricesDto productSize ) {
            return stopList.FirstOrDefault( ax => ax.Product.Number == product.Number
                                                  && ax.StopedProductSizeName == productSize.ProductSizeName );
        }

        public void ClearSelectedStopList() {
            SelectedStopListItems.Clear();
        }

        /// <summary>
        /// Only adds: displayed items already selected are kept, nothing is removed, and each item
        /// costs one scan of the selection.
        /// </summary>
        public void ProcessSelectAllProducts() {
            using ( log.DebugScopeDuration( nameof( ProcessSelectAllProducts ) ) ) {
                foreach ( StopListItem item in displayedStopListItems ) {
                    var existingIndex = 0;
                    while ( existingIndex < SelectedStopListItems.Count &&
                            SelectedStopListItems[ existingIndex ].Key != item.Action ) {
                        existingIndex++;
                    }

                    if ( existingIndex == SelectedStopListItems.Count ) {
                        SelectedStopListItems.Add( new KeyValuePair<string, StopListItem>( item.Action, item ) );
                    }
                }
            }
        }

        /// <summary>
        /// Toggles a line: an unselected one is appended and a selected one is removed at its
        /// index. An Action missing from allProducts only logs a warning.
        /// </summary>
        public void ProcessStopListSelect( string lineActionId ) {
            using ( log.DebugScopeDuration( nameof( ProcessStopListSelect ) ) ) {
                if ( allProducts.TryGetValue( lineActionId, out var clickedProductItem ) ) {
                    var existingIndex = 0;
                    while ( existingIndex < SelectedStopListItems.Count &&
                            SelectedStopListItems[ existingIndex ].Key != clickedProductItem.Action ) {
                        existingIndex++;
                    }

                    if ( existingIndex == SelectedStopListItems.Count ) {
                        SelectedStopListItems.Add( new KeyValuePair<string, StopListItem>( clickedProductItem.Action, clickedProductItem ) );
                    } else {
                        SelectedStopListItems.RemoveAt( existingIndex );
                    }
                } else {
                    log.Warn( "The product dish with the specified action {0} could not be found.", lineActionId );
                }
            }
        }

        /// <summary>
        /// An undefined value throws before any state changes. A valid value re-filters with the
        /// given search text, which also clears the selection.
        /// </summary>
        public void SetStopListFilter( StopListFilterTypes newType, string keyboardInputSearchText ) {
            if ( !Enum.IsDefined( typeof( StopListFilterTypes ), newType ) ) {
                throw new InvalidEnumArgumentException( nameof( newType ), ( int )newType, typeof( StopListFilterTypes ) );
            }
            SelectedStopListFilterType = newType;
            FilterStopListByKeyboardTextInput( keyboardInputSearchText );
        }

        /// <summary>
        /// Стоп-лист. Обработка кнопки блокировки.
        /// </summary>
        /// <param name="userNotificationMessage">Message for the waiter about the unsuccessful blocking of the dish
        /// because its height is being blocked and new modifiers cannot be added.
        /// If empty, then no need to show messages, everything went fine.</param>
        /// <returns>The command that adds the selected products to the stop list, or an empty string if nothing is selected.</returns>
        public string ProcessAddToStopListButton( out string userNotificationMessage ) {
            userNotificationMessage = string.Empty;
            var isModifierBlocked = false;
            var itemsToStop = new HashSet<string>();

            // Сначала нужно заблокировать блюда, потом только модификаторы, т.к.
            // при блокировке блюда модификаторы, входящие в его состав
            // не будут добавлены отдельно пользователем (блокировследующих.еьировкоей модификаторов
            // в этом случае добавляется в команду блокировки).
            IEnumerable<StopListItem> orderedStopListItems = SelectedStopListItems
                .Where( ax => ax.Value.IsAvailable )
                .OrderByDescending( bx => bx.Value.Type ) // false -> Modifier < Dish -> true
                .Select( cx => cx.Value );

            // Count() runs the deferred query once here, and the foreach below runs it again.
            log.Info( "Method {0} selected stop list items count: {1}, after filter and sort count: {2}",
                nameof( ProcessAddToStopListButton ), SelectedStopListItems.Count, orderedStopListItems.Count() );

            // Counts the selected dishes that took the plain dish branch. It is compared later
            // with the number of active dishes to decide on the notification.
            var activeFreeModifiersCount = 0;

            foreach ( StopListItem product in orderedStopListItems ) {
                // The key carries the item's size, and an empty or whitespace size becomes "null".
                itemsToStop.Add( CreateKey( product.Number, product.Size ) );

                ProductDto foundModifier = null;
                // && binds tighter than ||, so the branch is taken for any modifier item, or for
                // another item whose mask sibling is a catalog modifier. For a modifier item,
                // TryFindModifierSibling is never called and foundModifier stays null.
                if ( product.Type == InternalProductTypes.Modifier || TryFindModifierSibling( product.Number, out foundModifier )
                                                                   && foundModifier != null
                                                                   && foundModifier.ProductTypes == InternalProductTypes.Modifier ) {
                    // When a sibling modifier is found, its "null"-size key joins the command and
                    // the dish lookup below uses the sibling's number instead.
                    var currentModifierNumber = product.Number;
                    if ( foundModifier != null ) {
                        currentModifierNumber = foundModifier.Number;
                        itemsToStop.Add( CreateKey( currentModifierNumber, null ) );
                    }

                    // Если блокируем модификатор, то блокируем все блюда (именно
                    // все размерности, т.к. пользователь мог блокировать любую),
                    // к которым привязан этот модификатор.
                    // Т.к. если модификатор заблокирован, то и все блюда станут недоступны.
                    foreach ( ProductDto dish in productsAndCombos.FindDishesByModifier( currentModifierNumber )
                                 .Where( a => !stopListRestriction.Contains( a.Number ) ) ) {
                        foreach ( SizeWithPricesDto productSize in dish.SizeWithPrices ) {
                            var dishKey = CreateKey( dish.Number, productSize.ProductSizeName );
                            // HashSet.Add returns false for a key already present, so a dish that
                            // the user selected or that another modifier already pulled in does
                            // not raise the flag.
                            var isDishAdded = itemsToStop.Add( dishKey );

                            if ( isDishAdded ) {
                                log.Info( "Adding a modifier {0} will also add dish: {1} with size: {2}",
                                    currentModifierNumber, dish.Number, productSize.ProductSizeName );
                                isModifierBlocked = true;
                            }
                        }
                    }
                } else if ( product.Type == InternalProductTypes.Dish ) {
                    ++activeFreeModifiersCount;
                } else {
                    log.Warn( "Unsupported ProductItem type while process stop list! {@ProductItem}", product );
                }
            }

            // Example: with 5 active dishes, selecting 2 dishes plus a modifier that pulls in an
            // extra dish shows the message, while selecting all 5 suppresses it.
            var allActiveFreeModifiersCount = activeProducts.Values.Count( ax => ax.Type == InternalProductTypes.Dish );
            if ( isModifierBlocked && activeFreeModifiersCount != allActiveFreeModifiersCount ) {
                userNotificationMessage = InternalMessage.DishBlockNotificationMessage;
            }

            // Reached when the selection is empty or holds only unavailable items.
            if ( !itemsToStop.Any() ) { // accidental click
                return string.Empty;
            }

            // Keys are joined by semicolons in HashSet enumeration order, for example
            // "AddProductToStopList 101,L;9012,null".
            return "AddProductToStopList " + string.Join( ";", itemsToStop );
        }

        /// <summary>
        /// Converts between a masked and an unmasked article. With the pattern "90xx", "9012"
        /// matches the mask and becomes "12", and "12" has as many characters as there are 'x'
        /// positions, so it becomes "9012". Any other article returns false with an empty result.
        /// </summary>
        private bool TrySwitchArticleByMask( string modArticle, out string newArticle ) {
            newArticle = string.Empty;

            if ( IsModifierByMask( modArticle ) ) {
                newArticle = RemoveMask( modArticle );
                return true;
            } else if ( settings.Common.ModifierCodePattern.ToLower().Count( x => x == 'x' ) == modArticle.Length ) {
                newArticle = AddMask( modArticle );
                return true;
            }

            return false;
        }

        /// <summary>
        /// Returns true only when the switched article names a catalog product of type Modifier.
        /// </summary>
        private bool TryFindModifierSibling( string article, out ProductDto modifier ) {
            if ( TrySwitchArticleByMask( article, out var siblingArticle ) ) {
                modifier = productsAndCombos.Products.FirstOrDefault( ax => ax.ProductTypes == InternalProductTypes.Modifier && ax.Number == siblingArticle );
                return modifier != null;
            }
            modifier = null;
            return false;
        }

        /// <summary>
        /// Keeps the article characters found at the pattern's 'x' positions. It is reached only
        /// after IsModifierByMask has confirmed that the lengths are equal.
        /// </summary>
        private string RemoveMask( string modArticle ) {
            var lowerCodePattern = settings.Common.ModifierCodePattern.ToLower();
            var newId = "";
            for ( var i = 0; i < lowerCodePattern.Length; i++ ) {
                if ( lowerCodePattern[ i ] == 'x' ) {
                    newId += modArticle[ i ];
                }
            }

            return newId;
        }

        /// <summary>
        /// Puts every fixed pattern character in front of the article, so it reverses RemoveMask
        /// only for patterns whose fixed characters all come before the 'x' positions.
        /// </summary>
        private string AddMask( string modArticle ) {
            return settings.Common.ModifierCodePattern.ToLower().Replace( "x", "" ) + modArticle;
        }

        /// <summary>
        /// Check for items restricted from adding to the stop list.
        /// </summary>
        /// <param name="correctionCommand">A correction command for canceling an incorrect action on another plugin.</param>
        /// <returns>Result of check.</returns>
        public bool CheckRestrictedProductsInStopList( out string correctionCommand ) {
            correctionCommand = null;
            // Returns true with a null command when no restricted product was found stopped.
            if ( restrictedProductsInStopList.Count == 0 ) {
                return true;
            }

            correctionCommand = CreateRemoveCommand( restrictedProductsInStopList );
            return false;
        }

        /// <summary>
        /// Стоп-лист. Обработка кнопки разблокировки.
        /// </summary>
        public string ProcessRemoveFromStopListButton( out string userNotificationMessage ) {
            userNotificationMessage = string.Empty;
            var isModifierBlocked = false;
            var itemsToRemoveFromStop = new HashSet<string>();

            // Materialized because it is both counted and searched inside the loop. Per the inline
            // note, modifiers sort first, so their keys are already in the set when dishes check
            // their mandatory modifiers.
            List<StopListItem> sortedStopListItemsEnumerable = SelectedStopListItems
                .Where( ax => !ax.Value.IsAvailable )
                .OrderBy( bx => bx.Value.Type ) // false -> Modifier < Dish -> true
                .Select( cx => cx.Value )
                .ToList();

            log.Info( "Method {0} selected stop list items count: {1}, after filter and sort count: {2}",
                nameof( ProcessRemoveFromStopListButton ), SelectedStopListItems.Count, sortedStopListItemsEnumerable.Count );

            // Сначала нужно разблокировать модификаторы, потом - блюда, т.к. блюдо
            // можно разблокировать только если его обязательные модификаторы
            // уже доступны или разблокируются этой же командой.
            foreach ( StopListItem product in sortedStopListItemsEnumerable ) {
                if ( product.Type == InternalProductTypes.Modifier ) {
                    // Modifiers are released without any checks.
                    itemsToRemoveFromStop.Add( CreateKey( product.Number, product.Size ) );
                } else {
                    // The sibling modifier's key enters the command before the mandatory check, so
                    // it is released even if the dish is refused. It also counts as being released
                    // during that check.
                    if ( TryFindModifierSibling( product.Number, out var foundModifier ) && foundModifier != null ) {
                        itemsToRemoveFromStop.Add( CreateKey( foundModifier.Number, null ) );
                        log.Debug( "For dish: {@DishNumber} was found sibling modifier: {@SiblingModifierNumber}",
                            product.Number, foundModifier.Number );
                    }

                    // Блюдо нельзя разблокировать, если хотя бы один его обязательный модификатор
                    // сейчас заблокирован, не разблокируется этой командой, не входит в список ограничений
                    // и не имеет парного блюда (по маске кода модификатора) среди разблокируемых позиций.
                    List<ChildModifierBaseDto> mandatoryDishModifiers = productsAndCombos.GetMandatoryDishModifiers( product.Number );

                    var isDishAbleToActivate = true;

                    // Для каждого обязательного модификатора проверяем,
                    // что он доступен по условиям, описанным выше.
                    if ( mandatoryDishModifiers.Any() ) { // Если для разблокируемого блюда есть обязательные модификаторы
                        for ( var i = 0; isDishAbleToActivate && i < mandatoryDishModifiers.Count; ++i ) {
                            ChildModifierBaseDto modifier = mandatoryDishModifiers[ i ];

                            // Active modifiers are stored with a "null" size, which is why the key
                            // is built that way.
                            var existsInActiveFreeModifiers = activeProducts.ContainsKey( CreateKey( modifier.Article, null ) );
                            var existsInItemsToRemoveFromStop = itemsToRemoveFromStop.Contains( CreateKey( modifier.Article, null ) );
                            var existsInRestrictedModifiers = stopListRestriction.Contains( modifier.Article );

                            var existsInSiblingModifiers = false;
                            if ( !existsInActiveFreeModifiers
                                 && !existsInItemsToRemoveFromStop
                                 && !existsInRestrictedModifiers
                                 && TrySwitchArticleByMask( modifier.Article, out var siblingArticle ) ) {
                                // Searches every selected stopped item, including the dish itself.
                                // For example, dish 12 with mandatory modifier 9012 under the
                                // pattern "90xx" finds its own number and passes.
                                existsInSiblingModifiers = sortedStopListItemsEnumerable.Any( a => a.Number == siblingArticle );

                                log.Debug( "The modifier has a sibling dish and it will be activated in the current command context? {@Result}." +
                                           " Search params: modifier number {@ModifierNumber} sibling dish modifier: {@SiblingDishNumber}",
                                    existsInSiblingModifiers, modifier.Article, siblingArticle );
                            }

                            // The loop stops at the first modifier that meets none of the four
                            // conditions.
                            isDishAbleToActivate =
                                existsInActiveFreeModifiers || existsInItemsToRemoveFromStop || existsInRestrictedModifiers || existsInSiblingModifiers;

                            if ( !isDishAbleToActivate ) {
                                log.Warn( "Dish cannot be activated: {@Modifiers}", mandatoryDishModifiers );
                            }
                        }
                    }

                    if ( isDishAbleToActivate ) {
                        itemsToRemoveFromStop.Add( CreateKey( product.Number, product.Size ) );
                    } else {
                        // Set when a dish is refused, which makes the method return the unblock
                        // notification.
                        isModifierBlocked = true;
                        log.Info( "This dish with number {0} and size '{1}' cannot be activated.",
                            product.Number, product.Size );
                    }
                }
            }

            if ( isModifierBlocked ) {
                userNotificationMessage = InternalMessage.DishUnblockNotificationMessage;
            }

            // Reached when nothing was selected or every selected item was already available.
            if ( !itemsToRemoveFromStop.Any() ) { // accidental click
                return string.Empty;
            }
            return CreateRemoveCommand( itemsToRemoveFromStop );
        }

        /// <summary>
        /// Accepts the HashSet from the remove button or the list of restricted keys. For example,
        /// "9012,null" and "12,null" give "RemoveProductFromStopList 9012,null;12,null".
        /// </summary>
        private static string CreateRemoveCommand( IReadOnlyCollection<string> stoppedItems ) {
            return "RemoveProductFromStopList "
                   + string.Join( ";", stoppedItems );
        }

        /// <summary>
        /// For example, ("101", "L") gives "101,L", and ("9012", null) or a whitespace size gives
        /// "9012,null".
        /// </summary>
        private static string CreateKey( string article, string productSize ) {
            return string.Format( "{0},{1}", article, string.IsNullOrWhiteSpace( productSize )
                ? "null"
                : productSize );
        }

        /// <summary>
        /// Saves the search text, clears the selection, takes the items for the current filter
        /// type, and drops mask-matching and restricted numbers. When the search text is not blank,
        /// it also keeps only names that contain it.
        /// </summary>
        private void FilterStopListByKeyboardTextInput( string searchString ) {
            lastStopListInputSearchText = searchString;
            ClearSelectedStopList();
            log.Debug( "Method {0} filterType: {1}, searchStr: {2}",
                nameof( FilterStopListByKeyboardTextInput ), SelectedStopListFilterType, searchString );
            var enumerable = GetStopListItemsByFilterType( SelectedStopListFilterType ).Where( x => !IsModifierByMask( x.Number ) );

            enumerable = enumerable.Where( x => !stopListRestriction.Contains( x.Number ) );

            if ( !string.IsNullOrWhiteSpace( searchString ) ) {
                var upperSearch = searchString.ToUpper();

                // Case-insensitive because both sides go through ToUpper, so "pizza" matches
                // "Pizza Large".
                enumerable = enumerable.Where( x => x.PresentationLayerName.ToUpper().Contains( upperSearch ) );
            }

            displayedStopListItems = enumerable.ToList();
        }

        /// <summary>
        /// Lengths must be equal, and every position except an 'x' must match exactly. With the
        /// pattern "90xx", "9012" is true, while "8012" and "901" are false.
        /// </summary>
        private bool IsModifierByMask( string prodNumber ) {
            var lowerCodePattern = settings.Common.ModifierCodePattern.ToLower();
            if ( lowerCodePattern.Length != prodNumber.Length ) {
                return false;
            }

            for ( var i = 0; i < lowerCodePattern.Length; i++ ) {
                if ( lowerCodePattern[ i ] != 'x' && lowerCodePattern[ i ] != prodNumber[ i ] ) {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Returns the current collections themselves rather than copies. Any type outside the
        /// three cases gives an empty sequence.
        /// </summary>
        private IEnumerable<StopListItem> GetStopListItemsByFilterType( StopListFilterTypes type ) {
            switch ( type ) {
                case StopListFilterTypes.All:
                    return allProducts.Values;

                case StopListFilterTypes.Active:
                    return activeProducts.Values;

                case StopListFilterTypes.Stop:
                    return stoppedProducts;
            }

            return Enumerable.Empty<StopListItem>();
        }
    }
}
