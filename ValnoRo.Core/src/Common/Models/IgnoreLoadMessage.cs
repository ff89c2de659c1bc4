/*
 * Messenger message that carries a load id, set in the constructor, to its subscribers.
 */
using MvvmCross.Plugin.Messenger;

namespace ValnoRo.Core.Common.Models
{
    public class IgnoreLoadMessage : MvxMessage
    {
        public string LoadId;

        public IgnoreLoadMessage(object sender, string loadId) : base(sender)
        {
            this.LoadId = loadId;
        }
    }
}
