/*
 * Abstract base for items with a string Id that raise property-change notifications and are
 * initialised, compared and update-checked against a TView.
 */
using MvvmCross.ViewModels;

namespace ValnoRo.Core.Common.Models
{
    public abstract class RangedCollectionPOCO<TView> : MvxNotifyPropertyChanged
    {
        public abstract string Id
        {
            get;
            set;
        }

        public abstract void Init(TView t);

        public abstract bool NeedUpdate(TView t);

        public abstract bool Equals(TView t);
    }
}
