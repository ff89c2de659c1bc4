using System.Windows.Input;

namespace ValnoRo.Core.Common.Models.UserInteraction
{
    /// <summary>
    /// One choice offered by a selector dialog; picking it runs its Command.
    /// </summary>
    public class SelectorItem
    {
        public int Id { get; set; }

        public string Text { get; set; }

        public ICommand Command { get; set; }
    }
}
