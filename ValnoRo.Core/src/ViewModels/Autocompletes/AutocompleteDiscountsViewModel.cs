/*
 * Lists the discounts available for an order with a "no discount" entry at the top. Choosing any
 * entry closes the screen and returns that entry to the caller.
 */
using System.Threading.Tasks;
using ValnoRo.Core.Resources;
using ValnoRo.Core.Unit.Discounts.DbViews;
using ValnoRo.Core.Unit.Discounts.Services.Adstractions;
using ValnoRo.Core.ViewModels.Abstract;
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using welbeTra.Core.Units.Discounts.Enums;

namespace ValnoRo.Core.ViewModels.Autocompletes
{
    public class AutocompleteDiscountsViewModel : BaseViewModel
    {
        private readonly IDiscountCacheService _discountCacheService;

        public override string Title => GetText("DiscountsTitle");

        private OrderDiscountView _noDiscount = new OrderDiscountView
        {
            Id = null,
            Name = Translator.GetText("EmptyDiscountsString"),
            IsActive = true,
            Type = DiscountTypeEnum.SumInclude,
            Value = 0
        };

        public AutocompleteDiscountsViewModel(IDiscountCacheService discountCacheService)
        {
            _discountCacheService = discountCacheService;
        }

        public override async Task Initialize()
        {
            await ServerCommandWrapperService.ServerCommandWrapperParallel(async () =>
            {
                var discounts = await _discountCacheService.GetDiscountsForOrder();

                // With no discounts, ItemsSource stays unset, so the "no discount" entry is not
                // offered either.
                if (discounts == null || discounts.Count == 0)
                    return;

                ItemsSource = new MvxObservableCollection<OrderDiscountView>(discounts);
                // Inserted after the cached list is copied, so it is always first.
                ItemsSource.Insert(0, _noDiscount);
            });
        }

        private MvxObservableCollection<OrderDiscountView> _itemsSource;
        public MvxObservableCollection<OrderDiscountView> ItemsSource
        {
            get => _itemsSource;
            set => SetProperty(ref _itemsSource, value);
        }

        private MvxCommand<OrderDiscountView> _selectionChangedCommand;
        public IMvxCommand<OrderDiscountView> SelectionChangedCommand =>
            _selectionChangedCommand ??
            (_selectionChangedCommand = new MvxCommand<OrderDiscountView>(async item =>
            {
                // Returns the chosen OrderDiscountView itself, including _noDiscount with its null
                // Id.
                await NavigationService.Close(this, new ViewModelResult(item));
            }));
    }
}
