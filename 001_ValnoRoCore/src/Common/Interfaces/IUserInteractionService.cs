using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using ValnoRo.Core.Common.Models.UserInteraction;

namespace ValnoRo.Core.Common.Interfaces
{
    /// <summary>
    /// Contract for the dialogs shown to the user.
    /// </summary>
    public interface IUserInteractionService
    {
        Task AlertAsync(string message, string title, string okText);

        /// <summary>
        /// Returns whether the user confirmed.
        /// </summary>
        Task<bool> ConfirmAsync(string message, string title = null, string okText = null,
            string cancelText = null, bool isDestructive = false);

        /// <summary>
        /// Shows the items to choose from and passes the chosen one to onSelected.
        /// </summary>
        void Selector(List<SelectorItem> items, Action<SelectorItem> onSelected, string title, string cancelText);
    }
}
