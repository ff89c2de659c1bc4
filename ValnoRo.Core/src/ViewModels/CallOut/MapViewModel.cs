/*
 * Gives the map screen the callout list held by the list service, read once in the constructor;
 * nothing in this class refreshes it afterwards.
 */
using ValnoRo.Core.Unit.Callouts.Models;
using ValnoRo.Core.Unit.Callouts.Services.Abstractions;
using ValnoRo.Core.ViewModels.Abstract;

namespace ValnoRo.Core.ViewModels.CallOut
{
	public class MapViewModel : BaseViewModel
	{
		private readonly ICalloutListService _calloutListService;

		public override string Title => GetText("CalloutsMapString");

		private CalloutListPOCO _calloutList;

		public CalloutListPOCO CalloutList
		{
			get => _calloutList; 
			set 
			{ 
				SetProperty(ref _calloutList, value); 
			}
		}

		public MapViewModel(ICalloutListService calloutListService)
		{
			_calloutListService = calloutListService;
			// Shares the service's current list object, the same source CallOutViewModel reads.
			CalloutList = _calloutListService.CalloutList;
		}
	}
}
