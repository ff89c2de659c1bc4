using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using ValnoRo.Core.Common.Models.UserInteraction;

namespace ValnoRo.Core.PlatformAbstractions
{
    /// <summary>
    /// Dialogs shown to the user by the platform.
    /// </summary>
    public interface IUserInteractionService
    {
        /// <summary>
        /// Completes when the user closes the message.
        /// </summary>
        Task AlertAsync(string message, string title = "", string okText = "OK");

        /// <summary>
        /// Returns true when the user accepts. A destructive question shows its accept button as
        /// such.
        /// </summary>
        Task<bool> ConfirmAsync(string message, string title = "", string okText = "OK", string cancelText = "Cancel", bool isDestructive = false);

        /// <summary>
        /// Shows the items as a list of choices and passes the chosen one to onSelected; cancel
        /// closes the list without a choice.
        /// </summary>
        void Selector(IList<SelectorItem> items, Action<SelectorItem> onSelected, string title, string cancelText);
    }
}
