/*
 * Wraps one work interval for data binding: replacing the interval raises change notification, the
 * interval can be shown as hours and minutes, and a delete command publishes a removal message
 * through the messenger.
 */
using ValnoRo.Core.Common.Models.Messages;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;

namespace ValnoRo.Core.Unit.WorkSchedules.Models
{
    public class WorkSchedulePOCO : MvxNotifyPropertyChanged
    {
        public WorkSchedulePOCO(WorkSchedule schedule)
        {
            Schedule = schedule;
        }

        private WorkSchedule _schedule;
        public WorkSchedule Schedule
        {
            get => _schedule;
            set => SetProperty(ref _schedule, value);
        }

        /// <summary>
        /// Uses a 24-hour clock, e.g. "09:00 - 17:30"; a null Schedule formats both parts as empty,
        /// giving " - ".
        /// </summary>
        public string DateIntervalString => string.Format("{0:HH:mm} - {1:HH:mm}", Schedule?.From, Schedule?.To);

        private MvxAsyncCommand _deleteCommand;

        /// <summary>
        /// Built on first read and reused afterwards; the wrapper is both the sender and the
        /// payload of the message.
        /// </summary>
        public MvxAsyncCommand DeleteCommand =>
            _deleteCommand ?? (_deleteCommand = new MvxAsyncCommand(async () =>
            {
                Mvx.Resolve<IMvxMessenger>().Publish(new RemoveScheduleMessage(this, this));
            }));
    }
}
