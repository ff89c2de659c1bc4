/*
 * Defines the activation API commands as typesafe enum instances, each pairing a number with a
 * name.
 */
using ValnoRo.Core.Unit.Network.Models;

namespace ValnoRo.Core.Unit.Activation.API {
	internal sealed class ActivationApiCommand : TypesafeEnum {
        #region public properties and fields

        public static readonly ActivationApiCommand Activation = new ActivationApiCommand(1, "activation");

        #endregion

        #region constructors

        /// <summary>
        /// Private constructor on a sealed class: only the static instances declared here can
        /// exist.
        /// </summary>
        private ActivationApiCommand(int value, string name) : base(value, name) {
        }

        #endregion
    }
}
