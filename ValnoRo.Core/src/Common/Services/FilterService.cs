/*
 * Holds the show-finished-callouts filter flag, which starts false, and announces each change
 * through the internal notification hub.
 */
using ValnoRo.Core.Common.Interfaces;

namespace ValnoRo.Core.Common.Services
{
    public class FilterService : IFilterService
    {
        private readonly IInternalNotificationHubService _internalNotificationHubService;

        public FilterService(IInternalNotificationHubService internalNotificationHubService)
        {
            _internalNotificationHubService = internalNotificationHubService;
        }

        public bool ShowFinishedCallouts { get; private set; }

        public void SetShowFinishedCallouts(bool value)
        {
            // Setting the current value again returns early, so subscribers hear only real
            // changes.
            if (ShowFinishedCallouts == value) return;

            ShowFinishedCallouts = value;

            _internalNotificationHubService.ShowFinishedCalloutsChanged(value);
        }
    }
}
